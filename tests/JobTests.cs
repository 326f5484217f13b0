/*
 * Plays whole scenes of the game from the player's side: each test calls Start to begin a scene
 * afresh, feeds Play text commands such as button, mouse, click, rclick, key, wait and pick, and
 * then checks the outcome through Host.Find, Tagged, Text and Money. Tests that need a quiet field
 * disable the WaveSystem and spawn enemies with the number keys. Where a command is too coarse, a
 * test steps Host.Frame itself, in loops capped at a fixed number of frames so it cannot run on
 * forever. The asserts in Stage1 imply a start of 100, a tower at 50 refunded 25, a barrack at 60,
 * a spell at 30 and 10 a kill.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// One test a job of the game, played through the start's scenes as a player would. In Stage1,
/// screen pixel 400 700 is world (-1, 2) on the build ground above the road.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Tower button, pointer on the build ground, click: one tower placed for 50 when the money
    /// allows.
    /// </summary>
    const string BuildTower = "button BuildTower\nmouse 400 700\nclick";

    [Fact]
    public void MainMenuPlaysAndQuits()
    {
        Start("MainMenu");
        Play("button Play");
        Assert.Equal("MapSelect", Host.Scene);

        Start("MainMenu");
        Play("button Quit", "button Play");
        Assert.True(Host.QuitRequested);
        Assert.Equal("MainMenu", Host.Scene);
    }

    [Fact]
    public void CampaignButtonShowsItsPanelAloneAndStageLoads()
    {
        Start("MapSelect");
        Play("button Campaign2");
        Assert.NotNull(Host.Find("Campaign2Panel"));
        Assert.Null(Host.Find("Campaign1Panel"));
        Play("button Campaign1");
        Assert.NotNull(Host.Find("Campaign1Panel"));
        Assert.Null(Host.Find("Campaign2Panel"));
        Play("button Stage1");
        Assert.Equal("Stage1", Host.Scene);
    }

    [Fact]
    public void WaveSpawnsItsEnemiesInTurnAndWaitsForThemToGo()
    {
        Start("Stage1");
        Play("wait 0.1");
        // One enemy within 0.1 s at the spawn point's x of about -4.5, a second by 1.1 s and a
        // third by 7.1 s.
        Assert.Equal(-4.5f, Assert.Single(Tagged("Enemy")).transform.position.x, 0.1f);
        Play("wait 1");
        Assert.Equal(2, Tagged("Enemy").Length);
        Play("wait 6");
        Assert.Equal(3, Tagged("Enemy").Length);
        Assert.Null(Host.Find("Squad(Clone)"));
    }

    [Fact]
    public void EnemiesWithNoDefenceDestroyTheBaseAndTimeStops()
    {
        Start("Stage1");
        Play("wait 30");
        Assert.Empty(Tagged("Target"));
        Assert.Equal("YOU LOST", Text("ResultText"));
        // The same enemy has not moved a second later, which shows that time stopped after the
        // loss.
        Vector3 position = Tagged("Enemy")[0].transform.position;
        Play("wait 1");
        Assert.Equal(position, Tagged("Enemy")[0].transform.position);
    }

    [Fact]
    public void FightingFollowsWhetherTheEnemyIsInReach()
    {
        Start("Stage1");
        Play("wait 1");
        // The first Animator under the first enemy carries the Fighting flag: off at 1 s, on by 8
        // s once the enemy is within reach.
        Animator body = Tagged("Enemy")[0].GetComponentsInChildren<Animator>()[0];
        Assert.False(body.GetBool("Fighting"));
        Play("wait 7");
        Assert.True(body.GetBool("Fighting"));
    }

    [Fact]
    public void RangedEnemyAimsAtTheNearestSoldierAndShoots()
    {
        Start("Stage1");
        Host.Find("WaveSystem").GetComponent<WaveSystem>().enabled = false;
        Play("button BuildBarrack", "mouse 150 100", "click", "key Alpha2");
        // At most 150 frames for the first EnemyBullet(Clone); the assert after the loop fails if
        // none appeared.
        for (int i = 0; i < 150 && Host.Find("EnemyBullet(Clone)") == null; i++)
            Host.Frame();
        Assert.NotNull(Host.Find("EnemyBullet(Clone)"));
        Transform firePoint = Tagged("Enemy")[0].GetComponentsInChildren<ShootPoint>()[0].transform;
        Vector3 toSoldier = Tagged("Soldier").OrderBy(s => (s.transform.position - firePoint.position).sqrMagnitude).First().transform.position - firePoint.position;
        // Mathf.Repeat maps Atan2's -180..180 degrees into the 0..360 range that eulerAngles
        // reports, so a soldier down to the right at -30 degrees gives 330; the fire point must
        // match within 2 degrees.
        Assert.Equal(Mathf.Repeat(Mathf.Atan2(toSoldier.y, toSoldier.x) * Mathf.Rad2Deg, 360), firePoint.eulerAngles.z, 2f);

        firePoint.GetComponent<ShootPoint>().behavior = ShootPoint.BehaviorType.Move;
        Host.Frame();
        Assert.True(Tagged("Soldier").Min(s => (s.transform.position - firePoint.position).magnitude) < 0.05f);
    }

    [Fact]
    public void TowerTurnsToTheEnemyAndFires()
    {
        Start("Stage1");
        Host.Find("WaveSystem").GetComponent<WaveSystem>().enabled = false;
        // The enemy is down to the left: the tower turns the shorter way, 4 degrees a frame.
        Play(BuildTower, "key Alpha1", "wait 0.2");
        // 360 - 11 * 4 = 316: eleven turning frames within the 0.2 s, read in eulerAngles' 0..360
        // range.
        Assert.Equal(360 - 11 * 4, Host.Find("Tower(Clone)").transform.eulerAngles.z, 0.1f);
        Assert.NotNull(Host.Find("Bullet(Clone)"));
    }

    [Fact]
    public void SpellHitsEveryEnemyInReachAndKills()
    {
        Start("Stage1");
        Play("wait 2.1", "button BuildSpell", "mouse 170 500", "click", "wait 0.2");
        Assert.All(Tagged("Enemy"), e => Assert.InRange(e.GetComponent<Health>().currentHealth, 1, 2));
        Play("button BuildSpell", "click", "wait 0.2");
        Assert.Empty(Tagged("Enemy"));
        // 100 - 2 * 30 + 3 * 10 = 70: two spells at 30 from the start of 100, then three rewards
        // of 10.
        Assert.Equal(100 - 2 * 30 + 3 * 10, Money);
    }

    [Fact]
    public void MoneyIsSpentEarnedAndRefunded()
    {
        Start("Stage1");
        Host.Find("WaveSystem").GetComponent<WaveSystem>().enabled = false;
        Play(BuildTower);
        // 100 - 50 for the tower; one key-spawned enemy shot down within 5 s adds 10, making 60;
        // clicking the tower and selling it refunds 25, making 85.
        Assert.Equal("Money: 50", Text("MoneyText"));
        Play("key Alpha1", "wait 5");
        Assert.Equal(60, Money);
        Play("click", "button Sell");
        Assert.Equal("Money: 85", Text("MoneyText"));
    }

    [Fact]
    public void PreviewFollowsThePointerAndPlacesWhereAllowed()
    {
        Start("Stage1");
        // Screen 400 500 is world (-1, 0), on the road: the preview turns red and the click builds
        // nothing.
        Play("button BuildTower", "mouse 400 500", "click");
        GameObject preview = Host.Find("TowerPreview(Clone)");
        Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), preview.transform.position) < 0.001f);
        Assert.Equal(Color.red, preview.GetComponent<SpriteRenderer>().color);
        Assert.Null(Host.Find("Tower(Clone)"));
        Play("key Q");
        // Pressing Q destroys the preview, so the stub's == makes it compare equal to null.
        Assert.True(preview == null);
        Play("button BuildBarrack", "rclick");
        Assert.Null(Host.Find("BarrackPreview(Clone)"));

        // At 40, short of the tower's 50, the preview is still green for allowed ground but the
        // click builds nothing; at 60 the next click builds at (-1, 2), leaves 10 and removes the
        // preview.
        MoneyManager.Instance.money = 40;
        Play(BuildTower);
        Assert.Equal(Color.green, Host.Find("TowerPreview(Clone)").GetComponent<SpriteRenderer>().color);
        Assert.Null(Host.Find("Tower(Clone)"));
        MoneyManager.Instance.money = 60;
        Play("click");
        Assert.True(Vector3.Distance(new Vector3(-1, 2, 0), Host.Find("Tower(Clone)").transform.position) < 0.001f);
        Assert.Equal(10, Money);
        Assert.Null(Host.Find("TowerPreview(Clone)"));
    }

    [Fact]
    public void PanelUpgradesSellsAndClosesForTheClickedTower()
    {
        Start("Stage1");
        MoneyManager.Instance.money = 200;
        // Two towers, at world x -1 and 1, spend 100 of 200; the last click lands on the second
        // tower and opens its panel.
        Play(BuildTower, "button BuildTower", "mouse 600 700", "click", "click");
        Assert.Equal(new[] { "Burning", "40", "Bullets set enemies on fire.", "Frost", "40", "Bullets slow enemies down." },
            new[] { "Path1Name", "Cost1", "Desc1", "Path2Name", "Cost2", "Desc2" }.Select(Text));
        Play("button Close");
        Assert.Null(Host.Find("UpgradeWindow"));

        // The press on the panel's button is over the UI, so the tower under the pointer stays unselected.
        Play("click", "mouse 400 700", "button Upgrade1");
        // Upgrade1 went to the tower at x 1, now BurningTower(Clone), for 40, leaving 60.
        Assert.Equal(1, Host.Find("BurningTower(Clone)").transform.position.x, 0.001f);
        Assert.Equal(-1, Host.Find("Tower(Clone)").transform.position.x, 0.001f);
        Assert.Equal(60, Money);
        // Clicking the remaining tower at x -1 and selling it refunds 25, making 85; the wait lets
        // its removal take effect.
        Play("click", "button Sell", "wait 0.1");
        Assert.Null(Host.Find("Tower(Clone)"));
        Assert.Equal(85, Money);
    }

    [Fact]
    public void BarrackKeepsItsSoldiersWhoFightNearby()
    {
        Start("Stage1");
        Host.Find("WaveSystem").GetComponent<WaveSystem>().enabled = false;
        // By the water: soldiers go only on walkable nodes.
        Play("button BuildBarrack", "mouse 960 840", "click", "wait 15");
        GameObject[] soldiers = Tagged("Soldier");
        Assert.Equal(5, soldiers.Length);
        Assert.All(soldiers, s => Assert.True(AstarPath.active.GetNearest(s.transform.position, NNConstraint.Default).node.Walkable));
        // With one soldier gone there are still four after 2.9 s and five again 0.2 s later, so
        // the replacement arrives between 2.9 and 3.1 s after the loss.
        Object.Destroy(soldiers[0]);
        Play("wait 2.9");
        Assert.Equal(4, Tagged("Soldier").Length);
        Play("wait 0.2");
        Assert.Equal(5, Tagged("Soldier").Length);

        // One key-spawned enemy falls to the soldiers within 10 s: 100 - 60 for the barrack, plus
        // 10 for the kill.
        Play("key Alpha1", "wait 10");
        Assert.Empty(Tagged("Enemy"));
        Assert.Equal(100 - 60 + 10, Money);
    }

    [Fact]
    public void EscapePausesAndResumesAndExitLeaves()
    {
        Start("Stage1");
        // Escape half a second in freezes the enemies and shows PausePanel; a second Escape
        // resumes them, and both Resume and Exit leave timeScale at 1, Exit returning to
        // MapSelect.
        Play("wait 0.5", "key Escape");
        Vector3 position = Tagged("Enemy")[0].transform.position;
        Play("wait 1");
        Assert.Equal(position, Tagged("Enemy")[0].transform.position);
        Assert.NotNull(Host.Find("PausePanel"));
        Play("key Escape", "wait 1");
        Assert.NotEqual(position, Tagged("Enemy")[0].transform.position);
        Assert.Null(Host.Find("PausePanel"));
        Play("key Escape", "button Resume");
        Assert.Equal(1, Time.timeScale);
        Play("key Escape", "button Exit");
        Assert.Equal("MapSelect", Host.Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void VictoryPanelReturnsToTheMapWithTimeRunning()
    {
        Start("Stage1");
        Play(BuildTower, "wait 30");
        Assert.Equal("VICTORY", Text("ResultText"));
        Assert.Equal(0, Time.timeScale);
        Play("button ReturnToMap");
        Assert.Equal("MapSelect", Host.Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NumberKeysSpawnTheirPrefabsAtSpawnPoints()
    {
        Start("Stage1");
        Host.Find("WaveSystem").GetComponent<WaveSystem>().enabled = false;
        Play("key Alpha1", "key Alpha2");
        Assert.Equal(new[] { "Enemy(Clone)", "RangedEnemy(Clone)" }, Tagged("Enemy").Select(e => e.name));
        Assert.All(Tagged("Enemy"), e => Assert.Equal(-4.5f, e.transform.position.x, 0.1f));
    }

    [Fact]
    public void SquadGoesOnceItsMembersAreGone()
    {
        Start("Stage1");
        Play(BuildTower);
        GameObject squad = null;
        // At most 1000 frames for the squad to appear with its two members, then at most 1000 more
        // while it loses them, staying alive throughout.
        for (int i = 0; i < 1000 && squad == null; i++)
        {
            Host.Frame();
            squad = Host.Find("Squad(Clone)");
        }
        Assert.Equal(2, squad.transform.childCount);
        for (int i = 0; i < 1000 && squad.transform.childCount > 0; i++)
        {
            Assert.True(squad != null);
            Host.Frame();
        }
        // One frame more lets the deferred destruction of the squad take effect.
        Host.Frame();
        Assert.True(squad == null);
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOnceOneIsPicked()
    {
        Start("DropdownSample");
        // Submit before any pick shows the error; once option 2 is picked in
        // DropdownWithPlaceholder, the text lists 0 and 2.
        Play("button Submit");
        Assert.Equal("Error: Please make a selection", Text("Text"));
        Play("pick DropdownWithPlaceholder 2", "button Submit");
        Assert.Equal("Selected values:\n0 - 2", Text("Text"));
    }
}
