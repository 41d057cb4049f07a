/*
 * Shop item that, when affordable, adds speedToAdd to the player's movement speed, plays a clip,
 * charges its price and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovementSpeedUp : IInteractable
{
    public AudioClip pickupClip;
    public float speedToAdd;
    public override void Interact()
    {
        base.Interact();
        if (GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);

            GameManager.AddMovementSpeed(speedToAdd);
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
