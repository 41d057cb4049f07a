/*
 * Spawns enemy batches around this object at random intervals for as long as it exists. It
 * registers in GameManager.spawners, then Spawn repeats by starting itself again. Each pass drops
 * null entries from enemyPool, waits between spawnRangeTime.x and spawnRangeTime.y seconds, spawns
 * batch enemies if GameManager allows it, and drops nulls again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

public class Spawner : MonoBehaviour
{
    public int initialBatch;
    public int batch;
    public Vector2 spawnRangeTime;

    [SerializeField] private Vector2 areaSize;
    [SerializeField] private Vector2 areaOffset;

    void Start()
    {
        GameManager.Instance.spawners.Add(this);
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        // ToList takes a copy, so entries can be removed from the pool inside the loop without
        // breaking the enumeration.
        foreach (var enemy in GameManager.Instance.enemyPool.ToList())
        {
            Debug.Log("removed");
            if (enemy == null)
            {
                GameManager.Instance.enemyPool.Remove(enemy);
            }
        }
        yield return new WaitForSeconds(Random.Range(spawnRangeTime.x, spawnRangeTime.y));

        // Enemies are spawned only when GameManager says batch more will fit.
        if (GameManager.CanSpawnEnemies(batch))
        {
            AddEnemy(batch);
        }
        foreach (var enemy in GameManager.Instance.enemyPool.ToList())
        {
            Debug.Log("removed");
            if (enemy == null)
            {
                GameManager.Instance.enemyPool.Remove(enemy);
            }
        }
        // Each run ends after starting the next, so only one Spawn chain is active per spawner.
        StartCoroutine(Spawn());
    }

    void AddEnemy(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // With areaSize (10, 4), x falls in -5..5 and y in -2..2, around the point shifted by
            // areaOffset.
            float x = Random.Range(-areaSize.x / 2f, areaSize.x / 2f);
            float y = Random.Range(-areaSize.y / 2f, areaSize.y / 2f);
            
            Vector2 pos = new Vector2(transform.position.x + areaOffset.x + x, transform.position.y + areaOffset.y + y);
            
            // The enemy type is picked at random from the current level's enemy list.
            Instantiate(GameManager.GetRandomLevelSpawn(GameManager.CurrentLevel.levelEnemies).prefab, pos, Quaternion.identity);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws in the editor the same rectangle that AddEnemy samples from.
        Gizmos.DrawWireCube(transform.position +  new Vector3(areaOffset.x, areaOffset.y), areaSize);
    }

    void Update()
    {
    }
}
