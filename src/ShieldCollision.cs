/*
 * Forwards each trigger contact with an EnemyProjectile-tagged collider to the assigned Shield as
 * one hit.
 */
using UnityEngine;

public class ShieldCollision : MonoBehaviour
{
    public Shield shield;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("EnemyProjectile"))
        {
            shield.GotHit();
        }
    }
}
