/*
 * Plays the game through the stub engine and asserts on what is spawned, drawn, printed and saved.
 * Main opens MainScene, answers the tutorial question, marks the info cards in PlayerPrefs, sets
 * mode and level and reloads the scene. Its helpers raise spawn events, force contacts between
 * named objects and step frames. Until and Shoot stop at a frame cap and then assert, so they fail
 * instead of hanging. Frames are 1/60 s, as the frame-rate test asserts, which is how frame counts
 * below turn into seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Events;
using Spawning;
using Units;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>MainScene on a level, past the tutorial question, with every info card already seen.</summary>
internal static class Main
{
    private static readonly string[] Cards = { "Amyloid", "AmyloidCluster", "AmyloidBoss", "CellHealthy", "CellUnhealthy", "CellUnhealthyBoss", "LewyBody", "LewyBodyBoss", "SuperDrugPickup", "ProtectiveDrugPickup" };

    public static void Start(int level = 1, GameMode mode = GameMode.Career, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, bool cardsSeen = true)
    {
        Play.Open("MainScene", platform);
        Play.Click("Yes");
        // Writes a Killed<card> key with the value "False" for each of the ten cards; with
        // cardsSeen false none is written.
        if (cardsSeen) foreach (string card in Cards) PlayerPrefs.SetString("Killed" + card, "False");
        GameStateManager.Instance.Mode = mode;
        LevelManager.level = level;
        // The scene is loaded again only after mode and level are set, and two frames then run
        // before a test inspects it.
        Application.LoadLevel("MainScene");
        Play.Frames(2);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    /// <summary>
    /// Counts by exact name, so spawned copies must be asked for with their "(Clone)" suffix.
    /// </summary>
    public static int Count(string name) { return Engine.ActiveObjects().Count(g => g.name == name); }
    public static int Drawn(string image) { return Engine.Drawn.Count(i => i.Image == image); }
    public static LevelLoader Loader { get { return Object.FindObjectOfType<LevelLoader>(); } }
    /// <summary>Every unit of that name started at a point on screen.</summary>
    public static bool StartOnScreen(string name)
    {
        // Maps each unit's start position to viewport space, where 0 to 1 on both axes is on
        // screen; (1.02, 0.5) fails. With no unit of that name, All gives true.
        return Engine.ActiveObjects().Where(g => g.name == name).Select(g => Camera.main.WorldToViewportPoint(g.GetComponent<BaseUnit>().startPosition))
            .All(v => v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1);
    }
    public static void Spawn(GameObject prefab)
    {
        EventBus.Raise(new SpawnUnitEvent(prefab));
        Engine.Frame();
    }

    public static void Contact(string a, string b)
    {
        // GameObject.Find takes the first active match, so with several clones of a name only one
        // is touched.
        Engine.Contact(Find(a), Find(b));
        Play.Frames(2);
    }

    public static void Until(Func<bool> done)
    {
        // Caps the wait at 6000 frames (100 s), then asserts, so a condition that never arrives
        // fails the test.
        for (int i = 0; i < 6000 && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    /// <summary>Waits for the unit, then shoots it until it is gone.</summary>
    public static void Kill(string unit)
    {
        Until(() => Find(unit) != null);
        Shoot(() => Find(unit), () => Find(unit) == null);
    }

    /// <summary>Shoots the level's enemies until a popup stops the game.</summary>
    public static void Clear()
    {
        // Contacts go to the parent of the first enemy-tagged object, and the loop ends when
        // timeScale reaches 0.
        Shoot(() => { GameObject e = GameObject.FindGameObjectWithTag(Tags.ENEMY); return e == null ? null : e.transform.parent.gameObject; }, () => Time.timeScale == 0);
    }

    /// <summary>Fires a bullet whenever none is left and puts it in contact with the target, until done.</summary>
    private static void Shoot(Func<GameObject> target, Func<bool> done)
    {
        // Presses Shoot only when no Bullet(Clone) exists and otherwise puts that bullet on the
        // target. The 20000-frame cap and the final assert turn a miss into a failure.
        for (int i = 0; i < 20000 && !done(); i++)
        {
            GameObject bullet = Find("Bullet(Clone)"), unit = target();
            if (bullet == null) Engine.Press("Shoot");
            else if (unit != null) Engine.Contact(bullet, unit);
            Engine.Frame();
        }
        Play.Frames(2);
        Assert.True(done());
    }

    /// <summary>Three hits, two seconds apart: game over.</summary>
    public static void LoseAllLives()
    {
        for (int i = 0; i < 3; i++)
        {
            Spawn(Loader.Amyloid);
            Contact("Ship", "Amyloid(Clone)");
            // 125 frames is about 2.08 s, just past two seconds; with the three frames that Spawn
            // and Contact run, each round is 128 frames.
            Play.Frames(125);
        }
    }
}

public class GameplayTests
{
    [Fact]
    public void LevelOneSpawnsOnItsDelayAndCompletesOnceCleared()
    {
        Main.Start();
        // Start already ran 2 frames, so 177 frames (2.95 s) falls short of the 3-second level
        // delay and 187 frames (3.12 s) passes it.
        Play.Frames(175);
        Assert.Equal(0, Main.Count("Amyloid(Clone)"));
        Assert.True(Play.Drawn("00:02:9"));
        Play.Frames(10);
        Assert.Equal(1, Main.Count("Amyloid(Clone)"));
        Assert.True(Main.StartOnScreen("Amyloid(Clone)"));
        Assert.True(Play.Drawn("    5"));
        Assert.Equal(3, Main.Drawn("lifeIcon"));
        Assert.Equal(1, Main.Drawn("pauseIcon"));

        GameObject ship = Main.Find("Ship");
        Assert.False(ship.GetComponent<PlayerControllerTouch>().enabled || ship.GetComponent<PlayerControllerICade>().enabled);
        // The axis is reset before the check, so the upward velocity comes from the one frame it
        // was held.
        Engine.SetAxis("Vertical", 1);
        Play.Frames(1);
        Engine.SetAxis("Vertical", 0);
        Assert.True(ship.GetComponent<Rigidbody2D>().velocity.y > 0);
        // Level 1 holds five amyloids, as the level-data test asserts, so five kills clear it and
        // the kill count ends at 5.
        for (int i = 0; i < 5; i++) Main.Kill("Amyloid(Clone)");
        Assert.True(Play.Drawn("Level 1 Complete"));
        Assert.True(Play.Printed("analytics: levelCompleted"));
        Assert.Equal(5, PlayerPrefs.GetInt("AmyloidKillCount"));
    }

    [Fact]
    public void ShipFliesAndShootsByPadAndTouchOnAPhone()
    {
        Main.Start(1, GameMode.Career, RuntimePlatform.Android);
        Transform ship = Main.Find("Ship").transform;
        Assert.False(ship.GetComponent<PlayerControllerDesktop>().enabled);
        Play.Frames(30);
        Engine.Hold("Up");
        Engine.Hold("Shoot");
        Play.Frames(2);
        Assert.True(ship.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(1, Main.Count("Bullet(Clone)"));
        Engine.Release("Up");
        Engine.Release("Shoot");
        Play.Frames(30);

        // One finger is at x 100 and one at x 900 on the 1280-wide screen. Moving the left finger
        // 200 px right must turn the ship to 270 degrees while a second bullet appears.
        Engine.Touch(100, 300, TouchPhase.Began);
        Engine.Touch(900, 300, TouchPhase.Began);
        Play.Frames(1);
        Engine.Touch(300, 300, TouchPhase.Moved);
        Play.Frames(1);
        Assert.Equal(2, Main.Count("Bullet(Clone)"));
        Assert.Equal(270, ship.eulerAngles.z, 1);
        // With the velocity zeroed, thirty frames of a held drag must keep the x speed under 40.
        ship.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        for (int i = 0; i < 30; i++)
        {
            Engine.Touch(300, 300, TouchPhase.Moved);
            Play.Frames(1);
        }
        Assert.True(Math.Abs(ship.GetComponent<Rigidbody2D>().velocity.x) < 40);

        // The stick finger lifts while a firing finger stays down; the next left touch is the new stick.
        Play.Frames(1);
        // Each frame the right finger is reported as Stationary. The new left finger moves from y
        // 100 to y 400 with no change in x, which must give 0 degrees.
        foreach (var (x, y, phase) in new[] { (100, 300, TouchPhase.Began), (100, 300, TouchPhase.Ended), (200, 100, TouchPhase.Began), (200, 400, TouchPhase.Moved) })
        {
            Engine.Touch(900, 300, TouchPhase.Stationary);
            Engine.Touch(x, y, phase);
            Play.Frames(1);
        }
        Assert.Equal(0, ship.eulerAngles.z, 1);
    }

    [Fact]
    public void EachUnitAnswersABulletByItsRule()
    {
        Main.Start();
        LevelLoader loader = Main.Loader;
        Play.Frames(30);
        Play.Press("Shoot");
        // A cluster of four splits into two clusters of two, and one of those splits into two
        // amyloids; hitting one amyloid leaves the other.
        Main.Spawn(loader.AmyloidCluster4);
        Main.Contact("Bullet(Clone)", "AmyloidCluster4(Clone)");
        Assert.Equal(2, Main.Count("AmyloidCluster2(Clone)"));
        Main.Contact("Bullet(Clone)", "AmyloidCluster2(Clone)");
        Assert.Equal(2, Main.Count("Amyloid(Clone)"));
        Main.Contact("Bullet(Clone)", "Amyloid(Clone)");
        Assert.Equal(1, Main.Count("Amyloid(Clone)"));

        // A hit unhealthy cell is replaced by a healthy one, while a hit lewy body simply goes.
        Main.Spawn(loader.UnhealthyCell);
        Main.Contact("Bullet(Clone)", "UnhealthyCell(Clone)");
        Assert.Null(Main.Find("UnhealthyCell(Clone)"));
        Assert.NotNull(Main.Find("HealthyCell(Clone)"));
        Main.Spawn(loader.LewyBody);
        Main.Contact("Bullet(Clone)", "LewyBody(Clone)");
        Assert.Null(Main.Find("LewyBody(Clone)"));

        Main.Spawn(loader.LewyBodyBoss);
        // After 310 frames (about 5.2 s), any lewy body present must have started on screen; with
        // none, StartOnScreen is still true.
        Play.Frames(310);
        Assert.True(Main.StartOnScreen("LewyBody(Clone)"));

        Main.Spawn(loader.AmyloidBoss);
        Main.Contact("Bullet(Clone)", "AmyloidBoss(Clone)");
        Assert.Null(Main.Find("Bullet(Clone)"));
        // The path form of Find starts at a root named AmyloidBoss(Clone) and takes its HealthBar
        // child.
        Assert.Equal("HP: 39", Main.Find("/AmyloidBoss(Clone)/HealthBar").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void CellBossIsHealedWhileTouchedAndDiesOfAmyloidsToGameOver()
    {
        Main.Start();
        Main.Spawn(Main.Loader.UnhealthyCellBoss);
        // The ship touching the boss starts the healing effect; after 600 frames (10 s), every
        // amyloid must have started on screen.
        Main.Contact("Ship", "UnhealthyCellBoss(Clone)");
        Assert.True(Main.Find("HealingEffect").GetComponent<ParticleSystem>().isPlaying);
        Play.Frames(600);
        Assert.True(Main.StartOnScreen("Amyloid(Clone)"));
        // After this contact and 60 frames, the bar must read Healed: 20% and the effect must have
        // stopped.
        Engine.Contact(Main.Find("Ship"), Main.Find("UnhealthyCellBoss(Clone)"), true);
        Play.Frames(60);
        TextMesh bar = Main.Find("/UnhealthyCellBoss(Clone)/HealthBar").GetComponent<TextMesh>();
        Assert.Contains("Healed: 20%", bar.text);
        Assert.False(Main.Find("HealingEffect").GetComponent<ParticleSystem>().isPlaying);
        // The first amyloid hit must leave HP: 19, and after twenty hits the game-over text must
        // be drawn.
        for (int i = 0; i < 20; i++)
        {
            Main.Spawn(Main.Loader.Amyloid);
            Main.Contact("Amyloid(Clone)", "UnhealthyCellBoss(Clone)");
            if (i == 0) Assert.Contains("HP: 19", bar.text);
        }
        Assert.True(Play.Drawn("GAME OVER"));
    }

    [Fact]
    public void LevelSixteenCompletesOnlyWhenTheCellBossIsHealedAndTheSuperdrugSparesIt()
    {
        Main.Start(16);
        // Waits until IsFinished is true, then gives one superdrug; the kill count must equal the
        // amyloids counted just before the bomb.
        Main.Until(() => Object.FindObjectOfType<UnitSpawner>().IsFinished());
        EventBus.Raise(new SuperdrugCollectedEvent());
        int amyloids = Main.Count("Amyloid(Clone)");
        Play.Press("Use Bomb");
        Assert.Equal(amyloids, PlayerPrefs.GetInt("AmyloidKillCount"));
        Play.Frames(60);
        Assert.NotNull(Main.Find("UnhealthyCellBoss(Clone)"));
        // With the cell boss still unhealed, neither a completion text nor a game-over text may be
        // drawn; healing it by contact must then complete level 16.
        Assert.False(Play.Drawn("Complete") || Play.Drawn("GAME OVER"));
        Main.Contact("Ship", "UnhealthyCellBoss(Clone)");
        Main.Until(() => Play.Drawn("Level 16 Complete"));
    }

    [Fact]
    public void AHitCostsALifeAndARescuedCellGivesOneBack()
    {
        Main.Start();
        Main.Spawn(Main.Loader.LewyBody);
        Main.Spawn(Main.Loader.UnhealthyCell);
        Main.Spawn(Main.Loader.Amyloid);
        Main.Spawn(Main.Loader.Amyloid);
        Main.Contact("Ship", "Amyloid(Clone)");
        Transform ship = Main.Find("Ship").transform;
        Assert.Equal(2, GameStateManager.Instance.Lives);
        Assert.Equal(2, Main.Drawn("lifeIcon"));
        // A hit resets the ship to (0.5, 0.5, 0) and makes the lewy body and the unhealthy cell
        // kinematic.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), ship.position);
        Assert.True(Main.Find("LewyBody(Clone)").GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(Main.Find("UnhealthyCell(Clone)").GetComponent<Rigidbody2D>().isKinematic);
        // A second hit two frames later costs no life.
        Main.Contact("Ship", "Amyloid(Clone)");
        Assert.Equal(2, GameStateManager.Instance.Lives);
        Play.Frames(20);
        // At 24 frames after the first hit the ship's alpha is 0.5; at 124 frames (about 2.07 s)
        // it is back to 1 and the lewy body is no longer kinematic.
        Assert.Equal(0.5f, ship.GetComponent<Renderer>().material.color.a);
        Play.Frames(100);
        Assert.False(Main.Find("LewyBody(Clone)").GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(1, ship.GetComponent<Renderer>().material.color.a);

        Main.Spawn(Main.Loader.HealthyCell);
        Main.Spawn(Main.Loader.HealthyCell);
        Main.Contact("Ship", "HealthyCell(Clone)");
        // Two healthy cells are rescued 60 frames apart; afterwards lives are back at 3 and
        // CellsRescued is 2.
        Play.Frames(60);
        Main.Contact("Ship", "HealthyCell(Clone)");
        Assert.Equal(3, GameStateManager.Instance.Lives);
        Assert.Equal(2, PlayerPrefs.GetInt("CellsRescued"));
    }

    [Fact]
    public void GunHeatsFifteenAShotLocksAtAHundredAndCools()
    {
        Main.Start();
        var heat = new List<float>();
        // Records every temperature the gun publishes; heat.Last() is the latest.
        EventBus.Register(Object.FindObjectOfType<Gun>(), typeof(GunTemperatureChangedEvent), e => heat.Add(((GunTemperatureChangedEvent)e).Temperature));
        Play.Frames(30);
        Play.Press("Shoot");
        Assert.Equal(15, heat.Last());
        Play.Frames(6);
        // Going from 15 to 13 in 6 frames (0.1 s) is a cooling rate of about 20 a second.
        Assert.Equal(13, heat.Last());
        // Each shot adds 15, while 29 frames at that rate cool only about 10, so the heat climbs
        // until a shot publishes 100.
        while (true)
        {
            Play.Press("Shoot");
            if (heat.Last() == 100) break;
            Play.Frames(29);
        }
        int shots = Main.Count("Bullet(Clone)");
        // While locked at 100 through 170 frames, a shot adds no bullet; 20 frames later cooling
        // has begun and shooting works again.
        Play.Frames(170);
        Play.Press("Shoot");
        Assert.Equal(shots, Main.Count("Bullet(Clone)"));
        Assert.Equal(100, heat.Last());
        Play.Frames(20);
        Assert.True(heat.Last() < 100);
        Play.Press("Shoot");
        Assert.Equal(shots + 1, Main.Count("Bullet(Clone)"));
    }

    [Fact]
    public void PowerUpsAreCollectedUpToThreeAndTheSuperdrugClearsTheScreen()
    {
        Main.Start(2);
        Main.Spawn(Main.Loader.LewyBody);
        while (Main.Find("ProtectivedrugPickup(Clone)") == null) Main.Kill("Amyloid(Clone)");
        // The loop above kills amyloids until a protective-drug pickup appears; collecting it must
        // show one icon.
        Main.Contact("Ship", "ProtectivedrugPickup(Clone)");
        Assert.Equal(1, Main.Drawn("protectivedrugIcon"));

        for (int i = 0; i < 4; i++) Main.Spawn(Main.Loader.SuperdrugPickup);
        // Four superdrugs are collected but only three icons are drawn; one bomb removes every
        // enemy-tagged object and leaves two icons.
        for (int i = 0; i < 4; i++) Main.Contact("Ship", "SuperdrugPickup(Clone)");
        Assert.Equal(3, Main.Drawn("superdrugIcon"));
        Main.Spawn(Main.Loader.Amyloid);
        Play.Press("Use Bomb");
        Assert.Empty(GameObject.FindGameObjectsWithTag(Tags.ENEMY));
        Assert.Equal(2, Main.Drawn("superdrugIcon"));
    }

    [Fact]
    public void AHeldShieldAbsorbsAHitAndShowsItsEffectForEightSeconds()
    {
        Main.Start();
        EventBus.Raise(new ProtectivedrugCollectedEvent());
        Main.Spawn(Main.Loader.Amyloid);
        // The held shield absorbs the hit, so lives stay at 3 and the shield count drops to 0.
        Main.Contact("Ship", "Amyloid(Clone)");
        Assert.Equal(3, GameStateManager.Instance.Lives);
        Assert.Equal(0, GameStateManager.Instance.PowerupProtectivedrugs);
        ParticleSystem effect = Main.Find("ProtectivedrugEffect").GetComponent<ParticleSystem>();
        // Counting from the first hit, the second comes about 475 frames (7.9 s) later, while the
        // effect still plays; 20 frames later (8.25 s) it has stopped.
        Play.Frames(470);
        Main.Spawn(Main.Loader.Amyloid);
        Main.Contact("Ship", "Amyloid(Clone)");
        Assert.Equal(3, GameStateManager.Instance.Lives);
        Assert.True(effect.isPlaying);
        Play.Frames(20);
        Assert.False(effect.isPlaying);
    }

    [Fact]
    public void ShakingAPhoneFiresTheSuperdrug()
    {
        Main.Start(1, GameMode.Career, RuntimePlatform.Android);
        EventBus.Raise(new SuperdrugCollectedEvent());
        Main.Spawn(Main.Loader.Amyloid);
        // A y acceleration of 3 uses the superdrug, which removes the amyloid and brings the
        // superdrug count to 0.
        Engine.Tilt(new Vector3(0, 3, 0));
        Play.Frames(2);
        Assert.Null(Main.Find("Amyloid(Clone)"));
        Assert.Equal(0, GameStateManager.Instance.PowerupSuperdrugs);
    }

    [Fact]
    public void FpsDisplayShowsFrameTimeAndRate()
    {
        Play.Open("MainScene");
        Play.Frames(300);
        // After 300 frames of the stub's clock, the display must show 16.7 ms a frame, or 60
        // frames a second.
        Assert.True(Play.Drawn("16.7 ms (60 fps)"));
    }

    [Fact]
    public void LevelDataGivesEachLevelItsDelayUnitsAndFirstAppearances()
    {
        Play.Open("MainScene");
        LevelLoader loader = Main.Loader;
        var first = new Dictionary<string, int>();
        // Levels are read from 24 down to 1, so each name ends up mapped to the lowest level it
        // appears in; for example, LewyBodyBoss first appears at 24.
        for (int level = 24; level >= 1; level--)
        {
            Tuple<float, Queue<PendingSpawn>> load = loader.Load(level);
            Assert.Equal(3f, load.Item1);
            foreach (PendingSpawn p in load.Item2)
            {
                Assert.True(p.prefab.GetComponent<BaseUnit>().IsEnemy);
                foreach (GameObject g in new[] { p.prefab, p.powerup }.Where(g => g != null)) first[g.name] = level;
            }
        }
        Assert.Equal(5, loader.Load(1).Item2.Count(p => p.prefab == loader.Amyloid));
        Assert.Equal(new[] { 1, 2, 3, 4, 8, 9, 11, 12, 16, 17, 24 }, new[] { loader.Amyloid, loader.ProtectivedrugPickup, loader.HealthyCell,
            loader.AmyloidCluster2, loader.AmyloidBoss, loader.UnhealthyCell, loader.SuperdrugPickup, loader.AmyloidCluster4,
            loader.UnhealthyCellBoss, loader.LewyBody, loader.LewyBodyBoss }.Select(g => first[g.name]));
    }

    [Fact]
    public void LevelDataCarriesPowerUpsOnEnemiesAndRejectsAnUnknownUnit()
    {
        Play.Open("MainScene");
        string folder = Path.Combine(Path.GetTempPath(), "units-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        // Two levels are split by ';'. Level 1 has delay 4.5, two A, zero A2, one PD and two SD;
        // level 2 holds the unknown code ZZ.
        File.WriteAllText(Path.Combine(folder, "units.txt"), "4.5,2*A,0*A2,1*PD,1*SD,1*SD;3,1*A,1*ZZ");
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        try
        {
            Resources.Use(folder);
            // Under German culture the decimal separator is a comma, yet the delay must still
            // parse as 4.5.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            Tuple<float, Queue<PendingSpawn>> load = Main.Loader.Load(1);
            Assert.Equal(4.5f, load.Item1);
            Assert.Equal(2, load.Item2.Count);
            Assert.All(load.Item2, p => Assert.Equal("Amyloid", p.prefab.name));
            // Three power-up entries on two amyloids must give two carried power-ups, one of each
            // kind.
            Assert.Equal(new[] { "ProtectivedrugPickup", "SuperdrugPickup" }, load.Item2.Select(p => p.powerup.name).OrderBy(n => n));
            Assert.Throws<ArgumentException>(() => Main.Loader.Load(2));
        }
        finally
        {
            // Culture and the resources folder are process-wide, so both are put back for the
            // other tests.
            System.Globalization.CultureInfo.CurrentCulture = culture;
            Resources.Use(Path.Combine(AppContext.BaseDirectory, "Resources"));
        }
    }

    [Fact]
    public void SpawnerIsFinishedOnlyOnceStartedAndNoQueuedUnitMustBeCleared()
    {
        Play.Open("MainScene");
        UnitSpawner spawner = Object.FindObjectOfType<UnitSpawner>();
        // The spawner is not finished before GetStarted is called.
        Assert.False(spawner.IsFinished());
        spawner.PendingSpawns = new Queue<PendingSpawn>(new[] { new PendingSpawn { prefab = Main.Loader.HealthyCell }, new PendingSpawn { prefab = Main.Loader.Amyloid } });
        spawner.GetStarted();
        Assert.False(spawner.IsFinished());
        // Only the amyloid counts as a pending enemy; the healthy cell does not.
        Assert.Equal(1, spawner.PendingEnemySpawnCount());
        spawner.PendingSpawns.Dequeue();
        spawner.PendingSpawns.Dequeue();
        spawner.PendingSpawns.Enqueue(new PendingSpawn { prefab = Main.Loader.HealthyCell });
        // A queue holding only a healthy cell counts as finished.
        Assert.True(spawner.IsFinished());
    }
}
