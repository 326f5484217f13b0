/*
 * Spawns prefabs at random spawn points on number key presses and keeps a list of live instances
 * per prefab, pruned of destroyed ones each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField] private GameObject[] prefabs;
    [SerializeField] private Transform[] spawnPoints;

    private List<GameObject>[] alive;

    void Start()
    {
        alive = new List<GameObject>[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
            alive[i] = new List<GameObject>();
    }

    void Update()
    {
        for (int i = 0; i < Mathf.Min(10, prefabs.Length); i++)
            if (Input.GetKeyDown(i == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + i))
                TrySpawn(i);

        Cleanup();
    }

    void TrySpawn(int index)
    {
        if (prefabs[index] == null) return;
        Transform sp = spawnPoints[Random.Range(0, spawnPoints.Length)];
        GameObject obj = Instantiate(prefabs[index], sp.position, Quaternion.identity);

        alive[index].Add(obj);
    }

    void Cleanup()
    {
        for (int i = 0; i < alive.Length; i++)
        {
            alive[i].RemoveAll(obj => obj == null);
        }
    }
}
