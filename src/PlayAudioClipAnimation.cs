/*
 * Plays one of three assigned clips once on the given AudioSource at the shared volume, one public
 * method per clip, keeping no state between calls.
 */
using UnityEngine;

public class PlayAudioClipAnimation : MonoBehaviour
{
    public AudioSource source;
    public AudioClip spawn, spin, slam;
    public float volume;

    public void PlaySpin()
    {
        source.PlayOneShot(spin, volume);
    }

    public void PlaySlam()
    {
        source.PlayOneShot(slam, volume);
    }
    
    public void PlaySpawn()
    {
        source.PlayOneShot(spawn, volume);
    }
}
