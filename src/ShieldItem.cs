/*
 * Pickup that adds one shield only while health plus shields stays under 20.
 */
using UnityEngine;

public class ShieldItem : Item
{
    public AudioClip audioClip;
    protected override void OnCollected()
    {
        GameManager.Instance.audioSource.PlayOneShot(audioClip, 0.5f);

        if (GameManager.Hp+GameManager.Shields+1 < 20)
            GameManager.Shields++;
        PlayerHealth.OnShields();

    }
}
