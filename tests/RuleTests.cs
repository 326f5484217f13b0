/*
 * Checks single rules of the game's components in isolation: each test builds only the objects it
 * needs with the helpers below, moves time on by single Host.Frame calls or by Host.Run over a
 * span of seconds, and then reads health, positions, rotations, money or counts of objects. Unit
 * gives an object a tag and a Health, Agent adds an enemy's movement and attack, Shot makes a
 * bullet and MakeTower a tower whose shells stand still.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using TMPro;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// The rules the jobs rest on, through the game's components on objects of an empty scene.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a fresh Empty scene.
    /// </summary>
    public RuleTests() => Start("Empty");

    /// <summary>
    /// Names and tags the object alike, and sets Health's maxHealth, 10 unless given, through
    /// Host.Set.
    /// </summary>
    static GameObject Unit(string tag, float x, float y = 0, int health = 10)
    {
        var unit = new GameObject(tag) { tag = tag };
        unit.transform.position = new Vector3(x, y, 0);
        Host.Set(unit.AddComponent<Health>(), "maxHealth", health);
        return unit;
    }

    static int HealthOf(GameObject unit) => unit.GetComponent<Health>().currentHealth;

    /// <summary>
    /// An enemy that strikes for 1.
    /// </summary>
    static AIAgent Agent(float x, float y, float speed)
    {
        GameObject enemy = Unit("Enemy", x, y);
        enemy.AddComponent<AIPath>();
        var agent = enemy.AddComponent<AIAgent>();
        Host.Set(agent, "Speed", speed);
        Host.Set(agent, "maxDamage", 1);
        return agent;
    }

    /// <summary>
    /// A bullet at the origin, flying right.
    /// </summary>
    static Bullet Shot(int damage)
    {
        var bullet = new GameObject("Bullet").AddComponent<Bullet>();
        // Equal minimum and maximum damage make each hit deal exactly the given amount.
        bullet.minDamage = bullet.maxDamage = damage;
        return bullet;
    }

    static Tower MakeTower(float y)
    {
        var tower = new GameObject("Tower").AddComponent<Tower>();
        tower.transform.position = new Vector3(0, y, 0);
        tower.firePoint = tower.transform;
        var shell = Host.Prefab("Shell").AddComponent<Bullet>();
        // With speed 0 and lifetime 100, shells stay where they were fired for the whole test, so
        // Bullets() counts every shot.
        shell.speed = 0;
        shell.lifetime = 100;
        tower.bulletPrefab = shell.gameObject;
        return tower;
    }

    static int Bullets() => Host.SceneObjects().Count(o => o.GetComponent<Bullet>() != null);

    static void KillAll(string tag)
    {
        // Destroy is deferred, so the units stay tagged until the frame ends.
        foreach (var unit in Tagged(tag))
            Object.Destroy(unit);
    }

    [Fact]
    public void DamageIsScaledByTypeAndRoundedHalfToEven()
    {
        var health = Unit("Enemy", 0).GetComponent<Health>();
        health.sharpMultiplier = 1.5f;
        health.magicMultiplier = 0;
        Host.Frame();
        health.TakeDamage(3, DamageType.Sharp);
        health.TakeDamage(5, DamageType.Magic);
        // Sharp 3 × 1.5 = 4.5 rounds half to even to 4, and magic 5 × 0 = 0, so 10 - 4 = 6.
        Assert.Equal(10 - 4, health.currentHealth);
    }

    [Fact]
    public void EffectTicksEachIntervalAndRestartsWhenReapplied()
    {
        var health = Unit("Enemy", 0, health: 20).GetComponent<Health>();
        Host.Frame();
        health.ApplyEffect(Effect.Burn, 1, 3);
        // Burn of 1 for 3 s: two ticks by 1.5 s give 18; reapplying restarts the 3 s, three more
        // ticks give 15, and the finished effect leaves the list.
        Host.Run(1.5f);
        Assert.Equal(18, health.currentHealth);
        health.ApplyEffect(Effect.Burn, 1, 3);
        Host.Run(5);
        Assert.Equal(15, health.currentHealth);
        Assert.Empty(health.activeEffectInfos);
    }

    [Fact]
    public void DeathPaysTheRewardOnceAndOnlyForAnEnemy()
    {
        new GameObject("MoneyManager").AddComponent<MoneyManager>();
        GameObject enemy = Unit("Enemy", 0), soldier = Unit("Soldier", 1);
        enemy.GetComponent<Health>().moneyReward = soldier.GetComponent<Health>().moneyReward = 5;
        Host.Frame();
        // The second hit on the dead enemy pays nothing more, and the soldier's reward of 5 is not
        // paid, so only 5 arrives.
        enemy.GetComponent<Health>().TakeDamage(10, DamageType.Blunt);
        enemy.GetComponent<Health>().TakeDamage(10, DamageType.Blunt);
        soldier.GetComponent<Health>().TakeDamage(10, DamageType.Blunt);
        Host.Frame();
        Assert.True(enemy == null && soldier == null);
        Assert.Equal(5, Money);
    }

    [Fact]
    public void HomingBulletHitsItsTargetOnly()
    {
        // The enemy at (1, 0) lies on the bullet's straight path; turning at 720 degrees a second
        // carries the bullet round to the target at (2, 2), which alone loses 2.
        GameObject target = Unit("Enemy", 2, 2), inTheWay = Unit("Enemy", 1, 0);
        Bullet bullet = Shot(2);
        bullet.rotationSpeed = 720;
        bullet.SetTarget(target.transform);
        Host.Run(1);
        Assert.Equal(8, HealthOf(target));
        Assert.Equal(10, HealthOf(inTheWay));
        Assert.True(bullet == null);
    }

    [Fact]
    public void BulletWithoutOnlyTargetHitsEachInReachOnceUntilPierceRunsOut()
    {
        GameObject[] row = { Unit("Enemy", 1), Unit("Enemy", 2), Unit("Enemy", 3) };
        Bullet bullet = Shot(2);
        bullet.OnlyTarget = false;
        bullet.pierce = 1;
        // With OnlyTarget off and pierce 1, the bullet hits two of the row once each and stops
        // before the third: 8, 8, 10.
        Host.Run(1);
        Assert.Equal(new[] { 8, 8, 10 }, row.Select(HealthOf));
    }

    [Fact]
    public void HitLeavesItsEffectAndFrostThatWearsOff()
    {
        new GameObject("Base") { tag = "Target" }.transform.position = new Vector3(50, 0, 0);
        AIAgent agent = Agent(1, 0, 2);
        Bullet bullet = Shot(1);
        bullet.SetTarget(agent.transform);
        bullet.effect = Effect.Poison;
        bullet.effectDamagePerSecond = 1;
        bullet.effectDuration = 2;
        bullet.FrostStrength = 0.5f;
        bullet.FrostDuration = 1;
        // Frost 0.5 on speed 2 gives maxSpeed 1 while it lasts and 2 again after its 1 s; health
        // is 10 - 1 for the hit - 2 for two seconds of poison at 1 = 7.
        Host.Run(0.5f);
        var path = agent.GetComponent<AIPath>();
        Assert.Equal(1, path.maxSpeed);
        Assert.Equal(Effect.Poison, agent.GetComponent<Health>().activeEffectInfos.Single().effect);
        Host.Run(1);
        Assert.Equal(2, path.maxSpeed);
        Assert.Equal(10 - 1 - 2, HealthOf(agent.gameObject));
    }

    [Fact]
    public void EndEffectAppearsWhereTheBulletEnds()
    {
        Bullet bullet = Shot(1);
        bullet.lifetime = 0.1f;
        bullet.onEndEffect = Host.Prefab("Blast");
        // With lifetime 0.1, the bullet flying right from the origin ends near x 1, where
        // Blast(Clone) appears.
        Host.Run(0.2f);
        Assert.True(bullet == null);
        Assert.Equal(1, Host.Find("Blast(Clone)").transform.position.x, 0.05f);
    }

    [Fact]
    public void AgentGoesForASoldierInViewBeforeTheBase()
    {
        new GameObject("Base") { tag = "Target" }.transform.position = new Vector3(10, 0, 0);
        new GameObject("Soldier") { tag = "Soldier" }.transform.position = new Vector3(-3, 0, 0);
        AIAgent near = Agent(0, 0, 1), far = Agent(0, 20, 1);
        // The soldier at x -3 draws the agent at the origin to the left; the agent at y 20 sees no
        // soldier and heads right for the base at x 10.
        Host.Run(0.5f);
        Assert.True(near.transform.position.x < 0);
        Assert.True(far.transform.position.x > 0);
    }

    [Fact]
    public void AgentStrikesInReachOncePerCooldown()
    {
        GameObject target = Unit("Target", 1);
        Agent(0, 0, 1);
        // With the Target one unit away, two strikes of 1 in 1.5 s bring 10 down to 8.
        Host.Run(1.5f);
        Assert.Equal(8, HealthOf(target));
    }

    [Fact]
    public void SoldierTakesTheNearestEnemyNearItselfOrItsBarrack()
    {
        var barrack = new GameObject("Barrack").AddComponent<Barrack>();
        barrack.enabled = false;
        barrack.viewRadius = 3;
        barrack.transform.position = new Vector3(10, 0, 0);
        Unit("Enemy", 1.5f);
        Unit("Enemy", 9.5f);
        Unit("Enemy", 0, 23);
        var soldiers = new[] { new GameObject("Guard"), new GameObject("Alone") }.Select(s => s.AddComponent<AISoldier>()).ToArray();
        soldiers[0].barrack = barrack;
        soldiers[1].transform.position = new Vector3(0, 20, 0);
        foreach (var soldier in soldiers)
        {
            soldier.viewRadius = 2;
            soldier.gameObject.AddComponent<AIPath>();
        }
        Host.Frame();
        // The guard at the origin has the enemy at 1.5 within its own radius 2, yet it heads for
        // 9.5, inside the barrack's radius 3 around x 10; Alone at y 20 is 3 from the enemy at y
        // 23, beyond its radius 2, so it keeps AIPath's infinite default.
        Assert.Equal(9.5f, soldiers[0].GetComponent<AIPath>().destination.x);
        Assert.True(float.IsInfinity(soldiers[1].GetComponent<AIPath>().destination.x));
    }

    [Fact]
    public void TowerAimsAtTheNearestEnemyInsideViewRadius()
    {
        Tower tower = MakeTower(0), idle = MakeTower(50);
        tower.rotationSpeed = 10000;
        Unit("Enemy", 0, 3);
        Unit("Enemy", -2, 0);
        Unit("Enemy", 6.5f, 50);
        Host.Frame();
        // Of the enemies 3 and 2 away, the nearer one at (-2, 0) wins, giving 180 in the single
        // frame that speed 10000 allows; the idle tower's enemy is 6.5 away, so that tower neither
        // turns nor fires.
        Assert.Equal(180, tower.transform.eulerAngles.z, 0.01f);
        Assert.Equal(0, idle.transform.eulerAngles.z);
        Assert.Equal(1, Bullets());
    }

    [Fact]
    public void TowerFiresBurstsOfBulletNumberEveryCooldown()
    {
        Tower tower = MakeTower(0);
        tower.bulletNumber = 3;
        tower.timeBettweenBullets = 0.1f;
        Unit("Enemy", 2, 0);
        // Three bullets 0.1 s apart fill the first 0.3 s; a second burst within the next second
        // brings the count to 6.
        Host.Run(0.3f);
        Assert.Equal(3, Bullets());
        Host.Run(1);
        Assert.Equal(6, Bullets());
    }

    [Fact]
    public void NextWaveWaitsForSpawningToEndAndVictoryFollowsTheLast()
    {
        new GameObject("Base") { tag = "Target" };
        new GameObject("SpawnPoint") { tag = "SpawnPoint" };
        var winLose = new GameObject("WinLose").AddComponent<WinLose>();
        winLose.finishPanel = new GameObject("FinishPanel");
        winLose.resultText = new GameObject("ResultText").AddComponent<TextMeshProUGUI>();
        GameObject enemy = Host.Prefab("Enemy");
        enemy.tag = "Enemy";
        var group = new WaveEnemy { enemyPrefab = enemy, count = 2, timeBetweenSpawns = 0.5f };
        new GameObject("WaveSystem").AddComponent<WaveSystem>().waves = new List<Wave>
        {
            new Wave { enemies = new List<WaveEnemy> { group } },
            new Wave { enemies = new List<WaveEnemy> { group } }
        };
        // Two waves of two enemies 0.5 s apart, so the first wave is fully out by 0.7 s; after
        // those die, none is back 0.2 s later, one is 0.2 s after that, and VICTORY waits until it
        // is gone too.
        Host.Run(0.7f);
        KillAll("Enemy");
        Host.Run(0.2f);
        Assert.Empty(Tagged("Enemy"));
        Host.Run(0.2f);
        Assert.Single(Tagged("Enemy"));
        Host.Run(1);
        Assert.Equal("", winLose.resultText.text);
        KillAll("Enemy");
        Host.Run(0.1f);
        Assert.Equal("VICTORY", winLose.resultText.text);
    }

    [Fact]
    public void GroundRulesOfTowerUnitAndSpell()
    {
        Start("Stage1");
        MoneyManager.Instance.money = 1000;
        Color Preview(string name) => Host.Find(name + "Preview(Clone)").GetComponent<SpriteRenderer>().color;
        // A tower not over another, a unit off build ground and road, a spell anywhere.
        Play("button BuildTower", "mouse 400 700", "click", "button BuildTower", "mouse 430 700", "wait 0.1");
        Assert.Equal(Color.red, Preview("Tower"));
        Play("button BuildBarrack", "mouse 700 700", "wait 0.1");
        Assert.Equal(Color.red, Preview("Barrack"));
        Play("mouse 700 500", "wait 0.1");
        Assert.Equal(Color.red, Preview("Barrack"));
        Play("mouse 700 100", "wait 0.1");
        Assert.Equal(Color.green, Preview("Barrack"));
        Play("button BuildSpell", "mouse 700 500", "wait 0.1");
        Assert.Equal(Color.green, Preview("Spell"));
    }
}
