/*
 * Pickup that plays its clip and heals the player by heal.
 */
using UnityEngine;

public class Heart : Item
{
    public int heal;
    public AudioClip pickupClip;
    protected override void OnCollected()
    {
        GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.5f);
        GameManager.HealPlayer(heal);
    }
}
