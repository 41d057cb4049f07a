/*
 * Shop item that, when affordable, sets the weaponType of the first Crossbow found to weaponLevel,
 * plays a clip, charges its price and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponUpgrade : IInteractable
{
    public CreateWeaponType weaponLevel;
    public AudioClip pickupClip;

    public override void Interact()
    {
        base.Interact();
        if (GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);
            FindObjectOfType<Crossbow>().weaponType = weaponLevel;
            GameManager.Coins -= price;
            Destroy(gameObject);
        }
    }

    public override void InRange()
    {
        
    }

    public override void OutOfRange()
    {

    }
}
