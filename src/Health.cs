/*
 * Tracks hit points and applies typed damage scaled by per-type multipliers, paying a money reward
 * when an "Enemy" dies. Damage-over-time effects run as one coroutine per effect kind, each
 * calling TakeDamage every effectTickInterval, and reapplying an effect restarts it.
 * activeEffectInfos mirrors the running effects for display in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{
    [SerializeField] private int maxHealth = 10;
    public int moneyReward;
    public int currentHealth;

    // Mno¿niki podatnoœci na typy obra¿eñ
    public float bluntMultiplier = 1f;
    public float sharpMultiplier = 1f;
    public float magicMultiplier = 1f;
    public float fireMultiplier = 1f;
    public float waterMultiplier = 1f;
    public float toxicMultiplier = 1f;

    // Efekty
    public float effectTickInterval = 1f; // co ile sekund zadaje obra¿enia efektu

    // Lista aktualnych efektów do podgl¹du w inspektorze
    [Header("Active Effects Info (Read Only)")]
    public List<EffectInfo> activeEffectInfos = new List<EffectInfo>();

    private Dictionary<Effect, Coroutine> activeEffects = new Dictionary<Effect, Coroutine>();
    /// <summary>
    /// Built from the multiplier fields in Start, so later changes to those fields do not affect
    /// damage.
    /// </summary>
    private Dictionary<DamageType, float> multipliers;

    void Start()
    {
        currentHealth = maxHealth;
        multipliers = new Dictionary<DamageType, float>
        {
            { DamageType.Blunt, bluntMultiplier },
            { DamageType.Sharp, sharpMultiplier },
            { DamageType.Magic, magicMultiplier },
            { DamageType.Fire, fireMultiplier },
            { DamageType.Water, waterMultiplier },
            { DamageType.Toxic, toxicMultiplier }
        };
    }

    public void TakeDamage(int amount, DamageType type)
    {
        float multiplier = multipliers.ContainsKey(type) ? multipliers[type] : 1f;
        // Example: 2 Sharp damage with sharpMultiplier 1.4 gives 2.8, which rounds to 3.
        int finalDamage = Mathf.RoundToInt(amount * multiplier);
        currentHealth -= finalDamage;

        // Hits after death still run here until Destroy takes effect at frame end; only the
        // killing hit calls Die, so the reward is paid once.
        if (currentHealth <= 0 && currentHealth + finalDamage > 0)
            Die();
    }

    // Zastosowanie efektu: bleed, burn, poison, curse, shock, drowning
    public void ApplyEffect(Effect effect, int damagePerTick, float duration)
    {
        // One coroutine per effect kind: reapplying stops the old one and replaces its duration
        // and tick damage instead of stacking.
        if (activeEffects.ContainsKey(effect))
        {
            StopCoroutine(activeEffects[effect]);
            activeEffects.Remove(effect);
            RemoveEffectInfo(effect);
        }

        EffectInfo info = new EffectInfo
        {
            effect = effect,
            damagePerSecond = damagePerTick,
            remainingTime = duration
        };
        activeEffectInfos.Add(info);

        Coroutine routine = StartCoroutine(EffectCoroutine(effect, damagePerTick, duration));
        activeEffects.Add(effect, routine);
    }

    private IEnumerator EffectCoroutine(Effect effect, int damagePerTick, float duration)
    {
        DamageType dmgType = EffectToDamageType(effect);

        float elapsed = 0f;
        // The first tick lands at once. Example: duration 3 with a 1 second interval ticks at 0, 1
        // and 2 seconds, three ticks; duration 2.5 also gives three.
        while (elapsed < duration)
        {
            TakeDamage(damagePerTick, dmgType);

            
            // Shows the time left before this tick's wait.
            UpdateEffectInfo(effect, duration - elapsed);

            yield return new WaitForSeconds(effectTickInterval);
            elapsed += effectTickInterval;
        }

        RemoveEffectInfo(effect);
        activeEffects.Remove(effect);
    }

    private void UpdateEffectInfo(Effect effect, float remainingTime)
    {
        foreach (var info in activeEffectInfos)
        {
            if (info.effect == effect)
            {
                info.remainingTime = remainingTime;
                break;
            }
        }
    }

    private void RemoveEffectInfo(Effect effect)
    {
        activeEffectInfos.RemoveAll(e => e.effect == effect);
    }

    private DamageType EffectToDamageType(Effect effect)
    {
        switch (effect)
        {
            case Effect.Bleed: return DamageType.Sharp;
            case Effect.Burn: return DamageType.Fire;
            case Effect.Poison: return DamageType.Toxic;
            case Effect.Curse: return DamageType.Magic;
            case Effect.Shock: return DamageType.Blunt;
            case Effect.Drowning: return DamageType.Water;
            // None and any effect not listed deal Blunt damage.
            default: return DamageType.Blunt; // None
        }
    }

    private void Die()
    {
        // The reward is paid only for objects tagged "Enemy" and only when a MoneyManager exists.
        if (gameObject.CompareTag("Enemy") && MoneyManager.Instance != null)
        {
            MoneyManager.Instance.AddMoney(moneyReward);
        }

        Destroy(gameObject);
    }
}

/// <summary>
/// Serializable so the effect list shows in the Inspector; each tick updates remainingTime in
/// place.
/// </summary>
[System.Serializable]
public class EffectInfo
{
    public Effect effect;
    public int damagePerSecond;
    public float remainingTime;
}
