/*
 * Checks single game rules in detail: how the score table is filled, read and saved, when
 * achievements unlock and post, combo bonuses and misses, bird spawning limits, armour, the snail
 * and clock bonuses, interstitial timing, the friends table, the Back and Quit paths, and failed
 * social requests. _start makes a later-start Play named Ann with extra stored strings. _end hands
 * GameOverAction chosen stats without quitting a round and returns the look. The other helpers
 * pull earned achievements, round birds and the score table out as strings, or wait until an
 * absolute time. Reopening the same prefs path shows what was saved.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Takes the strings in key/value pairs, e.g. ("Game_Score", "a|900") adds
    /// ,"Game_Score":"a|900" after the name pair; a trailing string without a partner is ignored.
    /// </summary>
    private static Play _start(params string[] strings)
    {
        var pairs = "\"Game_LastPlaylerName\":\"Ann\"";
        for (int i = 0; i + 1 < strings.Length; i += 2)
        {
            pairs += ",\"" + strings[i] + "\":\"" + strings[i + 1] + "\"";
        }
        return new Play(strings: pairs);
    }

    private static string[] _end(Play play, RoundStats stats)
    {
        // Calls GameOverAction directly, often from the home screen with no round running, so one
        // Play can end several rounds in a row.
        play.Find<GameManager>().GameOverAction(stats);
        return play.Look();
    }

    private static string _earned(string[] look)
    {
        // Keeps the text after the first '-' of each achievement slot, e.g. "Sprite_Achievement_0:
        // achievement-beginner" gives "beginner", drops empty slots and joins the rest with
        // commas.
        return string.Join(",", look.Where(x => x.StartsWith("Sprite_Achievement_")).Select(x => x.Substring(x.IndexOf('-') + 1)).Where(x => x != "empty"));
    }

    private static string[] _birds(string[] look)
    {
        // Only the four bird kinds followed by an underscore and a digit count, so the snail,
        // clock and wire birds are left out; the name is the second word.
        return look.Where(x => Regex.IsMatch(x, @"^tap (Ed|Bob|Beckie|Frankie)_\d ")).Select(x => x.Split(' ')[1]).ToArray();
    }

    private static string _scores()
    {
        // Rebuilds the table in the stored Game_Score form, with name|score entries joined by
        // semicolons.
        return string.Join(";", PersintentDataHandler.current.Score.Select(x => x.Name + "|" + x.Score));
    }

    private static void _waitUntil(Play play, float time)
    {
        // Waits the gap from now to an absolute game time, written with two decimals and the
        // invariant culture so the decimal point stays '.'.
        play.Run("wait " + (time - Time.time).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public void ScoreEntersTopTenWhenShortOrBeatingOneTieGoesBelowTableTrimmedAndSaved()
    {
        // Nine rows leave room, so a score of 50 enters at the bottom with the happy bird.
        var play = _start("Game_Score", "a|900;b|800;c|700;d|600;e|500;f|400;g|300;h|200;i|100");
        Assert.Contains("GO_ScoreBird_0: bird-happy", _end(play, new RoundStats { Score = 50 }));
        Assert.Equal("a|900;b|800;c|700;d|600;e|500;f|400;g|300;h|200;i|100;ann|50", _scores());
        play.Run("click Bt_Continue", "click Bt_Back");
        // With ten rows, a second 50 only ties the last row and stays out: the laughing bird shows
        // and the count stays ten.
        Assert.Contains("GO_ScoreBird_2: bird-laugh", _end(play, new RoundStats { Score = 50 }));
        Assert.Equal(10, PersintentDataHandler.current.Score.Count);
        play.Run("click Bt_Continue", "click Bt_Back");
        // An 800 ties b and goes below it, and the eleventh row, ann|50, is cut off; a new Play
        // reading the same prefs shows ann in row 2.
        _end(play, new RoundStats { Score = 800 });
        var look = new Play(prefsPath: play.PrefsPath).Run("click Bt_Highscore", "look");
        Assert.Equal("a|900;b|800;ann|800;c|700;d|600;e|500;f|400;g|300;h|200;i|100", _scores());
        Assert.Contains("Label_Row2_Name: ann\nLabel_Row2_Score: 800", look);
    }

    [Fact]
    public void StoredTableSkipsEntriesThatDoNotSplitInTwoAndStopsAtABadNumber()
    {
        // Only a|900 and d|700 survive: b, c|8|x, |500 and the empty entry are skipped, and
        // reading stops at e|z, so f|600 is lost even though it is well formed.
        var look = _start("Game_Score", "a|900;b;c|8|x;|500;;d|700;e|z;f|600").Run("click Bt_Highscore", "look");
        Assert.Equal("a|900;d|700", _scores());
        Assert.Contains("Label_Row1_Name: d", look);
        Assert.DoesNotContain("Label_Row2", look);
    }

    [Fact]
    public void RanksUnlockOneARoundGrandmasterAndGamerOnTheirCountAndAllComeBackSaved()
    {
        // Gamer starts at 97, and Scout holds a value that is not a number.
        var play = _start("Game_Achievements", "Gamer=97;Scout=maybe");
        // In five rounds of 1500 one rank unlocks per round (beginner, scout, expert, master),
        // grandmaster and gamer join on the third round, and the fifth round earns nothing and
        // shows the No achievements label.
        var earned = Enumerable.Range(0, 5).Select(i => _earned(_end(play, new RoundStats { Score = 1500 }))).ToArray();
        Assert.Equal(new[] { "beginner", "scout", "expert,grandmaster,gamer", "master", "" }, earned);
        Assert.Contains("GO_NoAchievs: No achievements", play.Look());
        var saved = PersintentDataHandler.current.Achievements;
        Assert.Equal(3, saved.Grandmaster);
        Assert.Equal(100, saved.Gamer);
        var look = new Play(prefsPath: play.PrefsPath).Run("click Bt_Achievements", "look");
        // Reloading the same prefs gives the same serialized achievements, and the listing shows
        // Master with its share button, followed by Grandmaster.
        Assert.Equal(saved.Serialize(), PersintentDataHandler.current.Achievements.Serialize());
        Assert.Contains("Ach_Master: achievement-master\nBt_Share_Master: button\nAch_Grandmaster: achievement-grandmaster", look);
        Assert.Contains("Ach_RedHood: achievement-locked", look);
    }

    [Fact]
    public void CollectorComesWithRedHoodFiveSlotsShowAndAChainShareCountsOnce()
    {
        var play = _start();
        // These counts earn four point-type achievements and Collector, filling the five result
        // slots.
        var look = _end(play, new RoundStats { PointType0 = 60, PointType1 = 60, PointType2 = 40, PointType3 = 10, SlowTime = 5, ExtraTime = 10 });
        Assert.Equal("redhood,frogprince,shadowlord,goldminer,collector", _earned(look));
        // Sharing shows a loading label first, and the posts then appear in the log.
        Assert.Contains("Label_Loading: Posting the achievements...", play.Run("click Bt_ShareAchivements", "look"));
        var log = play.Run("wait 7.5");
        // Seven achievements post in this order, including LazyBoy and Watchmaker, which are not
        // among the five shown slots.
        Assert.Equal("RedHood,FrogPrince,ShadowLord,GoldMiner,Collector,LazyBoy,Watchmaker", string.Join(",", Regex.Matches(log, @"achievements/(\w+) posted").Select(m => m.Groups[1].Value)));
        Assert.Contains("Label_Message: Achievements posted!", play.Look());
        // The whole chain counts as one share, and a second share posts nothing.
        Assert.Equal(1, PersintentDataHandler.current.Achievements.Journalist);
        Assert.DoesNotContain("posted", play.Run("click Bt_ShareAchivements", "wait 1.5"));
    }

    [Fact]
    public void JournalistUnlocksAtTheFifthShareInsteadOfTheSuccessMessage()
    {
        // With Journalist at 4, the next share is the fifth.
        var play = _start("Game_Achievements", "Beginner=True;Journalist=4");
        var look = play.Run("click Bt_Achievements", "click Bt_Share_Beginner", "wait 1.2", "look");
        Assert.Contains("achievements/Beginner posted", look);
        // The unlock message replaces the success message and 5 is saved; the next share shows the
        // normal message, and the counter stays at 5.
        Assert.Contains("Label_Message: Journalist\nSprite_Message: achievement-journalist", look);
        Assert.Contains("Journalist=5", PlayerPrefs.GetString("Game_Achievements"));
        Assert.Contains("Label_Message: Achievements posted!", play.Run("click Bt_Share_Beginner", "wait 1.2", "look"));
        Assert.Equal(5, PersintentDataHandler.current.Achievements.Journalist);
    }

    [Fact]
    public void ComboTiersShoutAndPayABonusAndEveryBreakButTheRoundEndIsAMiss()
    {
        var play = _start();
        play.Run("click Bt_Start", "click Bt_Ready");
        float begin = Time.time;
        var score = play.Find<ScoreManager>();
        // Each call adds one hit worth 10 points.
        Action<int> add = n => Enumerable.Range(0, n).ToList().ForEach(i => score.AddScore(10, 1));
        add(4);
        // Four hits then a break give 40 points and no bonus.
        score.StopCombo();
        Assert.Equal(40, score.Score);
        // Twelve hits show x12 with +24 pending; the break pays it, so 40 + 120 + 24 = 184.
        add(12);
        Assert.Contains("Label_Combo: x12\nLabel_ComboPoints: +24", play.Run("look"));
        score.StopCombo();
        Assert.Contains("Label_RoundScore: 184", play.Look());
        // Select is lazy, so each wait runs when string.Join reads it: after 0.1, 2.2 and 4.3 s
        // the shout reads Nice, then Great, then Combo lost.
        var shouts = new[] { 0.1f, 2.1f, 2.1f }.Select(x => play.Run("wait " + x, "look").Split('\n').First(l => l.StartsWith("Label_Shout")));
        Assert.Equal("Label_Shout: Nice,Label_Shout: Great,Label_Shout: Combo lost", string.Join(",", shouts));
        score.AddScore(0, 0);
        add(1);
        // One more hit and then 1.2 s without a tap drop the combo to 0.
        play.Run("wait 1.2");
        Assert.Equal(0, score.Combo);
        // Five hits land shortly before the round ends, and their x5 bonus is paid when the round
        // closes.
        _waitUntil(play, begin + 29.5f);
        add(5);
        play.Run("wait 1");
        var stats = play.Find<Spawner>().RoundStats;
        Assert.Equal(9, GuiLayers.instance.ActiveLayer);
        // Score is 184 + 10 + 50 + 5: the earlier total, the single hit, the five late hits and
        // their bonus. The four misses come from the breaks before the end, the break at the end
        // adds none, and MaxCombo keeps the 12.
        Assert.Equal(184 + 10 + 50 + 5, stats.Score);
        Assert.Equal(4, stats.Missed);
        Assert.Equal(12, stats.MaxCombo);
    }

    [Fact]
    public void AtMostMaxBirdsAndOneNegativeBirdAtATime()
    {
        var play = _start();
        var spawner = play.Find<Spawner>();
        // Type 3 gets a very large chance weight, armour is off and at most four birds may show.
        spawner.PointsTypes[3].Chance = 1000;
        spawner.ArmorChancePercent = 0;
        spawner.MaxPoinsInSameTime = 4;
        play.Run("click Bt_Start", "click Bt_Ready");
        int most = 0, negatives = 0;
        // Sixty looks each touch the first bird: there are always one to four birds, never two of
        // Frankie's, the count reaches four, and Frankie comes first more than once.
        for (int i = 0; i < 60; i++)
        {
            var birds = _birds(play.Look());
            Assert.InRange(birds.Length, 1, 4);
            Assert.True(birds.Count(x => x.StartsWith("Frankie")) <= 1);
            most = Math.Max(most, birds.Length);
            negatives += birds[0].StartsWith("Frankie") ? 1 : 0;
            play.Run("touch " + birds[0]);
        }
        Assert.Equal(4, most);
        Assert.True(negatives > 1);
    }

    [Fact]
    public void ArmouredBirdLosesItsArmourOnTheFirstTapAndScoresOnTheSecond()
    {
        var play = _start();
        var spawner = play.Find<Spawner>();
        // Every bird is armoured, and type 3 is never chosen.
        spawner.ArmorChancePercent = 100;
        spawner.PointsTypes[3].Chance = 0;
        play.Run("click Bt_Start", "click Bt_Ready");
        var bird = _birds(play.Look())[0];
        Assert.Contains(bird + "_Armor: armor", play.Look());
        // The first touch keeps the bird, removes only its armour line and scores nothing; the
        // second touch scores and counts one armour.
        var look = play.Run("touch " + bird, "look");
        Assert.Contains("tap " + bird, look);
        Assert.DoesNotContain(bird + "_Armor", look);
        Assert.Contains("Label_RoundScore: 0", look);
        Assert.DoesNotContain("Label_RoundScore: 0", play.Run("touch " + bird, "look"));
        Assert.Equal(1, spawner.RoundStats.Armors);
    }

    [Fact]
    public void SnailSlowsTheRoundForThreeSecondsAtMostTwoSnailsARound()
    {
        var play = _start();
        play.Find<Spawner>().SlowTimeChancePercent = 100;
        play.Run("click Bt_Start", "click Bt_Ready");
        float begin = Time.time;
        // Collects the distinct animator speeds of all round birds and the clock; a single value
        // means they all move alike.
        Func<float[]> speeds = () => EngineHost.Objects.Where(x => Regex.IsMatch(x.name, @"^(Ed|Bob|Beckie|Frankie)_\d$|^GO_Clock$")).Select(x => x.GetComponent<Animator>().speed).Distinct().ToArray();
        Assert.Contains("tap GO_Snail", play.Run("look"));
        // Touching the snail sets every speed to 0.5; it is still 0.5 at 2.8 s and back to 1 by
        // 3.2 s, when a second snail shows.
        play.Run("touch GO_Snail");
        Assert.Equal(new[] { 0.5f }, speeds());
        play.Run("wait 2.8");
        Assert.Equal(new[] { 0.5f }, speeds());
        Assert.Contains("tap GO_Snail", play.Run("wait 0.4", "look"));
        Assert.Equal(new[] { 1f }, speeds());
        // Left untapped, that snail walks off and no third one comes.
        Assert.DoesNotContain("GO_Snail", play.Run("wait " + MainScene.SnailWalkTime, "wait 3", "look"));
        // The round is still on at 31.2 s, and its result 0.6 s later shows one slow time.
        _waitUntil(play, begin + 31.2f);
        Assert.Equal(5, GuiLayers.instance.ActiveLayer);
        Assert.Contains("Label_SlowTime: x1", play.Run("wait 0.6", "look"));
    }

    private static bool _tapUntilClock(Play play)
    {
        for (int i = 0; i < 40; i++)
        {
            var look = play.Look();
            if (look.Any(x => x.StartsWith("tap GO_Clock")))
            {
                return true;
            }
            play.Run("touch " + _birds(look)[0]);
        }
        return false;
    }

    [Fact]
    public void ClockFromAHitTimesOutOrAddsOneSecondOnATap()
    {
        var play = _start();
        var spawner = play.Find<Spawner>();
        spawner.ExtraTimeChancePercent = 100;
        spawner.ArmorChancePercent = 0;
        spawner.PointsTypes[3].Chance = 0;
        play.Run("click Bt_Start", "click Bt_Ready");
        float begin = Time.time;
        Assert.True(_tapUntilClock(play));
        // An untapped clock is gone within 2.1 s; the next one is touched and counts one extra
        // time.
        Assert.DoesNotContain("GO_Clock", play.Run("wait 2.1", "look"));
        Assert.True(_tapUntilClock(play));
        play.Run("touch GO_Clock");
        Assert.Equal(1, spawner.RoundStats.ExtraTime);
        // The round is still on at 30.7 s, and its result 0.6 s later shows one extra time.
        _waitUntil(play, begin + 30.7f);
        Assert.Equal(5, GuiLayers.instance.ActiveLayer);
        Assert.Contains("Label_ExtraTime: x1", play.Run("wait 0.6", "look"));
    }

    [Fact]
    public void InterstitialShowsAfterEveryFourthRound()
    {
        var play = _start();
        // Rounds last one second; each pass readies, waits 1.3 s for the result, continues and
        // retries, and only passes 4 and 8 log an interstitial.
        play.Find<GameManager>().RoundTime = 1;
        play.Run("click Bt_Start");
        var ads = Enumerable.Range(1, 8).Where(i => play.Run("click Bt_Ready", "wait 1.3", "click Bt_Continue", "click Bt_Retry").Contains("Ad: interstitial shown")).ToArray();
        Assert.Equal(new[] { 4, 8 }, ads);
    }

    [Fact]
    public void FriendsTableShowsTheTopNineAndTheOwnRowLastWhenBelowTenth()
    {
        var play = _start();
        // 350 is below the tenth friend, so rows 0 to 8 hold the top nine friends and row 9 holds
        // Ann, marked as her own; only one row is marked own.
        _end(play, new RoundStats { Score = 350 });
        var look = play.Run("click Bt_Continue", "click Bt_Facebook", "wait 1.2", "click Bt_Highscore2", "click Bt_HighscoreFriends", "wait 1.2", "look");
        Assert.Contains("Label_Row8_Name: friend9\nLabel_Row8_Score: 520\nLabel_Row9_Name: Ann\nLabel_Row9_Score: 350\nGO_Row9_Own: row-own", look);
        Assert.Single(Regex.Matches(look, "_Own"));
        play.Run("click Bt_Back");
        // After 1000 is posted, Ann sits in row 4 and the friends fill the rest of the table
        // through friend9 in row 9.
        _end(play, new RoundStats { Score = 1000 });
        look = play.Run("click Bt_Continue", "click Bt_Facebook", "wait 1.2", "click Bt_Highscore2", "click Bt_HighscoreFriends", "wait 1.2", "look");
        Assert.Contains("Label_Row4_Name: Ann\nLabel_Row4_Score: 1000\nGO_Row4_Own: row-own", look);
        Assert.Contains("Label_Row9_Name: friend9", look);
        Assert.Single(Regex.Matches(look, "_Own"));
    }

    [Fact]
    public void BackSavesSettingsReturnsFromResultTableToScoreAndFromFriendsToLocalFirst()
    {
        var play = _start();
        // Turning music off and going Back leaves no music, returns home and saves "False".
        Assert.DoesNotContain("music", play.Run("click Bt_Settings", "click Bt_Music", "click Bt_Back", "look"));
        Assert.Equal(0, GuiLayers.instance.ActiveLayer);
        Assert.Equal("False", PlayerPrefs.GetString("Settings_music"));
        // Back from the friends view returns to the local table first, and a second Back goes
        // home.
        var look = play.Run("click Bt_Highscore", "click Bt_HighscoreFriends", "wait 1.2", "click Bt_Back", "look");
        Assert.Contains("layer 3", look);
        Assert.Contains("GO_Highscore_Local: Local", look);
        Assert.DoesNotContain("Friends: Friends", look);
        Assert.Contains("layer 0", play.Run("click Bt_Back", "look"));
        _end(play, new RoundStats { Score = 100 });
        // When the table is opened from the score screen, Back from the friends view lands on the
        // score screen (layer 6), and one more Back goes home with no score birds.
        Assert.Contains("layer 6", play.Run("click Bt_Continue", "click Bt_Highscore2", "click Bt_HighscoreFriends", "wait 1.2", "click Bt_Back", "look"));
        look = play.Run("click Bt_Back", "look");
        Assert.Contains("layer 0", look);
        Assert.DoesNotContain("GO_ScoreBird", look);
    }

    [Fact]
    public void QuitNeedsADoubleTapInARoundButOneTapBeforeIt()
    {
        var play = _start();
        // Before a round, one Quit tap goes home.
        Assert.Contains("layer 0", play.Run("click Bt_Start", "click Bt_QuitGame", "look"));
        // In a round, two taps 0.3 s apart keep the round on layer 5; a third tap right after
        // leaves it with menu music, no round birds and the Stoped state.
        play.Run("click Bt_Start", "click Bt_Ready", "click Bt_QuitGame", "wait 0.3", "click Bt_QuitGame");
        Assert.Equal(5, GuiLayers.instance.ActiveLayer);
        var look = play.Run("click Bt_QuitGame", "look");
        Assert.Contains("layer 0", look);
        Assert.Contains("music Menu", look);
        Assert.Empty(_birds(look.Split('\n')));
        Assert.Equal(GameState.Stoped, play.Find<GameManager>().State);
    }

    [Fact]
    public void FailedRequestsShowTheirErrorAndReturnToTheScreen()
    {
        // Every social request fails in this game.
        var play = new Play(strings: "\"Game_LastPlaylerName\":\"Ann\"", failRequests: true);
        var fb = play.Find<FbManager>();
        _end(play, new RoundStats { Score = 100 });
        // Posting shows a loading label, then the error message and sprite back on layer 6.
        Assert.Contains("Label_Loading: Posting the score...", play.Run("click Bt_Continue", "click Bt_Facebook", "look"));
        var look = play.Run("wait 1.2", "look");
        Assert.Contains("layer 6", look);
        Assert.Contains("Label_Message: Posting the score failed.\nSprite_Message: message-error", look);
        // Loading friends fails too, which leaves the local table on layer 3, and a failed invite
        // shows its error.
        look = play.Run("click Bt_Highscore2", "click Bt_HighscoreFriends", "wait 1.2", "look");
        Assert.Contains("Label_Message: Loading friends' scores failed.", look);
        Assert.Contains("layer 3", look);
        Assert.Contains("GO_Highscore_Local: Local", look);
        Assert.Contains("Label_Message: Sending the invitation failed.", play.Run("click Bt_HighscoreInvite", "wait 1.2", "look"));
        // The failures add no Journalist count and no Ann row to the friends' scores.
        Assert.Equal(0, PersintentDataHandler.current.Achievements.Journalist);
        Assert.DoesNotContain(fb.Scores, x => x.Name == "Ann");
    }
}
