/*
 * Pins down game rules with xUnit facts built on GameTest helpers: each fact either builds a bare
 * component or loads a scene with NewScene or Play, drives time with EngineHost.Run or scripted
 * Run commands, and reads results back from components, the User store, the save file and the log.
 * Save contents must be written before the scene loads so that the scene reads them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules that the jobs rest on.</summary>
public sealed class RuleTests : GameTest
{
    [Fact]
    public void RankingHas25StepsOf100PointsAndProgressToTheNext()
    {
        var data = new GameObject("Data").AddComponent<DataManager>();
        Assert.Equal(25, data.rankingSteps.Count);
        // Each step is 100 points, so 99 is 0.99 of the way to the next one. 100 moves from Bronze
        // 5 to Bronze 4 and 500 starts Silver 5, so levels count down within a class. Negative
        // points clamp to the first step, and anything from 2400 up stays on the last step with
        // full progress.
        var cases = new (int point, RankingClass clazz, int level, float progress)[]
        {
            (-5, RankingClass.Bronze, 5, 0f), (0, RankingClass.Bronze, 5, 0f), (99, RankingClass.Bronze, 5, 0.99f),
            (100, RankingClass.Bronze, 4, 0f), (500, RankingClass.Silver, 5, 0f), (2399, RankingClass.Master, 2, 0.99f),
            (2400, RankingClass.Master, 1, 1f), (9000, RankingClass.Master, 1, 1f),
        };
        foreach (var c in cases)
        {
            var ranking = data.GetRanking(c.point);
            Assert.Equal((c.clazz, c.level), (ranking.clazz, ranking.level));
            Assert.Equal(c.progress, ranking.progress, 3);
        }
    }

    [Fact]
    public void BotSetupIsTheLastWhosePointsAreReached()
    {
        NewScene();
        var data = Find<DataManager>();
        // Pairs of rank points and expected bot count: 299 still gets the 0-point setup and 300
        // gets the next, so a setup applies once its points are reached.
        foreach (var (points, bots) in new[] { (0, 5), (299, 5), (300, 7), (1499, 9), (5000, 12) })
        {
            User.RankPoint = points;
            Assert.Equal(bots, data.GetBotSetup().botCount);
        }
        // With the debug ranking on, debugRankPoint replaces User.RankPoint, and 700 falls in the
        // same setup as 1499.
        data.useDebugRanking = true;
        data.debugRankPoint = 700;
        Assert.Equal(9, data.GetBotSetup().botCount);
        // No setup is reached at 50 points, yet the expected answer is the first setup's 2 bots.
        data.botSetups = new[] { new BotSetup { minRankPoint = 100, botCount = 2 }, new BotSetup { minRankPoint = 200, botCount = 3 } };
        data.debugRankPoint = 50;
        Assert.Equal(2, data.GetBotSetup().botCount);
    }

    [Fact]
    public void FinderTellsBiggerFromSmallerOrEqualWithinTheDistance()
    {
        NewScene("lab");
        var hero = Find<Hero>().GetComponent<Bumper>();
        var big = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        var bot = Find<Enemy>().GetComponent<Bumper>();
        // Only the stopped bumper grows, so the bot, still the hero's size, counts as Smaller,
        // which includes equal size.
        big.SizeUp(2, null);
        // The big bumper is 4 away from the hero and the bot is 10 away, so a radius of 5 reaches
        // only the big bumper and 20 reaches both.
        hero.transform.position = new Vector3(0, 6, 0);
        big.transform.position = new Vector3(4, 6, 0);
        bot.transform.position = new Vector3(10, 6, 0);
        var finder = Find<BumperFinder>();
        Assert.Equal(new[] { big }, finder.FindNearBumpers(hero, 5, BumperFindOption.Bigger));
        Assert.Empty(finder.FindNearBumpers(hero, 5, BumperFindOption.Smaller));
        Assert.Equal(new[] { bot }, finder.FindNearBumpers(hero, 20, BumperFindOption.Smaller));
        Assert.Equal(2, finder.FindNearBumpers(hero, 20).Count);
        Assert.Equal(bot, finder.FindNearestBumper(hero, BumperFindOption.Smaller));
        Assert.Equal(big, finder.FindNearestBumper(bot, BumperFindOption.Bigger));
        // Nothing is bigger than the enlarged bumper, so the nearest search finds none.
        Assert.Null(finder.FindNearestBumper(big, BumperFindOption.Bigger));
    }

    [Fact]
    public void DashChargeFillsIn10SecondsBouncesAddToItAndADashUsesIt()
    {
        NewScene("lab");
        var hero = Find<Hero>().GetComponent<Bumper>();
        var stopped = Object.FindObjectsOfType<Bumper>().First(b => b.stopOnAwake);
        hero.Resume();
        hero.GetComponent<Vehicle>().speed = 0;
        // Five of the ten fill seconds give 0.5 and a bounce adds 0.1. A dash at 0.6 leaves the
        // charge alone, while a dash at full charge empties it.
        EngineHost.Run(5);
        Assert.Equal(0.5f, hero.GetDashCharge(), 3);
        hero.Bounce(Vector3.right);
        Assert.Equal(0.6f, hero.GetDashCharge(), 3);
        hero.Dash();
        Assert.Equal(0.6f, hero.GetDashCharge(), 3);
        EngineHost.Run(5);
        Assert.Equal(1f, hero.GetDashCharge());
        hero.Dash();
        Assert.Equal(0f, hero.GetDashCharge());
        // The bumper stopped on awake was never resumed, so it gains no charge.
        Assert.Equal(0f, stopped.GetDashCharge());
    }

    [Fact]
    public void BoardShowsTheTop3ByPowerAndThePlayersOwnRowBelowThem()
    {
        Play();
        Player.Stop();
        var bots = Bots;
        for (var i = 0; i < bots.Length; i++)
            bots[i].power = 10 - i;
        // The long nickname is cut to nine letters plus "...".
        bots[1].SetNickname("Christopher");
        Player.power = 1;
        EngineHost.Run(0.5f);
        var rows = Find<RankingStatus>().GetComponentsInChildren<RankingStatusItem>();
        Assert.Equal(new[] { "1 - " + bots[0].Nickname, "2 - Christoph...", "3 - " + bots[2].Nickname, "6 - Player" },
            rows.Select(r => r.itemText.text));
        // A player outside the top 3 gets a fourth row at y -280 tinted with playerColor, and a
        // leading player gets no extra row.
        Assert.Equal(-280, rows[3].GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(rows[3].playerColor, rows[3].backgroundImg.color);

        Player.power = 20;
        EngineHost.Run(0.5f);
        rows = Find<RankingStatus>().GetComponentsInChildren<RankingStatusItem>();
        Assert.Equal(new[] { "1 - Player", "2 - " + bots[0].Nickname, "3 - Christoph..." }, rows.Select(r => r.itemText.text));
    }

    [Fact]
    public void IcelandUnlocksOnceFromSilverAndDefaultIsAlwaysOwned()
    {
        // 499 is one point below Silver's 500, so nothing unlocks yet, and "default" is added
        // after the saved sets.
        var state = new UserState { rankPoint = 499 };
        state.ownedMapSets.Add("iceland2");
        WriteSave(state);
        NewScene();
        Assert.Equal(new[] { "iceland2", "default" }, User.OwnedMapSets);
        Assert.Empty(User.UnlockMapSetsIfPossible());
        User.RankPoint = 500;
        Assert.Equal(new[] { "iceland" }, User.UnlockMapSetsIfPossible());
        // A second call unlocks nothing, and the save file lists the new set after the existing
        // ones.
        Assert.Empty(User.UnlockMapSetsIfPossible());
        Assert.Equal(new[] { "iceland2", "default", "iceland" }, ReadSave().ownedMapSets);
    }

    [Fact]
    public void DamagedSaveFileLeavesAFreshStateThatTheNextSaveOverwrites()
    {
        // Too few bytes, 64 arbitrary bytes, and a JSON file that is not a save state.
        foreach (var damage in new[] { new byte[] { 1, 2, 3 }, Enumerable.Range(0, 64).Select(i => (byte)i).ToArray(), File.ReadAllBytes("Data/people.json") })
        {
            File.WriteAllBytes(SavePath, damage);
            NewScene();
            Assert.Equal(("Player", 0), (User.PlayerName, User.RankPoint));
            // After the load falls back to defaults, the next save must replace the damaged bytes
            // with a readable state.
            Run("type Bo");
            Assert.Equal("Bo", ReadSave().name);
        }
    }

    [Fact]
    public void InterstitialAfterThreeGamesOfOver15SecondsNotWonThenTheMenu()
    {
        NewScene();
        var ads = Find<AdManager>();
        User.AdPlayCount = 2;
        // A count below 3 blocks the ad. At 3, a 15-second game is still too short, and a first
        // argument of 1 also blocks it, which the test's name ties to a won game.
        Assert.False(ads.ShowInterstitial(2, 20));
        User.AdPlayCount = 3;
        Assert.False(ads.ShowInterstitial(2, 15));
        Assert.False(ads.ShowInterstitial(1, 20));
        Assert.DoesNotContain("Ad:", Log.ToString());

        // This game is the third counted one, so Restart shows the ad and resets the count to 0.
        // The menu appears only after a further 0.1 seconds.
        WriteSave(new UserState { adPlayCount = 2 });
        Play();
        Run("wait 11");
        // The player may already be gone after 11 seconds, hence the check.
        if (Player)
            Player.Kill();
        Run("wait 0.1", "click Restart");
        Assert.Contains("Ad: interstitial", Log.ToString());
        Assert.Contains("Tapjoy: event showAd/", Log.ToString());
        Assert.Equal(0, User.AdPlayCount);
        Assert.False(Showing<MenuState>());
        Run("wait 0.1");
        Assert.True(Showing<MenuState>());
    }
}
