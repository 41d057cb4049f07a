/*
 * Shop item that, when affordable, sets the meleeType of the first Melee found in the scene to
 * meleeLevel, charges its price and destroys itself.
 */
using UnityEngine;

public class MeleeUpgrade : IInteractable
{
    public MeleeType meleeLevel;
    public AudioClip pickupClip;

    public override void Interact()
    {
        base.Interact();

        if(GameManager.Coins - price >= 0)
        {
            GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);
            FindObjectOfType<Melee>().meleeType = meleeLevel;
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
