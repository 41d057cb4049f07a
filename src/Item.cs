/*
 * Base for collectible drops. On spawn an item gets an upward push and, after half a second, stops
 * in place. Once the player comes within minDistance it is pulled toward them, and within 0.5
 * units it calls the subclass's OnCollected and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    #region Fields
    public float maxAngleDeviation = 30f;
    public float maxForceMagnitude = 50f;
    public float minDistance = 1f;
    protected Rigidbody2D _rb;
    protected bool _grabbable;

    protected Transform target;

    public float distance;
    #endregion
    #region Abstracts
    protected abstract void OnCollected();
    #endregion

    #region Main Methods
    protected virtual void Start()
    {
        target = Player.PlayerTrans;
        _rb = GetComponent<Rigidbody2D>();
        _rb.AddForce(GetRandomUpVector2D(maxAngleDeviation) * 200);
        StartCoroutine(DisableGravity());
    }
    private IEnumerator DisableGravity()
    {
        // Until this runs the item can't be collected, so it falls under gravity after its launch;
        // then it stops in place.
        yield return new WaitForSeconds(0.5f);
        _rb.gravityScale = 0;
        _rb.velocity = Vector2.zero;
        _grabbable = true;
    }

    /// <summary>
    /// A 30 degree angle gives (0.5, 0.866); 0 gives straight up, (0, 1).
    /// </summary>
    protected Vector2 GetRandomUpVector2D(float maxAngleDeviation)
    {
        float randomAngle = UnityEngine.Random.Range(-maxAngleDeviation, maxAngleDeviation) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Sin(randomAngle), Mathf.Cos(randomAngle));
    }

    protected virtual void Update()
    {
        if (!_grabbable)
        {
            return;
        }
        Vector2 targetPosition = target.position;
        Vector2 itemPosition = transform.position;

        Vector2 directionToTarget = (targetPosition - itemPosition).normalized;

        float distanceToTarget = Vector2.Distance(targetPosition, itemPosition);

        // distance runs from 1 at the player down to 0 at or beyond minDistance.
        distance = 1f - Mathf.Clamp01(distanceToTarget / minDistance);

        if (distanceToTarget > minDistance)
        {
            return;
        }

        // The pull grows linearly as the item nears: with minDistance 1 and maxForceMagnitude 50,
        // an item 0.6 units away gets 20.
        float forceMagnitude = maxForceMagnitude * (1f - Mathf.Clamp01(distanceToTarget / minDistance));

        _rb.AddForce(directionToTarget * forceMagnitude);
        if(distanceToTarget < 0.5)
        {
            OnCollected();
            Destroy(gameObject);
            Debug.Log("collected");
        }
    }
    #endregion
}
