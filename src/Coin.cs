/*
 * Pickup that adds the current level's incomeMultiplier to the coin total, plays its clip, and
 * destroys itself after 30 seconds if nobody collects it.
 */
using UnityEngine;

public class Coin : Item
{
    public AudioClip pickupClip;
    protected override void Start()
    {
        base.Start();
        Destroy(gameObject, 30);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnCollected()
    {
        GameManager.Coins += GameManager.CurrentLevel.incomeMultiplier;
        GameManager.Instance.audioSource.PlayOneShot(pickupClip, 0.15f);
    }
}
