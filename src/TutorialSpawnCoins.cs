/*
 * One-time tutorial trigger that scatters a set of pickup prefabs near a point when the player
 * enters, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class TutorialSpawnCoins : MonoBehaviour
{
    private Collider2D triggerCollider;
    private Rigidbody2D rb;
    public GameObject[] objectsToSpawn;
    public Transform whereToSpawn;

    [ExecuteAlways]
    void Start()
    {
        triggerCollider = GetComponent<Collider2D>();
        // Its required collider is made a trigger, and the rigidbody's gravity is set to zero, so
        // the object stays put.
        triggerCollider.isTrigger = true;
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 0f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && other.gameObject.name == "Player")
        {
            foreach (GameObject obj in objectsToSpawn)
            {
                // Each object is placed up to 0.5 units away from whereToSpawn on each axis, so
                // objects seldom stack exactly.
                Instantiate(obj, new Vector2(whereToSpawn.position.x + Random.Range(-0.5f, 0.5f), whereToSpawn.position.y + Random.Range(-0.5f, 0.5f)), Quaternion.identity);
            }
            // Removing the trigger object keeps the pickups from spawning again.
            Destroy(gameObject);
        }
    }
}
