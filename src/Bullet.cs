/*
 * Moves a projectile along its local right axis, optionally turning toward an assigned target, and
 * applies damage, a damage-over-time effect and frost to what it touches. With OnlyTarget it can
 * only hit its assigned target; otherwise it checks every object with targetTag each frame. Hit
 * objects are remembered so none is damaged twice, and pierce counts down until End runs, which
 * also happens when lifetime expires.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
{
    public float speed = 10f;
    public float rotationSpeed;
    public int minDamage = 1;
    public int maxDamage = 3;
    public float lifetime = 6f;
    /// <summary>
    /// Extra hits allowed: 0 ends the bullet after the first hit and 2 after the third, since End
    /// runs once pierce drops below zero.
    /// </summary>
    public int pierce;
    public float hitDistance = 0.6f;
    public string targetTag = "Enemy";
    public bool OnlyTarget = true;
    public bool Follow = true;

    [Header("Effect")]
    public Effect effect;
    public int effectDamagePerSecond;
    public float effectDuration;

    public float FrostStrength = 0;
    public float FrostDuration = 0;

    public DamageType damageType = DamageType.Sharp;
    private Transform target;
    private HashSet<Transform> damaged = new HashSet<Transform>();
    public GameObject onEndEffect;

    public void SetTarget(Transform t)
    {
        target = t;
    }

    void Update()
    {
        if (Follow && target != null)
        {
            Vector2 direction = (target.position - transform.position).normalized;
            float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            // Turns at most rotationSpeed degrees per second toward the target, so a low value
            // gives wide arcs.
            float angle = Mathf.MoveTowardsAngle(
                transform.eulerAngles.z,
                targetAngle,
                rotationSpeed * Time.deltaTime
            );

            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        transform.position += transform.right * speed * Time.deltaTime;

        // If the target is gone while OnlyTarget is set, neither branch runs and the bullet flies
        // on until its lifetime ends.
        if (OnlyTarget && target != null && !damaged.Contains(target))
        {
            if (Vector2.Distance(transform.position, target.position) < hitDistance)
            {
                ApplyDamageAndEffect(target);
                damaged.Add(target);
                pierce--;
            }
        }
        else if(!OnlyTarget)
        {
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(targetTag))
            {
                Transform t = enemy.transform;

                if (damaged.Contains(t)) continue;

                if (Vector2.Distance(transform.position, t.position) < hitDistance)
                {
                    ApplyDamageAndEffect(t);
                    damaged.Add(t);
                    pierce--;

                    if (pierce < 0)
                    {
                        End();
                        return;
                    }
                }
            }
        }

        lifetime -= Time.deltaTime;
        if (lifetime <= 0 || pierce < 0)
        {
            End();
        }
    }

    private void ApplyDamageAndEffect(Transform t)
    {
        Health health = t.GetComponent<Health>();
        if (health != null)
        {
            int damage = Random.Range(minDamage, maxDamage + 1);
            health.TakeDamage(damage, damageType);

            if (effect != Effect.None)
            {
                health.ApplyEffect(effect, effectDamagePerSecond, effectDuration);
            }
            // FrostStrength is passed as the speed multiplier, so 0.5 halves an agent's speed;
            // only objects with both Health and AIAgent are slowed.
            if ((FrostStrength > 0) && (FrostDuration > 0))
            {
                AIAgent AI = t.GetComponent<AIAgent>();
                if (AI != null)
                {
                    AI.ApplyFrost(FrostDuration, FrostStrength);
                }
            }
        }
    }


    public void End()
    {
        if (onEndEffect != null)
        {
            Instantiate(onEndEffect, this.transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, hitDistance);
    }
}
