/*
 * Turns this object about z so its x axis faces an Enemy found in a circle of radius
 * detectionDistance, centred at its position plus offset. Update rescans every updateInterval
 * seconds of scaled time and takes the first collider with an Enemy component, keeping the last
 * rotation when none is found. UpdateClosestEnemy runs the same scan but picks the nearest Enemy
 * by squared distance, repeating each interval; OnDisable stops it if updateCoroutine holds it.
 * closestEnemy is cleared at the start of every scan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NearestEnemy : MonoBehaviour
{
    public float detectionDistance = 5.0f;
    public float updateInterval = 0.5f;
    public Vector3 offset;

    public Enemy closestEnemy;

    private float _time;

    private Coroutine updateCoroutine;

    private void Start()
    {
    }

    void Update()
    {
        _time += Time.deltaTime;

        if(_time < updateInterval)
            return;
        
        // Resetting to 0 drops any overshoot, so scans come slightly more than updateInterval
        // apart.
        _time = 0;
        Collider2D[] nearbyEnemies = Physics2D.OverlapCircleAll(transform.position + offset, detectionDistance);
        closestEnemy = null;

        // Results are taken in array order, which is not sorted by distance, and the loop stops at
        // the first Enemy.
        foreach (var enemyCollider in nearbyEnemies)
        {
            Enemy enemyScript = enemyCollider.GetComponent<Enemy>();
            if (enemyScript != null) 
            {
                closestEnemy = enemyScript; 
                break;
            }
        }

        if (closestEnemy)
        {
            // Direction is measured from the transform itself, not from the offset circle centre.
            Vector3 direction = closestEnemy.transform.position - transform.position;
            // Atan2 gives the heading in degrees from +x: an enemy straight above gives 90,
            // straight left gives 180.
            float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, targetAngle));
            
        }
    }

    /// <summary>
    /// Draws the scan circle in the editor while the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + offset, detectionDistance);
    }

    IEnumerator UpdateClosestEnemy()
    {
        while (true)
        {
            // Get nearby enemies within detection distance
            Collider2D[] nearbyEnemies = Physics2D.OverlapCircleAll(transform.position + offset, detectionDistance);
            
            // Starting at infinity makes the first Enemy found the current closest.
            float closestDistance = Mathf.Infinity;
            Vector3 currentPosition = transform.position;
            
            // Reset closest enemy before updating
            closestEnemy = null;
            
            foreach (var enemyCollider in nearbyEnemies)
            {
                Enemy enemyScript = enemyCollider.GetComponent<Enemy>();
                if (enemyScript != null)
                {
                    // Calculate squared distance instead of using Vector2.Distance (avoids expensive sqrt operation)
                    Vector2 diff = enemyScript.transform.position - currentPosition;
                    float distanceSquared = diff.sqrMagnitude;
                    
                    // Squared distances keep the same order: enemies 3 and 4 units away compare as
                    // 9 and 16.
                    if (distanceSquared < closestDistance)
                    {
                        closestDistance = distanceSquared;
                        closestEnemy = enemyScript;
                    }
                }
            }

            if (closestEnemy)
            {
                // Calculate direction and angle to the closest enemy
                Vector3 direction = closestEnemy.transform.position - transform.position;
                float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, targetAngle));
            }
            
            // Wait before updating again
            yield return new WaitForSeconds(updateInterval);
        }
    }

    void OnDisable()
    {
        // Stop the coroutine when this object is disabled
        if (updateCoroutine != null)
        {
            StopCoroutine(updateCoroutine);
        }
    }
}
