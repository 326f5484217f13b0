/*
 * One group in a wave: which prefab to spawn, how many, the wait between spawns and the wait after
 * the group.
 */
using UnityEngine;

[System.Serializable]
public class WaveEnemy
{
    public GameObject enemyPrefab;
    public int count;
    public float delayAfterGroup;
    public float timeBetweenSpawns;
}
