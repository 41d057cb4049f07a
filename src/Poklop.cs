/*
 * Destroys its object once it has existed for the current level's levelTime. Level counts from 1.
 */
using UnityEngine;

public class Poklop : MonoBehaviour
{
    private float time;
    void Update()
    {
        time += Time.deltaTime;
        if (time >= GameManager.Instance.levels[GameManager.Level-1].levelTime)
        {
            Destroy(gameObject);
        }
    }
}
