/*
 * Plays the footstep clip at 0.4 volume scale whenever Footstep runs, varying pitch within ±0.05
 * of the AudioSource's starting pitch so repeats sound less uniform.
 */
using UnityEngine;

public class PlayerFootsteps : MonoBehaviour
{
   private AudioSource _audioSource;
   public AudioClip footstepClip;
   private float startingPitch;
   private void Start()
   {
      _audioSource = GetComponent<AudioSource>();
      startingPitch = _audioSource.pitch;
   }

   private void Footstep()
   {
      _audioSource.pitch = Random.Range(startingPitch - .05f, startingPitch + .05f);
      _audioSource.PlayOneShot(footstepClip, .4f);
   }
}
