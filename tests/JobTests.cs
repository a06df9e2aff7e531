/*
 * Plays each job of the game end to end through the console host. Each test builds a scene with
 * NewScene or Play and drives it with typed commands, single frames or timed runs. It then checks
 * the printed screen, the log, the decrypted save file, scene objects and, through reflection,
 * private fields. Static state outlives a scene because tests run one after another in the same
 * process, so a test that needs a fresh start resets that state itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of the game, played through the console host.</summary>
public sealed class JobTests : GameTest
{
    [Fact]
    public void MenuOnStartShowsRankNameAndStoppedPlayerOnTheGround()
    {
        NewScene();
        Run("wait 1");
        var screen = Screen();
        Assert.Contains("Rank: Bronze 5", screen);
        Assert.Contains("NameField (input): Player", screen);
        Assert.Contains("Progress: 0%", screen);
        var groundManager = Find<GroundManager>();
        Assert.Equal("default0", groundManager.CurrentMapName);
        Assert.True(groundManager.transform.childCount > 1, "ornaments stand on the ground");
        var position = Player.transform.position;
        // The last argument is a precision in decimal places, so the resting height must round to
        // 6.0 at one decimal.
        Assert.Equal(6f, position.y, 1);
        Run("wait 1");
        Assert.Equal(position, Player.transform.position);
        Assert.Equal(Player.transform, Find<MainCamera>().target);

        // A ground too small for 15 cells at the widest radius: each cell is a spawn once.
        groundManager.GetComponentInChildren<BoxCollider>().size = new Vector3(14f, 2f, 14f);
        // Comparing the distinct count with the full count fails if any position was handed out
        // twice.
        var spawns = SpawnCalculator.FindSpawnablePositions();
        Assert.Equal(spawns.Distinct().Count(), spawns.Count);
    }

    [Fact]
    public void NameEditIsSavedAndBecomesTheNickname()
    {
        NewScene();
        Run("type Ana");
        // The typed name is absent from the raw file but present after decryption, which shows the
        // save is written encrypted at once.
        Assert.DoesNotContain("Ana", File.ReadAllText(SavePath));
        Assert.Equal("Ana", ReadSave().name);

        NewScene();
        Assert.Contains("NameField (input): Ana", Screen());
        Run("click Start", "wait 4.6");
        Assert.Equal("Ana", Player.Nickname);

        NewScene();
        // A bare "type" leaves the field empty, and the nickname then falls back to "Player".
        Run("type", "click Start", "wait 4.6");
        Assert.Equal("Player", Player.Nickname);
    }

    [Fact]
    public void StartCountsDownWhileTheBotsAppearOneByOne()
    {
        NewScene();
        Run("click Start");
        var texts = new List<string>();
        var counts = new List<int>();
        // Steps one frame at a time until PlayState shows, recording the countdown text and the
        // alive count of each frame; no bot may be playing before that.
        while (true)
        {
            EngineHost.Frame();
            if (Showing<PlayState>())
                break;
            texts.Add(Find<Countdown>().text.text);
            counts.Add(Find<BumperManager>().AliveBumpers.Count);
            Assert.All(Bots, bot => Assert.False(bot.GetComponent<Bot>().isPlaying));
        }
        // Distinct collapses the per-frame repeats, and the comparison is in sequence order, so
        // the texts must appear in exactly this order.
        Assert.Equal(new[] { "Waiting Users...", "", "Ready", "Go" }, texts.Distinct());
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, counts.Distinct());
        var people = JsonUtility.FromJson<PeopleData>(File.ReadAllText("Data/people.json")).people.Select(p => p.name);
        Assert.All(Bots, bot => Assert.Contains(bot.Nickname, people));
        // xUnit's EndsWith takes the expected ending first, so the name tag text must end with the
        // bot's nickname.
        Assert.All(Bots, bot => Assert.EndsWith(bot.Nickname, bot.GetComponentInChildren<NameTag>().textMeshPro.text));
        Assert.All(Bots, bot => Assert.True(bot.GetComponent<Bot>().isPlaying));
    }

    [Fact]
    public void ArrowsTurnZAndTheDashButtonDashWhenChargedAndTheCameraShakes()
    {
        NewScene(debug: true);
        var vehicle = Player.GetComponent<Vehicle>();
        var direction = vehicle.direction;
        Run("hold LeftArrow 0.5");
        // Both sides are reduced modulo 360, so a direction that went below zero still matches.
        // For example, a start of 170 expects 70, and a reading of -290 becomes 70.
        Assert.Equal((direction + 260) % 360, (vehicle.direction + 360) % 360, 0);
        Run("hold Z 0.02");
        Assert.True(Velocity(Player).magnitude < 20, "no dash before the charge is full");
        // A long turn gives the dash time to charge before Z is pressed again.
        Run("hold LeftArrow 10", "hold Z 0.02");
        Assert.True(Velocity(Player).magnitude > 50);
        Assert.Equal("DashFire", Player.GetComponentInChildren<ParticleSystem>().name);
        // The player is moved back and its force cleared, so the Dash button's speed is measured
        // from rest.
        Player.transform.position = new Vector3(0, 6, 0);
        vehicle.ResetForce();
        Run("hold LeftArrow 10", "click Dash");
        Assert.True(Velocity(Player).magnitude > 50);

        var camera = Find<MainCamera>();
        Assert.Equal(Player.transform, camera.target);
        // The shake offset is private, so it is read by reflection after a bounce and one frame.
        var shake = typeof(MainCamera).GetField("shake", BindingFlags.NonPublic | BindingFlags.Instance);
        Player.Bounce(Vector3.right * 40);
        EngineHost.Frame();
        Assert.NotEqual(Vector3.zero, (Vector3)shake.GetValue(camera));
    }

    [Fact]
    public void BotsAttackSmallerDashAtThemAndFleeBiggerOnes()
    {
        Play();
        Player.Stop();
        var seen = new HashSet<string>();
        // Collects the state names of all bots over 700 frames while the player stands still. A
        // bot with no state adds null, which the set accepts.
        for (var frame = 0; frame < 700; frame++)
        {
            EngineHost.Frame();
            seen.UnionWith(Bots.Select(b => b.GetComponent<Bot>().currentState?.GetType().Name));
        }
        Assert.Contains("BotAttackState", seen);
        Assert.Contains("BotDashState", seen);

        Play();
        var bot = Bots[0];
        // The player is grown and then kept 3 units along +x from the first bot on every frame,
        // until that bot flees or 300 frames pass.
        Player.SizeUp(5, null);
        Player.Stop();
        var fled = false;
        for (var frame = 0; frame < 300 && !fled; frame++)
        {
            Player.transform.position = bot.transform.position + new Vector3(3, 0, 0);
            EngineHost.Frame();
            fled = bot.GetComponent<Bot>().currentState is BotFleeState;
        }
        Assert.True(fled);

        // A bot whose target dies under attack gets its wander speed back.
        Play();
        Player.Stop();
        Bot attacker = null;
        // Searches for a bot attacking another bot rather than the player. If none turns up within
        // 700 frames, attacker stays null and the next line throws.
        for (var frame = 0; frame < 700 && attacker == null; frame++)
        {
            EngineHost.Frame();
            attacker = Bots.Select(b => b.GetComponent<Bot>()).FirstOrDefault(b => b.currentState is BotAttackState
                && b.GetComponent<SteeringSeek>().target != Player.transform);
        }
        attacker.GetComponent<SteeringSeek>().target.GetComponent<Bumper>().Kill();
        // Waits until the attacker leaves its attack state, capped at 700 frames, before its
        // wander speed is read.
        for (var frame = 0; frame < 700 && attacker.currentState is BotAttackState; frame++)
            EngineHost.Frame();
        Assert.Equal(8f, attacker.GetComponent<SteeringWander>().maxVelocity);
    }

    /// <summary>
    /// Rebuilds the lab and places the stopOnAwake bumper at an offset from the hero, which faces
    /// direction 0. It runs one frame and returns the speed the hit gave that bumper.
    /// </summary>
    private float Hit(float otherDirection, Vector3 offset)
    {
        NewScene("lab");
        // The Enemy object is removed at once so that it takes no part in the measured frame.
        Object.DestroyImmediate(Find<Enemy>().gameObject);
        var hero = Find<Hero>().GetComponent<Bumper>();
        var other = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        hero.transform.position = new Vector3(0, 6, 0);
        hero.GetComponent<Vehicle>().SetDirectionAndUpdateRotation(0);
        other.transform.position = hero.transform.position + offset;
        other.GetComponent<Vehicle>().SetDirectionAndUpdateRotation(otherDirection);
        EngineHost.Frame();
        return Velocity(other).magnitude;
    }

    [Fact]
    public void HitsPushHarderHeadOnAndTheRearButtonBouncesForward()
    {
        // With the other bumper facing 180, an offset along z is a side hit and one along x is
        // head-on. The head-on speed must be more than three times the side speed.
        var side = Hit(180, new Vector3(0, 0, 1.9f));
        var headOn = Hit(180, new Vector3(1.9f, 0, 0));
        Assert.True(headOn > 3 * side, headOn + " against " + side);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Spark" && p.isPlaying);

        var rear = Hit(0, new Vector3(1.9f, 0, 0));
        // Hit built a new scene, so the bumper is found again there.
        var other = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        Assert.True(rear > 80 && Velocity(other).x > 0, "bounced forward");
        Assert.Equal("Spring", other.GetComponentInChildren<Animator>().CurrentState);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "TailFire" && p.isPlaying);
    }

    [Fact]
    public void FallenBumperExplodesAndItsLastToucherSizesUpByItsLevel()
    {
        NewScene("lab");
        Object.DestroyImmediate(Find<Enemy>().gameObject);
        var hero = Find<Hero>().GetComponent<Bumper>();
        var victim = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        victim.SizeUp(1, null);
        var color = victim.GetComponentInChildren<Truck>().BodyColor;
        hero.Stop();
        Touch(hero, victim);
        // Moving the victim to x = 60 drops it off the ground. The loop runs until the destroyed
        // object tests false, capped at 200 frames.
        victim.transform.position = new Vector3(60, 6, 0);
        for (var frame = 0; frame < 200 && victim; frame++)
            EngineHost.Frame();
        Assert.False(victim);
        Assert.Equal(3, hero.Level);
        Assert.Contains(hero.GetComponentsInChildren<ParticleSystem>(), p => p.name == "LevelUp");
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Explosion" && p.isPlaying);
        var truck = Find<DestructiveTruck>();
        // The wreck's private bodyColor must equal the victim's color read before it fell.
        Assert.Equal(color, typeof(DestructiveTruck).GetField("bodyColor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(truck));
        // One second later the hero's grown scale reads 1.2 to two decimals, and 3.6 seconds after
        // that the wreck is gone.
        EngineHost.Run(1);
        Assert.Equal(1.2f, hero.transform.localScale.x, 2);
        EngineHost.Run(3.6f);
        Assert.False(truck);
    }

    [Fact]
    public void PlayShowsKillsToastRankingAndMovingGround()
    {
        // This save's stage index and owned iceland set give a game with an UpAndDown lift, which
        // the test needs.
        WriteSaveForIceland();
        Play();
        var lift = Find<UpAndDown>();
        var y = lift.transform.position.y;
        var bot = Bots[0];
        Touch(Player, bot);
        bot.Kill();
        Player.Stop();
        EngineHost.Run(0.5f);
        var screen = Screen();
        Assert.Contains("Kill: Kill: 1", screen);
        Assert.Contains("ToastName: " + bot.Nickname, screen);
        Assert.Contains("ItemText: 1 - Player", screen);
        Assert.Contains("ItemText: 3 - ", screen);
        // After 3 seconds in all, the lift stands more than 1 unit above its start and the kill
        // toast has gone.
        EngineHost.Run(2.5f);
        Assert.True(lift.transform.position.y > y + 1);
        Assert.DoesNotContain("ToastName", Screen());

        // Stopped while raised, as on a win, and started again: it rises no higher than before.
        Find<GroundManager>().OnEndMove();
        Find<GroundManager>().OnStartMove();
        EngineHost.Run(3.5f);
        Assert.True(lift.transform.position.y < y + lift.distance + 0.1f);
    }

    private void WriteSaveForIceland()
    {
        var state = new UserState { stageIndex = 4 };
        state.ownedMapSets.AddRange(new[] { "default", "iceland" });
        WriteSave(state);
    }

    /// <summary>
    /// Kills all five bots, each after a Touch so the player is credited; one frame per kill lets
    /// each death register.
    /// </summary>
    [Fact]
    public void WinShowsRankCrownAndAddsPointsLossRanksByTheAliveCount()
    {
        Play();
        foreach (var bot in Bots)
        {
            Touch(Player, bot);
            bot.Kill();
            EngineHost.Frame();
        }
        var screen = Screen();
        Assert.Contains("ResultRank: 1", screen);
        Assert.Contains("ResultKill: 5", screen);
        Assert.True(Player.GetComponentInChildren<Truck>().crown.activeSelf);
        Assert.True(Find<ResultState>().celebrateParticle.isPlaying);
        Assert.Equal((50, 1, 1, 5), (User.RankPoint, User.WinCount, User.StageIndex, User.KillCount));

        // Six bumpers, one bot killed, then the player dies with four bots alive, so the rank is 4
        // + 1 = 5 and the totals from the win stay the same.
        Play();
        Bots[0].Kill();
        Player.Kill();
        EngineHost.Run(0.04f);
        Assert.Contains("ResultRank: 5", Screen());
        Assert.Equal((50, 1, 1), (User.RankPoint, User.WinCount, User.StageIndex));

        // Four bots are killed and the player is dropped below the ground with one bot left,
        // giving rank 2.
        Play();
        foreach (var bot in Bots.Skip(1))
            bot.Kill();
        Player.transform.position = new Vector3(0, -6, 0);
        EngineHost.Run(0.04f);
        Assert.Contains("ResultRank: 2", Screen());
        Assert.Equal((50, 1, 1), (User.RankPoint, User.WinCount, User.StageIndex));
    }

    [Fact]
    public void RestartAtSilverUnlocksIcelandWithAToastElseGoesToTheNextMap()
    {
        // A win adds 50 points, as the win test shows, taking 495 to 545. The test expects that
        // total to unlock iceland on Restart.
        WriteSave(new UserState { rankPoint = 495 });
        Play();
        foreach (var bot in Bots)
            bot.Kill();
        Run("wait 0.1", "click Restart", "wait 0.1");
        Assert.True(Showing<ToastState>());
        // The toast holds the menu back: it is still hidden 2.9 seconds after Restart and shows by
        // 3.2.
        Run("wait 2.8");
        Assert.False(Showing<MenuState>());
        Run("wait 0.3");
        Assert.True(Showing<MenuState>());
        Assert.Contains("iceland", ReadSave().ownedMapSets);
        Assert.Equal("default1", Find<GroundManager>().CurrentMapName);

        Run("click Start", "wait 4.6");
        foreach (var bot in Bots)
            bot.Kill();
        // The second win unlocks nothing new, so Restart goes straight to the menu and the map
        // advances again.
        Run("wait 0.1", "click Restart");
        Assert.True(Showing<MenuState>());
        Assert.Equal("default2", Find<GroundManager>().CurrentMapName);
    }

    [Fact]
    public void SaveFileIsEncryptedAndReadOnStart()
    {
        NewScene();
        // Setting RankPoint writes the save at once, and the raw file must not show the field name
        // in plain text.
        User.RankPoint = 150;
        Assert.DoesNotContain("rankPoint", File.ReadAllText(SavePath));
        NewScene();
        Assert.Equal(150, User.RankPoint);
        Run("wait 0.1");
        Assert.Contains("Rank: Bronze 4", Screen());
        Assert.Contains("Progress: 50%", Screen());
    }

    [Fact]
    public void EveryEventReachesTapjoyAndAnalytics()
    {
        // Sends each event directly, without a scene. Each category must show up in both the
        // Tapjoy line and the analytics line; the rank point event uses the category
        // "rankPoint-param".
        CustomEventManager.SendReadyGame();
        CustomEventManager.SendShowAd();
        CustomEventManager.SendPlayGame();
        CustomEventManager.SendGameStarted(RankingClass.Gold, "default0");
        CustomEventManager.SendResult("default0", true, 1);
        CustomEventManager.SendStageIndex(2);
        CustomEventManager.SendRankPointUp(30);
        CustomEventManager.SendNextRound();
        var log = Log.ToString();
        foreach (var category in new[] { "readyGame", "showAd", "playGame", "gameStarted", "result", "stageIndex", "rankPoint-param", "nextRound" })
        {
            Assert.Contains("Tapjoy: event " + category + "/", log);
            Assert.Contains("category=" + category + ",", log);
        }
    }

    [Fact]
    public void AndroidBackKeyPausesAndAsksBeforeQuitting()
    {
        NewScene();
        // The platform is set after the scene is built, so the back key is read as Android's.
        Application.platform = RuntimePlatform.Android;
        Run("hold Escape 0.1");
        Assert.Contains(" - Do you want to exit? [Yes] [No]", Log.ToString());
        Assert.Equal(0, Time.timeScale);
        Run("tap no");
        Assert.Equal(1, Time.timeScale);
        Assert.False(EngineHost.QuitRequested);
        Run("hold Escape 0.1", "tap yes");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TapjoyStartUpInstallsOnceAndHearsOfScenes()
    {
        // Clears the library's private static initialized flag, so installation runs again in this
        // test whatever ran before.
        typeof(TapjoyUnity.Internal.TapjoyUnityInit).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        NewScene();
        var log = Log.ToString();
        Assert.Contains("Tapjoy: installed, user id ''", log);
        Assert.Contains("Tapjoy: scene loaded 'game'", log);
        Assert.Contains("-> 'game'", log);
        Assert.Equal((1, "game"), (UnityDependency.sceneCount(), UnityDependency.GetActiveScene().name));
        Assert.Equal("game", UnityDependency.GetSceneAt(0).name);
        // The first 14 characters of the JSON are the opening brace, the quoted field name, the
        // colon and the 7.
        Assert.Equal("{\"rankPoint\":7", UnityDependency.ToJson(new UserState { rankPoint = 7 }).Substring(0, 14));

        NewScene();
        // Rebuilding the scene must not install again, so exactly one install line is in the log.
        Assert.Single(Log.ToString().Split('\n'), line => line.StartsWith("Tapjoy: installed"));
    }

    [Fact]
    public void StateUiFadesAndMovesInAndOutThenHides()
    {
        NewScene();
        var menu = Find<MenuState>().ui;
        var group = menu.GetComponent<CanvasGroup>();
        var start = menu.GetComponentsInChildren<RectTransform>().First(t => t.name == "Start");
        Run("wait 0.1");
        // At 0.1 seconds the menu is mid-fade and the Start button is still below its resting y of
        // 0.
        Assert.True(group.alpha > 0 && group.alpha < 1);
        Assert.True(start.anchoredPosition.y < -10);
        Run("wait 0.6");
        Assert.Equal((1f, 0f), (group.alpha, start.anchoredPosition.y));
        Run("click Start", "wait 0.2");
        // While leaving, the menu stays active but fades out, stops blocking raycasts and moves
        // down, and 0.5 seconds later it is inactive.
        Assert.True(menu.activeSelf && group.alpha < 1 && !group.blocksRaycasts);
        Assert.True(start.anchoredPosition.y < 0);
        Run("wait 0.5");
        Assert.False(menu.activeSelf);
    }

    [Fact]
    public void DebugStartPlaysAtOnceWithTheDebugPlayer()
    {
        NewScene(debug: true);
        Assert.True(Showing<PlayState>());
        Assert.Equal("DebugPlayer", Player.name);
        Assert.Equal(Player.transform, Find<MainCamera>().target);
        var position = Player.transform.position;
        Run("hold LeftArrow 1");
        // Turning for one second moves the debug player while it stays at height 6.
        Assert.Equal(6f, Player.transform.position.y, 1);
        Assert.NotEqual(position, Player.transform.position);
    }

    [Fact]
    public void LabFollowsTheHeroWithAStoppedBumperAndABotThatStartsByItself()
    {
        NewScene("lab");
        var hero = Find<Hero>().GetComponent<Bumper>();
        var stopped = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        Assert.Equal(hero.transform, Find<MainCamera>().target);
        Assert.Equal(3, Find<BumperManager>().AliveBumpers.Count);
        Assert.True(Find<Bot>().isPlaying);
        Assert.Equal(0, stopped.GetComponent<Vehicle>().speed);

        var to = stopped.transform.position - hero.transform.position;
        // Aims the hero at the stopped bumper. Negating z maps the offset to the vehicle's angle,
        // so (0, 0, -5) gives Atan2(5, 0) = 90 degrees. The log line is expected once the hero has
        // driven into it.
        hero.GetComponent<Vehicle>().SetDirectionAndUpdateRotation(Mathf.Atan2(-to.z, to.x) * Mathf.Rad2Deg);
        Run("wait 2");
        Assert.Contains("Stopped:: force:", Log.ToString());
    }
}
