/*
 * Spawns units around itself at fixed intervals while fewer than maxAlive of its spawns are alive,
 * placing each on a walkable A* node and linking spawned soldiers back to it so they also guard
 * its view radius.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class Barrack : MonoBehaviour
{
    public GameObject unitPrefab;
    public int maxAlive = 5;
    public float spawnInterval = 3f;
    public float spawnRange = 2f;
    public float viewRadius = 6f;
    public LayerMask groundMask;

    private float timer;
    private int totalSpawned = 0;

    private List<GameObject> aliveUnits = new List<GameObject>();

    void Update()
    {
        // Destroyed units compare equal to null in Unity, so pruning them first frees slots for
        // new spawns.
        CleanupDead();

        if (aliveUnits.Count >= maxAlive)
            return;

        timer -= Time.deltaTime;

        // If no point is found the timer stays at or below zero and the search is retried next
        // frame.
        if (timer <= 0 && FindValidSpawnPoint(out Vector3 spawnPos))
        {
            GameObject newUnit = Instantiate(unitPrefab, spawnPos, Quaternion.identity);
            AISoldier soldierAI = newUnit.GetComponent<AISoldier>();
            if (soldierAI != null)
            {
                soldierAI.barrack = this;
            }

            aliveUnits.Add(newUnit);
            totalSpawned++;
            timer = spawnInterval;
        }
    }

    private void CleanupDead()
    {
        aliveUnits.RemoveAll(unit => unit == null);
    }

    private bool FindValidSpawnPoint(out Vector3 result)
    {
        for (int i = 0; i < 10; i++)
        {
            Vector2 randomOffset = Random.insideUnitCircle * spawnRange;
            Vector3 randomPos = transform.position + new Vector3(randomOffset.x, randomOffset.y, 0);

            // The result is the nearest graph node's position rather than the random point; after
            // ten unwalkable samples the search gives up for this frame.
            GraphNode node = AstarPath.active.GetNearest(randomPos, NNConstraint.Default).node;
            if (node != null && node.Walkable)
            {
                result = (Vector3)node.position;
                return true;
            }
        }

        result = Vector3.zero;
        return false;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, spawnRange);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, viewRadius);
    }
}
