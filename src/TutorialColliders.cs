/*
 * One-time tutorial trigger: it turns its collider into a gravity-free trigger and spawns a
 * harmless projectile when the player walks in.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public class TutorialColliders : MonoBehaviour
{
    private Collider2D triggerCollider;
    private Rigidbody2D rb;
    public GameObject objectToSpawn;
    public Transform whereToSpawn;

    [ExecuteAlways]
    void Start()
    {
        triggerCollider = GetComponent<Collider2D>();
        // Forced at Start so the required BoxCollider2D reports overlaps instead of blocking
        // movement.
        triggerCollider.isTrigger = true;
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 0f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Both the tag and the exact object name must match.
        if (other.CompareTag("Player") && other.gameObject.name == "Player")
        {
            GameObject obj = Instantiate(objectToSpawn, whereToSpawn.position, Quaternion.identity);
            // The spawned prefab must carry an EnemyProjectile for its damage to be zeroed.
            EnemyProjectile projectile = obj.GetComponent<EnemyProjectile>();
            projectile.dmg = 0;
            // Destroying this trigger object means it fires only once.
            Destroy(gameObject);
        }
    }
}
