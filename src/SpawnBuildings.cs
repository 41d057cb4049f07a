/*
 * Places a requested number of level building prefabs, picked through GameManager, on the navmesh
 * so that they stay apart and keep away from its edges. Spawn puts a first building at a fixed
 * point if the list is empty. It then draws each new candidate either anywhere in the spawn area
 * or within 5 units of a random existing building, both snapped to the navmesh. A rejected
 * candidate is redrawn up to 500 times before that building is skipped. spawnedBuildings is shared
 * state: every placed building joins it and constrains all later ones, including in later Spawn
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class SpawnBuildings : MonoBehaviour
{
    /// <summary>
    /// Width and height of the rectangle that random positions are drawn from, centred on the world
    /// origin in GetRandomPosInBounds.
    /// </summary>
    [SerializeField] private Vector2 spawnArea;
    public List<Building> spawnedBuildings;
    private int _buildingsToSpawn;
    /// <summary>
    /// Probability that a building is placed anywhere in the area instead of near an existing one;
    /// 0.2 gives about one in five.
    /// </summary>
    [Range(0f, 1f)] public float chanceToPart;
    /// <summary>
    /// A candidate must be at least twice this distance from every spawned building, so 1.5
    /// requires 3 units.
    /// </summary>
    public float buildingRadius;
    public static Action SpawnedBuildings;
    /// <summary>
    /// Spawn sets this false on entry and true once it is done; Spawn runs synchronously within one
    /// call.
    /// </summary>
    public bool isCompleted = false;

    private void Start()
    {
        isCompleted = false;
    }

    public void Spawn(int count)
    {
        isCompleted = false;
            
        _buildingsToSpawn = count;
        if (_buildingsToSpawn == 0)
        {
            isCompleted = true;
            return;
        }
        Stopwatch debugTimer = Stopwatch.StartNew();

        // The fixed first building counts toward the request, so count 5 on an empty list gives
        // this building plus 4 loop iterations.
        if (spawnedBuildings.Count == 0)
        {
            _buildingsToSpawn--;
            spawnedBuildings.Add(Instantiate(GameManager.GetRandomLevelSpawn(GameManager.CurrentLevel.levelBuildings).prefab, new Vector3(6.16f, -3.17f), Quaternion.identity).GetComponent<Building>());
        }

        int spawnedCount = 0;

        for (int i = 0; i < _buildingsToSpawn; i++)
        {
            Vector2 pos = Vector2.zero;
            // The near-or-anywhere choice is made once per building and reused for all of its
            // retries.
            bool isPart = Random.Range(0f, 1f) < chanceToPart;
                
            if (isPart)
            {
                pos = GetRandomNavMeshPosition();
            }
            else
            {
                Vector2 prevBuildingPos = spawnedBuildings[Random.Range(0, spawnedBuildings.Count)].transform.position;
                pos = GetRandomPosInRangeOnNavMesh(prevBuildingPos, 5f);
            }

            bool canSpawn = false;
            int attempts = 0;
            // Each pass checks spacing first and the edge test only if spacing passed; attempts
            // counts only failed passes.
            while (!canSpawn && attempts < 500)
            {
                canSpawn = true;
                // Check distance between new building and all spawned buildings
                foreach (Building building in spawnedBuildings)
                {
                    // Distances are measured to transform positions, which already include each
                    // building's spawnOffset.
                    if (Vector2.Distance(pos, building.transform.position) < buildingRadius * 2)
                    {
                        canSpawn = false;
                        Debug.Log($"Position {pos} is too close to building at {building.transform.position}");
                        break;
                    }
                }

                // Check if point is safe from edge
                if (canSpawn && !IsPointSafeFromEdge(pos))
                {
                    canSpawn = false;
                    Debug.Log($"Position {pos} is not safe from the edge");
                }

                // A rejected candidate is replaced by a new one drawn the same way as the first
                // one.
                if (!canSpawn)
                {
                    if (isPart)
                    {
                        pos = GetRandomNavMeshPosition();
                    }
                    else
                    {
                        Vector2 prevBuildingPos = spawnedBuildings[Random.Range(0, spawnedBuildings.Count)].transform.position;
                        pos = GetRandomPosInRangeOnNavMesh(prevBuildingPos, 5f);
                    }

                    attempts++;
                }
            }

            if (canSpawn) // If a valid position is found, instantiate the new building
            {
                var building = Instantiate(GameManager.GetRandomLevelSpawn(GameManager.CurrentLevel.levelBuildings).prefab, pos, Quaternion.identity).GetComponent<Building>(); 
                spawnedBuildings.Add(building);
                // The offset is applied after the position checks, so the checked point is the
                // position before the offset.
                building.transform.position += building.spawnOffset;
                spawnedCount++;
            }
            else
            {
                // The building is dropped, so fewer than the requested count can end up in the
                // list.
                Debug.LogWarning($"Failed to find a valid position for a new building after {attempts} attempts.");
            }
        }

        debugTimer.Stop();

        isCompleted = true;

    }

    
    // Helper function to check if a position is safe from the navmesh edge
    private bool IsPointSafeFromEdge(Vector3 point)
    {
        // Valid only if the nearest navmesh edge is found and lies at least 0.5 units away.
        return NavMesh.FindClosestEdge(point, out NavMeshHit hit, NavMesh.AllAreas) && hit.distance >= .5f;
    }
    
    
    
    private Vector2 GetRandomNavMeshPosition()
    {
        Vector2 pos = GetRandomPosInBounds();
        // Search radius is half the area's diagonal, so an area of 20 by 10 searches about 11.18
        // units around the point.
        if (NavMesh.SamplePosition(new Vector3(pos.x, pos.y), out NavMeshHit hit, spawnArea.magnitude / 2, NavMesh.AllAreas))
        {
            return new Vector2(hit.position.x, hit.position.y);
        }
        else
        {
            // Recurses with a fresh random point until sampling succeeds.
            return GetRandomNavMeshPosition();
        }
    }

    private Vector2 GetRandomPosInBounds()
    {
        return new Vector2(Random.Range(-spawnArea.x / 2, spawnArea.x / 2), Random.Range(-spawnArea.y / 2, spawnArea.y / 2));
    }

    public Vector2 GetRandomPosInRangeOnNavMesh(Vector2 pos, float range)
    {
        Vector2 randPos = GetRandomPosInRange(pos, range);
        
        // The navmesh search radius equals the range, so the result can lie up to twice the range
        // from pos.
        if (NavMesh.SamplePosition(new Vector3(randPos.x, randPos.y), out NavMeshHit hit, range, NavMesh.AllAreas))
        {
            return new Vector2(hit.position.x, hit.position.y);
        }
        else
        {
            return GetRandomPosInRangeOnNavMesh(pos, range);
        }
    }

    public Vector2 GetRandomPosInRange(Vector2 pos, float range)
    {
        float rand = Random.Range(0f, 360f) * Mathf.Deg2Rad;
        // The radius is picked uniformly rather than by area, so points cluster toward pos.
        float randRange = Random.Range(0, range);
        
        return new Vector2(pos.x + randRange * Mathf.Cos(rand), pos.y + randRange * Mathf.Sin(rand));
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, spawnArea);
    }
}
