/*
 * Shop item that, when the player can afford it, plays a clip, lowers the dash cooldown by
 * timeToDecrement to no less than 0.1, charges its price and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DashPotion : IInteractable
{
    public AudioClip pickupClip;
    public float timeToDecrement;
    public override void Interact()
    {
        base.Interact();

        if (GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);
            GameManager.ChangeDashCooldown(timeToDecrement);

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
