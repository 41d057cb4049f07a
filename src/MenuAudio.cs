/*
 * PlaySound plays a random clip from audioClips on this object's AudioSource; the array must not
 * be empty.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour
{
    private AudioSource _audioSource;
    public AudioClip[] audioClips;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }
    public void PlaySound()
    {
        _audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Length)]);
    }
}
