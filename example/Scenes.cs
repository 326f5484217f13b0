/*
 * Builds each scene's objects in code; Register maps scene names to builder methods that the host
 * runs when that scene loads. Builders create scene objects with Make and its helpers, and create
 * prefabs with Host.Prefab; prefabs are assets that are only cloned, never updated or found.
 * Components are wired either through public fields or through Host.Set, which sets a field by
 * name and throws MissingFieldException on a wrong name. The layer constants serve twice: as a
 * GameObject.layer and, shifted as 1 << layer, as the masks that physics queries filter on.
 */
using System.Collections.Generic;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code with the values a designer would set in the editor. Stage1's
/// world spans -5 to 5 on both axes: the road runs left to right through the middle, with build
/// ground above and below it and water along the top.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// As masks these become 1 &lt;&lt; 4 = 16 for water, 256 for ground, 512 for road and 1024 for
    /// towers.
    /// </summary>
    public const int WaterLayer = 4, GroundLayer = 8, RoadLayer = 9, TowerLayer = 10;

    public static void Register()
    {
        // These names are the only scenes that can load; a LoadScene with any other name throws,
        // so names set below, such as MapScene and LoadStage("Stage1"), must match one of them.
        Host.Register("MainMenu", MainMenuScene);
        Host.Register("MapSelect", MapSelectScene);
        Host.Register("Stage1", Stage1Scene);
        Host.Register("DropdownSample", DropdownSampleScene);
    }

    static void MainMenuScene()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.MapScene = "MapSelect";
        MakeButton("Play", menu.transform, menu.PlayGame);
        MakeButton("Quit", menu.transform, menu.QuitGame);
    }

    static void MapSelectScene()
    {
        var selector = Make("CampaignSelector").AddComponent<CampaingSelector>();
        var stages = selector.gameObject.AddComponent<StageSelector>();
        selector.panels = new GameObject[2];
        for (int i = 0; i < selector.panels.Length; i++)
        {
            // The for variable is shared by every pass, so without this copy all the lambdas would
            // see its final value, 2. That would be ShowPanel(2) on a two-element array.
            int index = i;
            MakeButton("Campaign" + (i + 1), selector.transform, () => selector.ShowPanel(index));
            // Panels start inactive, and Host.Find skips inactive objects, so a panel's Stage1
            // button cannot be pressed until the panel is shown. Both panels hold a button named
            // Stage1; Find takes the first active one.
            selector.panels[i] = MakePanel("Campaign" + (i + 1) + "Panel", selector.transform);
            MakeButton("Stage1", selector.panels[i].transform, () => stages.LoadStage("Stage1"));
        }
    }

    static void DropdownSampleScene()
    {
        var sample = Make("DropdownSample").AddComponent<DropdownSample>();
        // These fields are set by name through Host.Set rather than assigned directly.
        Host.Set(sample, "text", MakeText("Text", sample.transform));
        Host.Set(sample, "dropdownWithoutPlaceholder", Make("DropdownWithoutPlaceholder", parent: sample.transform).AddComponent<TMP_Dropdown>());
        var withPlaceholder = Make("DropdownWithPlaceholder", parent: sample.transform).AddComponent<TMP_Dropdown>();
        withPlaceholder.value = -1;
        Host.Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        MakeButton("Submit", sample.transform, sample.OnButtonClick);
    }

    static void Stage1Scene()
    {
        // The MainCamera tag is what Camera.main searches for. With the default orthographicSize 5
        // and a 1000-pixel screen, one pixel is 2 * 5 / 1000 = 0.01 units, so the screen spans the
        // world's -5 to 5. Mouse (750, 900) maps to world (2.5, 4), which lies in the water.
        var cam = Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        Make("EventSystem").AddComponent<EventSystem>();
        // Each area is a box centred on its point. Water covers y 3.5 to 5, the road y -1 to 1,
        // and the two build grounds y 1.2 to 2.8 and -2.8 to -1.2 over x -4 to 4. The strips at y
        // 1 to 1.2 belong to neither ground nor road.
        MakeArea("Water", 0, 4.25f, 10, 1.5f, WaterLayer);
        MakeArea("Road", 0, 0, 10, 2, RoadLayer);
        MakeArea("BuildGround", 0, 2, 8, 1.6f, GroundLayer);
        MakeArea("BuildGround", 0, -2, 8, 1.6f, GroundLayer);
        // 20 nodes of 0.5 units give a 10-unit grid, the same size as the world; only the water
        // layer is an obstacle.
        var grid = Make("Pathfinding").AddComponent<AstarPath>();
        grid.nodeSize = 0.5f;
        grid.width = grid.depth = 20;
        grid.obstacleMask = 1 << WaterLayer;
        // The base sits on the road at its right end, at (4, 0), with a maxHealth of 10.
        Host.Set(Make("Base", 4, 0, tag: "Target").AddComponent<Health>(), "maxHealth", 10);
        // Both spawn points are at the road's left end, 0.5 above and below its centre line.
        var spawnPoints = new[] { Make("SpawnPoint", -4.5f, 0.5f, tag: "SpawnPoint").transform, Make("SpawnPoint", -4.5f, -0.5f, tag: "SpawnPoint").transform };

        var money = Make("MoneyManager").AddComponent<MoneyManager>();
        money.money = 100;
        money.moneyText = MakeText("MoneyText", money.transform);

        var winLose = Make("WinLose").AddComponent<WinLose>();
        winLose.finishPanel = MakePanel("FinishPanel", winLose.transform);
        winLose.resultText = MakeText("ResultText", winLose.finishPanel.transform);
        MakeButton("ReturnToMap", winLose.finishPanel.transform, winLose.ReturnToMap);

        var pause = Make("PauseManager").AddComponent<PauseManager>();
        pause.pausePanel = MakePanel("PausePanel", pause.transform);
        pause.resumeButton = MakeButton("Resume", pause.pausePanel.transform);
        pause.exitButton = MakeButton("Exit", pause.pausePanel.transform);

        // With no parent, this enemy is a prefab of its own. The squad's two enemies are children
        // of the squad prefab, offset 0.3 up and down.
        GameObject enemy = MakeEnemy("Enemy", null, 0, 5, 10);
        GameObject squad = Host.Prefab("Squad");
        squad.AddComponent<Group>();
        MakeEnemy("Enemy", squad.transform, 0.3f, 5, 10);
        MakeEnemy("Enemy", squad.transform, -0.3f, 5, 10);
        // The ranged enemy's bullets and its fire point both target the Soldier tag, the same tag
        // the barrack's soldier prefab gets below.
        GameObject ranged = MakeEnemy("RangedEnemy", null, 0, 6, 15);
        var shooting = ranged.AddComponent<EnemyShooting>();
        shooting.viewRadius = 4;
        shooting.fireCooldown = 1.5f;
        shooting.bulletNumber = 2;
        shooting.timeBettweenBullets = 0.2f;
        shooting.bulletPrefab = MakeBullet("EnemyBullet", "Soldier", 1, 2).gameObject;
        shooting.firePoint = Make("FirePoint", 0.3f, 0, ranged.transform).transform;
        shooting.firePoint.gameObject.AddComponent<ShootPoint>().targetTags = new List<string> { "Soldier" };

        var waves = Make("WaveSystem").AddComponent<WaveSystem>();
        // Wave 1 has three single enemies, 1 second apart. Wave 2 has one squad followed by one
        // ranged enemy.
        waves.waves = new List<Wave>
        {
            new Wave { name = "Wave 1", enemies = new List<WaveEnemy> { new WaveEnemy { enemyPrefab = enemy, count = 3, timeBetweenSpawns = 1 } } },
            new Wave
            {
                name = "Wave 2",
                enemies = new List<WaveEnemy>
                {
                    new WaveEnemy { enemyPrefab = squad, count = 1, timeBetweenSpawns = 1, delayAfterGroup = 2 },
                    new WaveEnemy { enemyPrefab = ranged, count = 1 }
                }
            }
        };

        // Both special bullets hit enemies for 2 to 3 damage, like the plain bullet. They differ
        // in damage type and effect: the burning bullet deals fire plus Burn at 1 per second for 3
        // seconds, and the frost bullet deals water with frost 0.5 for 2 seconds.
        Bullet burning = MakeBullet("BurningBullet", "Enemy", 2, 3), frost = MakeBullet("FrostBullet", "Enemy", 2, 3);
        burning.damageType = DamageType.Fire;
        burning.effect = Effect.Burn;
        burning.effectDamagePerSecond = 1;
        burning.effectDuration = 3;
        frost.damageType = DamageType.Water;
        frost.FrostStrength = 0.5f;
        frost.FrostDuration = 2;
        GameObject tower = MakeTower("Tower", MakeBullet("Bullet", "Enemy", 2, 3));
        // Only the basic tower gets a TowerUpgrade. MakeTower adds none, so the Burning and Frost
        // towers it builds offer no further upgrade.
        var upgrade = tower.AddComponent<TowerUpgrade>();
        upgrade.sellPrice = 25;
        upgrade.upgrade1 = new TowerData { towerPrefab = MakeTower("BurningTower", burning), cost = 40, upgradeName = "Burning", description = "Bullets set enemies on fire." };
        upgrade.upgrade2 = new TowerData { towerPrefab = MakeTower("FrostTower", frost), cost = 40, upgradeName = "Frost", description = "Bullets slow enemies down." };

        GameObject soldier = Host.Prefab("Soldier");
        soldier.tag = "Soldier";
        Host.Set(soldier.AddComponent<Health>(), "maxHealth", 8);
        var soldierAI = soldier.AddComponent<AISoldier>();
        soldierAI.Speed = 1.5f;
        soldierAI.viewRadius = 3;
        soldierAI.attackDistance = 1;
        soldier.AddComponent<AIPath>();
        // The barrack is put on the tower layer and given a 1 x 1 collider, so the
        // UpgradeSelector's towerLayer mask and the placement's buildStopperMask both find it.
        var barrack = Host.Prefab("Barrack").AddComponent<Barrack>();
        barrack.unitPrefab = soldier;
        barrack.gameObject.layer = TowerLayer;
        barrack.gameObject.AddComponent<BoxCollider2D>();

        Bullet spell = MakeBullet("Spell", "Enemy", 3, 4);
        spell.speed = 0;
        spell.Follow = false;
        spell.OnlyTarget = false;
        spell.hitDistance = 1.5f;
        spell.pierce = 9;
        spell.lifetime = 0.1f;
        spell.damageType = DamageType.Magic;

        // The selector goes first, so the click that places a tower does not also select it.
        Make("UpgradeSelector").AddComponent<UpgradeSelector>().towerLayer = 1 << TowerLayer;
        // A spot on the road refuses building, the ground layer allows it, and an existing tower
        // or barrack stops it.
        var placement = Make("PlacementSystem").AddComponent<PlacementSystem>();
        placement.noBuildMask = 1 << RoadLayer;
        placement.buildMask = 1 << GroundLayer;
        placement.buildStopperMask = 1 << TowerLayer;
        placement.cam = cam;
        var ui = Make("UIHandler").AddComponent<UIHandler>();
        ui.placementSystem = placement;
        // The array order must match buildButtons below: index 0 is the tower at 50, 1 the barrack
        // at 60 and 2 the spell at 30. With the starting money of 100, the tower plus the spell
        // (80) fits, but the tower plus the barrack (110) does not.
        ui.towers = new[]
        {
            new TowerData { towerPrefab = tower, placementPreview = MakePreview("TowerPreview", 1), cost = 50, placementType = PlacementType.Tower },
            new TowerData { towerPrefab = barrack.gameObject, placementPreview = MakePreview("BarrackPreview", 1), cost = 60, placementType = PlacementType.Unit },
            new TowerData { towerPrefab = spell.gameObject, placementPreview = MakePreview("SpellPreview", 3), cost = 30, placementType = PlacementType.Spell }
        };
        string[] buildButtons = { "BuildTower", "BuildBarrack", "BuildSpell" };
        for (int i = 0; i < buildButtons.Length; i++)
        {
            // Copied for the same reason as in MapSelectScene; without it every build button would
            // call SelectTower(3), past the end of the three towers.
            int index = i;
            MakeButton(buildButtons[i], ui.transform, () => ui.SelectTower(index));
        }

        // The upgrade window is made with Make rather than MakePanel, so it starts active.
        var upgradePanel = Make("UpgradePanel").AddComponent<UpgradePanel>();
        upgradePanel.panel = Make("UpgradeWindow", parent: upgradePanel.transform);
        Transform window = upgradePanel.panel.transform;
        upgradePanel.path1Name = MakeText("Path1Name", window);
        upgradePanel.cost1 = MakeText("Cost1", window);
        upgradePanel.desc1 = MakeText("Desc1", window);
        upgradePanel.path2Name = MakeText("Path2Name", window);
        upgradePanel.cost2 = MakeText("Cost2", window);
        upgradePanel.desc2 = MakeText("Desc2", window);
        upgradePanel.button1 = MakeButton("Upgrade1", window);
        upgradePanel.button2 = MakeButton("Upgrade2", window);
        upgradePanel.sellButton = MakeButton("Sell", window);
        MakeButton("Close", window, upgradePanel.Close);

        // The spawner gets the single enemy and ranged prefabs, not the squad, plus the two road
        // spawn points.
        var spawner = Make("Spawner").AddComponent<Spawner>();
        Host.Set(spawner, "prefabs", new[] { enemy, ranged });
        Host.Set(spawner, "spawnPoints", spawnPoints);
    }

    /// <summary>
    /// An object with no parent is a scene root. The position is set after SetParent, so x and y
    /// are local to the parent: a FirePoint at (0.5, 0) sits half a unit right of its tower.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject MakePanel(string name, Transform parent)
    {
        GameObject panel = Make(name, parent: parent);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The button is returned so callers can keep it in a field; callers that pass no onClick add
    /// no listener here.
    /// </summary>
    static Button MakeButton(string name, Transform parent, UnityAction onClick = null)
    {
        var button = Make(name, parent: parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static TextMeshProUGUI MakeText(string name, Transform parent) => Make(name, parent: parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// The box is centred on (x, y) with the given full width and height, matching how the physics
    /// overlap test measures it.
    /// </summary>
    static void MakeArea(string name, float x, float y, float width, float height, int layer)
    {
        GameObject area = Make(name, x, y);
        area.layer = layer;
        area.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    /// <summary>
    /// A melee enemy: a prefab of its own without a parent, else a member of the parent's squad.
    /// </summary>
    static GameObject MakeEnemy(string name, Transform parent, float y, int health, int reward)
    {
        // Without a parent the enemy is a standalone prefab; with one it is a plain object placed
        // at local height y under that parent.
        GameObject enemy = parent == null ? Host.Prefab(name) : Make(name, 0, y, parent);
        enemy.tag = "Enemy";
        var hp = enemy.AddComponent<Health>();
        Host.Set(hp, "maxHealth", health);
        hp.moneyReward = reward;
        hp.fireMultiplier = 1.5f;
        hp.waterMultiplier = 0.5f;
        var agent = enemy.AddComponent<AIAgent>();
        Host.Set(agent, "Speed", 1f);
        Host.Set(agent, "viewRadius", 2f);
        Host.Set(agent, "attackDistance", 1f);
        agent.damageType = DamageType.Blunt;
        enemy.AddComponent<AIPath>();
        // The Animator and FightDetector sit on a Body child, not on the enemy object itself.
        GameObject body = Make("Body", parent: enemy.transform);
        body.AddComponent<Animator>();
        body.AddComponent<FightDetector>();
        return enemy;
    }

    static Bullet MakeBullet(string name, string targetTag, int minDamage, int maxDamage)
    {
        // Every bullet turns at 720 and lives 2 seconds unless the caller overrides it, as the
        // spell does.
        var bullet = Host.Prefab(name).AddComponent<Bullet>();
        bullet.targetTag = targetTag;
        bullet.minDamage = minDamage;
        bullet.maxDamage = maxDamage;
        bullet.rotationSpeed = 720;
        bullet.lifetime = 2;
        return bullet;
    }

    static GameObject MakeTower(string name, Bullet bullet)
    {
        // A tower is on the tower layer with a default 1 x 1 box, so upgrade selection and the
        // build stopper both detect it.
        GameObject tower = Host.Prefab(name);
        tower.layer = TowerLayer;
        tower.AddComponent<BoxCollider2D>();
        var turret = tower.AddComponent<Tower>();
        turret.viewRadius = 4.5f;
        turret.fireCooldown = 0.8f;
        turret.bulletNumber = 2;
        turret.timeBettweenBullets = 0.1f;
        turret.bulletPrefab = bullet.gameObject;
        turret.firePoint = Make("FirePoint", 0.5f, 0, tower.transform).transform;
        return tower;
    }

    static GameObject MakePreview(string name, float size)
    {
        // The size scales the preview in x and y: 3 for the spell, 1 for the tower and barrack.
        GameObject preview = Host.Prefab(name);
        preview.AddComponent<SpriteRenderer>();
        preview.transform.localScale = new Vector3(size, size, 1);
        return preview;
    }
}
