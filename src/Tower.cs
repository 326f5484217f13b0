/*
 * Turns the tower toward the nearest tagged enemy within range and fires bursts of bullets at it
 * on a cooldown. Each frame, Update picks a target and rotates toward it at a capped speed. When
 * the timer allows, it starts the FireBurst coroutine, which spawns spread-out bullets at the
 * shared current target.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    [Header("Settings")]
    public float viewRadius = 6f;
    public float rotationSpeed = 200f;
    public float fireCooldown = 1f;
    public int bulletNumber = 1;
    public float timeBettweenBullets;

    public GameObject bulletPrefab;
    public Transform firePoint;
    public float spreadAngle; 

    [Header("Info")]
    private float fireTimer;

    private Transform currentTarget;
    
    void Update()
    {
        // The target is chosen again every frame, so the tower switches to whichever enemy is
        // closest at that moment.
        currentTarget = FindNearestEnemy();

        if (currentTarget != null)
        {
            Vector2 direction = (currentTarget.position - transform.position).normalized;
            // The angle is measured from the +X axis in degrees; for example, a target straight
            // above gives direction (0,1) and an angle of 90.
            float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            float currentAngle = transform.eulerAngles.z;
            // MoveTowardsAngle takes the shorter way around the circle and turns at most
            // rotationSpeed degrees per second, so the tower can fire before it fully faces the
            // target.
            float newAngle = Mathf.MoveTowardsAngle(currentAngle, targetAngle, rotationSpeed * Time.deltaTime);

            transform.rotation = Quaternion.Euler(0f, 0f, newAngle);

            if (fireTimer <= 0f)
            {
                StartCoroutine(FireBurst());
                // The cooldown restarts when a burst begins, not when it ends, so a long burst can
                // overlap the next one.
                fireTimer = fireCooldown;
            }
        }
        // The timer keeps counting down while there is no target, so a newly seen enemy can be
        // fired at on the same frame.
        fireTimer -= Time.deltaTime;
    }

    Transform FindNearestEnemy()
    {
        // Every enemy with the tag is scanned on each call; an enemy exactly at viewRadius is out
        // of range because the test is strict.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Transform closest = null;
        float closestDistance = Mathf.Infinity;

        foreach (GameObject enemy in enemies)
        {
            float dist = Vector2.Distance(transform.position, enemy.transform.position);
            if (dist < viewRadius && dist < closestDistance)
            {
                closestDistance = dist;
                closest = enemy.transform;
            }
        }
        return closest;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, viewRadius);
    }

    /// <summary>
    /// Bullets are spaced by timeBettweenBullets with no wait after the last one; the burst stops
    /// early once the shared target becomes null.
    /// </summary>
    System.Collections.IEnumerator FireBurst()
    {
        for (int i = 0; i < bulletNumber; i++)
        {
            if (currentTarget == null) yield break;

            // With spreadAngle 10 the offset falls between -10 and 10 degrees around the fire
            // point's own rotation.
            float offset = UnityEngine.Random.Range(-spreadAngle, spreadAngle);
            Quaternion bulletRotation = firePoint.rotation * Quaternion.Euler(0f, 0f, offset);

            GameObject bullet = Instantiate(bulletPrefab, firePoint.position, bulletRotation);
            // The bullet prefab must carry a Bullet component, or this line throws.
            bullet.GetComponent<Bullet>().SetTarget(currentTarget);

            if (i < bulletNumber - 1)
            {
                yield return new WaitForSeconds(timeBettweenBullets);
            }
        }
    }
}
