/*
 * SpawnParticles plays fallClip, spawns the particle prefab at this position, starts it and
 * destroys the copy after 2 seconds.
 */
using UnityEngine;
using Unity.Mathematics;

public class FallParticles : MonoBehaviour
{
    public GameObject particles;

    private AudioSource _audioSource;
    public AudioClip fallClip;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void SpawnParticles()
    {
        _audioSource.PlayOneShot(fallClip);
        GameObject spawnedParticles = Instantiate(particles, transform.position, quaternion.identity);
        spawnedParticles.GetComponent<ParticleSystem>().Play();
        // Destroyed 2 seconds after spawning, however long the particle system runs.
        Destroy(spawnedParticles, 2.0f);
    }
}
