/*
 * Each frame eases the music's pitch and volume toward a target pair: pauseMenuPitch with
 * deadVolume while alive and timeScale is not 1, the dead values once PlayerHealth.OnDie fires,
 * and the alive values otherwise.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public bool dead;
    private AudioSource _source;

    [SerializeField] private float alivePitch;
    [SerializeField] private float deadPitch;
    [SerializeField] private float pauseMenuPitch;

    [SerializeField] private float aliveVolume;
    [SerializeField] private float deadVolume;

    void Start()
    {
        _source = GetComponent<AudioSource>();
        PlayerHealth.OnDie += () => dead = true;
    }

    void Update()
    {
        //if paused
        if (!dead && Time.timeScale != 1.0f)
        {
            // Each frame closes 70% of the gap, so pitch 1 heading to 0.5 goes 1, 0.65, 0.545.
            _source.pitch = Mathf.Lerp(_source.pitch, pauseMenuPitch, 0.7f);
            _source.volume = Mathf.Lerp(_source.volume, deadVolume, 0.7f);
        }
        else
        {
            //is dead
            _source.pitch = Mathf.Lerp(_source.pitch, dead ? deadPitch : alivePitch, 0.7f);
            _source.volume = Mathf.Lerp(_source.volume, dead ? deadVolume : aliveVolume, 0.7f);
        }
    }
}
