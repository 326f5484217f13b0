/*
 * Fires bursts of bullets at the nearest object carrying any of the target tags within view
 * radius. Update picks the target each frame and, when the cooldown allows, starts a FireBurst
 * coroutine that spawns bulletNumber bullets spaced by timeBettweenBullets, each with a random
 * spread and the current target.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class EnemyShooting : MonoBehaviour
{
    [Header("Settings")] public float viewRadius = 6f; // Zasiêg widzenia wie¿ki
    public float fireCooldown = 1f; // Czas miêdzy seriami strza³ów
    public int bulletNumber = 1; // Iloœæ pocisków na serie
    public float timeBettweenBullets; // Czas miêdzy pociskami
    public GameObject bulletPrefab; // Prefab pocisku
    public Transform firePoint; // Punkt z którego pociski lec¹
    public float spreadAngle; // K¹t rozrzutu pocisków w jednej serii
    public List<string> targetTags = new List<string> { "Soldier" }; // Tagi celów do atakowania

    [Header("Info")]
    private float fireTimer;
    private Transform currentTarget; // Obecny cel

    void Update()
    {
        currentTarget = FindNearestEnemy();

        if (currentTarget != null && fireTimer <= 0f)
        {
            StartCoroutine(FireBurst());
            // The cooldown counts from the start of a burst, so a burst longer than fireCooldown
            // can overlap the next one.
            fireTimer = fireCooldown;
        }

        fireTimer -= Time.deltaTime;
    }

    private Transform FindNearestEnemy()
    {
        Transform nearest = null;
        float shortestDistance = Mathf.Infinity;

        foreach (var tag in targetTags)
        {
            foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tag))
            {
                float dist = Vector2.Distance(transform.position, obj.transform.position);
                if (dist < viewRadius && dist < shortestDistance)
                {
                    shortestDistance = dist;
                    nearest = obj.transform;
                }
            }
        }

        return nearest;
    }

    private IEnumerator FireBurst()
    {
        for (int i = 0; i < bulletNumber; i++)
        {
            // currentTarget is refreshed by Update between bullets, so later bullets may go to
            // another target, and the burst stops once none is in range.
            if (currentTarget == null)
                yield break;

            // Example: spreadAngle 10 turns each bullet by a random angle from -10 to 10 degrees
            // around the fire point's facing.
            float spread = Random.Range(-spreadAngle, spreadAngle);
            Quaternion rot = firePoint.rotation * Quaternion.Euler(0, 0, spread);

            GameObject b = Instantiate(bulletPrefab, firePoint.position, rot);
            // The prefab is expected to carry a Bullet component.
            Bullet bullet = b.GetComponent<Bullet>();

            bullet.SetTarget(currentTarget);

            if (i < bulletNumber - 1)
                yield return new WaitForSeconds(timeBettweenBullets);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, viewRadius);
    }
}
