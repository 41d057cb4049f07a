/*
 * Spawns an explosion prefab at the root object's x and y with z set to 0.
 */
using UnityEngine;

public class Explode : MonoBehaviour
{
    [SerializeField] GameObject root;
    [SerializeField] GameObject explosion;

    public void DoExplode(){
        Vector3 pos = root.transform.position;
        Instantiate(explosion, new Vector3(pos.x,pos.y, 0f), Quaternion.identity);
    }
    /// <summary>
    /// Also kills the root enemy through Kill, so coins, sounds and particles are produced as for
    /// any death.
    /// </summary>
    public void DestroyRoot(){
        Vector3 pos = root.transform.position;
        Instantiate(explosion, new Vector3(pos.x,pos.y, 0f), Quaternion.identity);
        root.GetComponent<Enemy>().Kill();
    }
}
