/*
 * Shop item that, when affordable, sets the first Crossbow found to weaponLevel and charges its
 * price. It then activates otherWeapon and deactivates itself instead of being destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartingWeaponUpgrade : IInteractable
{
    public CreateWeaponType weaponLevel;
    public GameObject otherWeapon;
    public AudioClip pickupClip;

    public override void Interact()
    {
        base.Interact();
        if (GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);
            FindObjectOfType<Crossbow>().weaponType = weaponLevel;
            GameManager.Coins -= price;
            otherWeapon.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public override void InRange()
    {
        
    }

    public override void OutOfRange()
    {

    }
}
