/*
 * Controls a defending unit that chases and hits the nearest "Enemy" inside its own view radius or
 * inside its barrack's view radius, using the same stop-and-attack cooldown loop as the enemy
 * agent. The Barrack sets the barrack reference at spawn; without it only the soldier's own radius
 * counts.
 */
using UnityEngine;
using Pathfinding;

public class AISoldier : MonoBehaviour
{
    public float viewRadius = 5f;

    [Header("Movement")]
    public float Speed;

    [Header("Attack")]
    public float attackDistance = 1.5f;
    public float attackCooldown = 1f;
    public int minDamage = 1;
    public int maxDamage = 3;
    public DamageType damageType = DamageType.Sharp;

    private AIPath path;
    private float attackTimer;
    private Transform currentTarget;
    public Barrack barrack = null;

    void Start()
    {
        path = GetComponent<AIPath>();
    }

    void Update()
    {
        attackTimer -= Time.deltaTime;

        currentTarget = FindTarget();

        // With no target the destination is left unchanged, so the soldier keeps moving to its
        // last goal.
        if (currentTarget != null)
        {
            if (Vector2.Distance(transform.position, currentTarget.position) <= attackDistance)
            {
                path.destination = transform.position;
                TryAttack();
            }
            else
            {
                path.destination = currentTarget.position;
            }
        }

        path.maxSpeed = Speed;
    }

    private Transform FindTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        float bestDistance = Mathf.Infinity;
        Transform bestTarget = null;

        foreach (var c in enemies)
        {
            float distFromSelf = Vector2.Distance(transform.position, c.transform.position);
            // Without a barrack this distance is infinite and the barrack radius is treated as 0,
            // so the second test always fails.
            float distFromBarrack = barrack != null ? Vector2.Distance(barrack.transform.position, c.transform.position) : Mathf.Infinity;

            if (distFromSelf < viewRadius || distFromBarrack < (barrack != null ? barrack.viewRadius : 0f))
            {
                // Ranking uses the smaller of the two distances. Example: an enemy 7 units from
                // the soldier but 3 from a barrack with radius 6 qualifies with score 3 and beats
                // one 4 units from the soldier.
                float distToConsider = Mathf.Min(distFromSelf, distFromBarrack);

                if (distToConsider < bestDistance)
                {
                    bestDistance = distToConsider;
                    bestTarget = c.transform;
                }
            }
        }

        return bestTarget;
    }


    private void TryAttack()
    {
        if (attackTimer > 0) return;

        var health = currentTarget.GetComponent<Health>();
        if (health != null)
        {
            // The integer overload excludes the upper bound, so the +1 makes maxDamage reachable.
            int damage = Random.Range(minDamage, maxDamage + 1);
            health.TakeDamage(damage, damageType);
        }

        attackTimer = attackCooldown;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, viewRadius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);
    }
}
