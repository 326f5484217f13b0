/*
 * Runs the waves in order and declares victory once all of them are spawned and cleared. Start
 * collects the spawn points and starts the first wave. Update starts the next wave only when no
 * wave is spawning and no tagged enemies remain. After the last wave is cleared, it triggers
 * victory and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveSystem : MonoBehaviour
{
    public List<Wave> waves;
    private Transform[] spawnPoints;
    private int currentWave = 0;
    bool spawning = false;

    void Start()
    {
        // Restores normal time, since WinLose sets the time scale to 0 when a game ends.
        Time.timeScale = 1;
        GameObject[] spawnObjects = GameObject.FindGameObjectsWithTag("SpawnPoint");
        spawnPoints = new Transform[spawnObjects.Length];
        for (int i = 0; i < spawnObjects.Length; i++)
        {
            spawnPoints[i] = spawnObjects[i].transform;
        }

        StartNextWave();
    }

    void Update()
    {
        // While a wave is still spawning, an empty field does not count as cleared.
        if (spawning) return;

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemies.Length > 0) return;

        // currentWave has already been incremented when each wave started, so equality here means
        // every wave has run.
        if (currentWave < waves.Count)
        {
            StartNextWave();
        }
        else
        {
            WinLose.Instance.TriggerVictory();
            enabled = false;
        }
    }

    void StartNextWave()
    {
        StartCoroutine(SpawnWave(waves[currentWave]));
        // The index advances as soon as spawning starts, so it counts waves started, not waves
        // finished.
        currentWave++;
    }

    IEnumerator SpawnWave(Wave wave)
    {
        spawning = true;

        foreach (WaveEnemy group in wave.enemies)
        {
            for (int i = 0; i < group.count; i++)
            {
                // The integer Random.Range excludes its upper bound, so any spawn point can be
                // picked; with 3 points it returns 0, 1 or 2.
                Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
                Instantiate(group.enemyPrefab, spawnPoint.position, Quaternion.identity);

                // The wait also follows the last enemy of a group, before delayAfterGroup.
                yield return new WaitForSeconds(group.timeBetweenSpawns);
            }

            if (group.delayAfterGroup > 0)
                yield return new WaitForSeconds(group.delayAfterGroup);
        }

        // Cleared only after the whole wave has spawned, which lets Update check for remaining
        // enemies.
        spawning = false;
    }
}
