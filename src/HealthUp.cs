/*
 * Shop item that, when affordable, raises maximum health by 2, redraws the hearts, charges its
 * price and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthUp : IInteractable
{
    public AudioClip pickupClip;
    public override void Interact()
    {
        base.Interact();
        // Having exactly the price is enough: 5 coins and a price of 5 leave 0.
        if(GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);

            GameManager.AddMaxHp(2);
            PlayerHealth.Instance.RenderHearts();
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
