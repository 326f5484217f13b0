/*
 * Drives an A* pathing unit that walks toward a default target found by tag, diverts to a
 * "Soldier" inside its view radius, and stops to hit whatever it reached on a cooldown. Each frame
 * Update picks a target, sets the AIPath destination, attacks through the target's Health and
 * publishes the Fighting flag for animation. Frost slowdown arrives through ApplyFrost and is
 * applied each frame by rescaling speed from the value captured in Start.
 */
using UnityEngine;
using Pathfinding;

public class AIAgent : MonoBehaviour
{
    [SerializeField] private float viewRadius = 5f;
    public string target = "Target";

    [Header("Movement")]
    [SerializeField] private float Speed;
    public DamageType damageType;

    [Header("Attack")]
    [SerializeField] private float attackDistance = 1.5f;
    [SerializeField] private float attackCooldown = 1f;
    [SerializeField] private int minDamage = 1;
    [SerializeField] private int maxDamage = 3;

    [Header("Effects")]
    public bool FrostImmune;
    public float FrostMultiplier;
    public float FrostTime;

    private AIPath path;
    private float attackTimer;
    private Transform currentTarget;
    /// <summary>
    /// Resolved once in Start by tag, so an object tagged with the target string must exist then;
    /// it is the fallback whenever no soldier is close enough.
    /// </summary>
    private Transform defaultTarget;
    public bool Fighting = false;
    
    private float slownessTimer;
    /// <summary>
    /// Speed is rewritten every frame from this value, so the Inspector Speed at Start is the real
    /// base speed.
    /// </summary>
    private float baseSpeed;

    void Start()
    {
        path = GetComponent<AIPath>();
        defaultTarget = GameObject.FindGameObjectWithTag(target).transform;
        baseSpeed = Speed;
    }

    void Update()
    {
        // Counts down freely and goes negative while idle, so the first attack after reaching
        // range happens at once.
        attackTimer -= Time.deltaTime;

        currentTarget = FindTarget();

        var inAttackRange = false;
        if (currentTarget != null)
        {
            inAttackRange = Vector2.Distance(transform.position, currentTarget.position) <= attackDistance;
            if (inAttackRange)
            {
                // Stój w miejscu
                path.destination = transform.position;
                TryAttack();
            }
            else
            {
                // Idź w stronê celu
                path.destination = currentTarget.position;
            }
        }

        Fighting = inAttackRange;

        // Efekty spowolnienia
        if (slownessTimer > 0 && !FrostImmune)
        {
            slownessTimer -= Time.deltaTime;
            Speed = baseSpeed * FrostMultiplier;
        }
        else
        {
            Speed = baseSpeed;
        }

        path.maxSpeed = Speed;
    }

    public void ApplyFrost(float duration, float multiplier)
    {
        slownessTimer = duration;
        FrostMultiplier = multiplier;
    }

    private Transform FindTarget()
    {
        GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier"); 
        // Returns the first soldier in array order that lies inside the view radius, not the
        // nearest one.
        foreach (var c in soldiers)
        {
            if (Vector2.Distance(transform.position, c.transform.position) < viewRadius)
            {
                return c.transform;
            }
        }

        return defaultTarget;
    }

    private void TryAttack()
    {
        if (attackTimer > 0) return;

        var health = currentTarget.GetComponent<Health>();
        if (health != null)
        {
            // The integer overload excludes the upper bound, so the +1 gives damage from 1 to 3
            // inclusive with the defaults.
            int damage = Random.Range(minDamage, maxDamage + 1);
            health.TakeDamage(damage, damageType);
        }

        attackTimer = attackCooldown;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, viewRadius);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);
    }
}
