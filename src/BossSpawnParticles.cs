/*
 * Spawns a particle prefab at this object's position with no rotation.
 */
using UnityEngine;

public class BossSpawnParticles : MonoBehaviour
{
    public GameObject particles;
    public void SpawnParticles(){
        Instantiate(particles, transform.position, Quaternion.identity);
    }
}
