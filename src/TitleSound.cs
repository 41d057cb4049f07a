using UnityEngine;

public class TitleSound : MonoBehaviour
{
    private AudioSource _audioSource;
    public AudioClip _audioClip;
    // Start is called before the first frame update
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound()
    {
        // PlayOneShot lets overlapping plays of the clip sound at once.
        _audioSource.PlayOneShot(_audioClip);
    }
}
