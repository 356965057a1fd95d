/*
 * Plays the game end to end through Play's text commands (click, input, touch, wait, key, look)
 * and checks the listing that "look" prints: the screen as "layer N", music, labels, sprites and
 * "tap" lines for tappable objects. The helpers either read one look snapshot, force a round to
 * end with chosen RoundStats, or step the game with a bound on iterations. Each test builds its
 * own Play with its own prefs file, and some reopen that file to check what was saved. Static
 * singletons such as PersintentDataHandler.current are read after runs, so they reflect the latest
 * game.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Goes from the home screen through nickname entry into a round, typing the name Ann.
    /// </summary>
    private static void Ready(Play play)
    {
        play.Run("click Bt_Start", "input Input_Nickname Ann", "click Bt_Ready");
    }

    // Asserts that look prints each line.
    private static string[] Has(Play play, params string[] lines)
    {
        var look = play.Look();
        foreach (var line in lines)
        {
            // Assert.Contains on a string array compares whole elements, so each expected line
            // must equal a printed line exactly, not just part of one.
            Assert.Contains(line, look);
        }
        return look;
    }

    private static string Shown(Play play, string prefix)
    {
        // Single throws unless exactly one line starts with the prefix, so callers also check that
        // only one flag, story label or help page is shown.
        return play.Look().Single(x => x.StartsWith(prefix));
    }

    private static bool Taps(Play play, string name)
    {
        // Matches by prefix, so any longer name that begins the same way also counts as tappable.
        return play.Look().Any(x => x.StartsWith("tap " + name));
    }

    // Ends the round as its timer does, with known figures.
    private static void End(Play play, RoundStats stats)
    {
        // Quit comes first to stop the round in play before GameOverAction receives the given
        // stats; the 0.1 s wait lets the game run on before callers look.
        var game = play.Find<GameManager>();
        game.Quit();
        game.GameOverAction(stats);
        play.Run("wait 0.1");
    }

    private static void Until(Func<bool> done, Action step)
    {
        // Runs step until done returns true or 400 steps have run; it never fails on its own, so
        // callers assert the condition afterwards.
        for (int i = 0; i < 400 && !done(); i++)
        {
            step();
        }
    }

    // Taps n birds that score at one tap: no Frankie, no armour.
    private static void Hit(Play play, int n)
    {
        // Each pass either touches one bird and counts it off n, or waits 0.1 s when none fits;
        // the 100-pass cap ends the loop even if fewer than n birds were hit.
        for (int i = 0; n > 0 && i < 100; i++)
        {
            var look = play.Look();
            // A bird's name is the second word of its tap line, e.g. "tap Ed_1 …" gives "Ed_1";
            // GO_ objects such as the snail and clock are left out, and FirstOrDefault skips a
            // bird that also has a line like "Ed_1_Armor: armor".
            var bird = look.Where(x => x.StartsWith("tap ") && !x.Contains("Frankie") && !x.Contains(" GO_"))
                .Select(x => x.Split(' ')[1]).FirstOrDefault(x => !look.Contains(x + "_Armor: armor"));
            play.Run(bird == null ? "wait 0.1" : "touch " + bird);
            n -= bird == null ? 0 : 1;
        }
    }

    [Fact]
    public void LanguagePicker()
    {
        var play = new Play(firstStart: true);
        // Select is lazy: the clicks run only when Assert.Equal enumerates flags, and each element
        // clicks one button and then reads the single flag sprite.
        var flags = "Prev Prev Next Next Next".Split(' ').Select(x => { play.Run("click Bt_" + x); return Shown(play, "Sprite_Flag"); });
        // From the starting flag, two Prevs give es then fr, and three Nexts walk back through es
        // and en to cs.
        Assert.Equal(new[] { "es", "fr", "es", "en", "cs" }.Select(x => "Sprite_Flag: flag_" + x + ".jpg"), flags);
        play.Run("click Bt_Continue");
        // After Continue, the story appears in the chosen language, Czech here.
        Assert.StartsWith("Label_Story: Kdysi", Shown(play, "Label_Story"));
        play.Host.End();
        // A new Play given the same prefs path writes no file of its own, so it starts from what
        // the first game saved: the home screen and Czech.
        Has(new Play(prefsPath: play.PrefsPath), "scene Main", "layer 0");
        Assert.Equal("Czech", Localization.language);
    }

    [Fact]
    public void Story()
    {
        var play = new Play(firstStart: true);
        // With no flag change, Continue leads to the story in English.
        play.Run("click Bt_Continue");
        Assert.StartsWith("Label_Story: Long ago", Shown(play, "Label_Story"));
        play.Run("click GO_Bt_Next");
        Assert.StartsWith("Label_Story: Then a flock", Shown(play, "Label_Story"));
        play.Run("click GO_Bt_Prev");
        Assert.StartsWith("Label_Story: Long ago", Shown(play, "Label_Story"));
        // Back on the first page, no page image line and no Prev button are listed.
        Assert.DoesNotContain(play.Look(), x => x.StartsWith("GO_Page_") || x.StartsWith("GO_Bt_Prev"));
        // Two Nexts reach the third page, shown as story_2.
        play.Run("click GO_Bt_Next", "click GO_Bt_Next");
        Has(play, "GO_Page_2: story_2");
        // Next on the last page leaves the story for the home screen and logs the Home analytics
        // screen.
        Assert.Contains("Analytics: screen Home", play.Run("click GO_Bt_Next", "wait 0.5"));
        Has(play, "scene Main", "layer 0");
    }

    [Fact]
    public void MainMenuStartUp()
    {
        // The stored prefs turn sounds off, set the name Ann, give a two-row score table and
        // unlock Beginner, all read at start.
        var play = new Play(strings: "\"Settings_sounds\":\"False\",\"Game_LastPlaylerName\":\"Ann\",\"Game_Score\":\"ann|900;bob|500\",\"Game_Achievements\":\"Beginner=True\"");
        Assert.Contains("Analytics: screen Home", play.Run());
        Has(play, "layer 0", "music Menu");
        Assert.False(AudioManager.instance.Sfx);
        // Index 1 is the second stored entry, bob|500, so the table keeps its stored order.
        Assert.Equal(500, PersintentDataHandler.current.Score[1].Score);
        Assert.True(PersintentDataHandler.current.Achievements.Beginner);
        play.Run("click Bt_Start");
        // With a stored name, Start shows that name and the Ready button straight away.
        Has(play, "Label_Nickname: Ann", "Bt_Ready: button");
    }

    [Fact]
    public void Settings()
    {
        var play = new Play();
        // Turns music and sounds off; the menu music keeps playing while settings are open and
        // stops only after Back.
        play.Run("click Bt_Settings", "click Bt_Music", "click Bt_Sounds");
        Has(play, "music Menu");
        play.Run("click Bt_Back");
        Assert.DoesNotContain("music Menu", Has(play, "layer 0"));
        Assert.False(AudioManager.instance.Sfx);
        // Reopening the same prefs starts without menu music, and toggling both again brings music
        // and sound effects back.
        var again = new Play(prefsPath: play.PrefsPath);
        Assert.DoesNotContain("music Menu", again.Look());
        again.Run("click Bt_Settings", "click Bt_Music", "click Bt_Sounds", "click Bt_Back");
        Has(again, "music Menu");
        Assert.True(AudioManager.instance.Sfx);
    }

    [Fact]
    public void Help()
    {
        var play = new Play();
        Assert.Contains("Analytics: screen Help", play.Run("click Bt_Help"));
        Assert.Equal("GO_Help_Page_0: help_0", Shown(play, "GO_Help_Page_"));
        // Pages wrap: Prev from the first help page shows the last one, help_2, and two Nexts go
        // round through help_0 to help_1.
        play.Run("click Bt_Help_Prev");
        Assert.Equal("GO_Help_Page_2: help_2", Shown(play, "GO_Help_Page_"));
        play.Run("click Bt_Help_Next", "click Bt_Help_Next");
        Assert.Equal("GO_Help_Page_1: help_1", Shown(play, "GO_Help_Page_"));
    }

    [Fact]
    public void AchievementsScreen()
    {
        var play = new Play(strings: "\"Game_Achievements\":\"Beginner=True\"");
        Assert.Contains("Analytics: screen Achievements", play.Run("click Bt_Achievements"));
        // An unlocked achievement shows its own sprite; a locked one shows the locked sprite and
        // has no share button.
        Assert.DoesNotContain("Bt_Share_Scout: button", Has(play, "layer 8", "Ach_Beginner: achievement-beginner", "Ach_Scout: achievement-locked"));
        play.Run("click Bt_Achievements_Prev");
        // Prev turns to another page, where Beginner is absent and Genius is shown locked.
        Assert.DoesNotContain("Ach_Beginner: achievement-beginner", Has(play, "Ach_Genius: achievement-locked"));
        play.Run("click Bt_Achievements_Next", "click Bt_Share_Beginner");
        // Sharing posts after a wait, and the screen stays on layer 8 with the success message.
        Assert.Contains("achievements/Beginner posted", play.Run("wait 1"));
        Has(play, "layer 8", "Label_Message: Achievements posted!");
    }

    [Fact]
    public void Nickname()
    {
        var play = new Play();
        // EnterName selects the name field; Ready stays hidden until a name is given.
        play.Run("click Bt_Start", "click Bt_EnterName");
        Assert.DoesNotContain("Bt_Ready: button", play.Look());
        Assert.True(play.Find<AppManager>().Input_Nickname.isSelected);
        play.Run("input Input_Nickname Ann");
        // Once a name is typed, the label and Ready show and EnterName goes away.
        Assert.DoesNotContain("Bt_EnterName: button", Has(play, "Label_Nickname: Ann", "Bt_Ready: button"));
        // The last input gives no text, and the label and saved name stay Bob.
        play.Run("click Bt_ChangeName", "input Input_Nickname Bob", "input Input_Nickname");
        Has(play, "Label_Nickname: Bob");
        Assert.Equal("Bob", PlayerPrefs.GetString("Game_LastPlaylerName"));
    }

    [Fact]
    public void Round()
    {
        var play = new Play();
        var spawner = play.Find<Spawner>();
        // Every bird comes armoured and no snail or clock spawns, so the first score needs two
        // taps on one bird.
        spawner.ArmorChancePercent = 100;
        spawner.SlowTimeChancePercent = spawner.ExtraTimeChancePercent = 0;
        Ready(play);
        var first = Has(play, "layer 5", "music Round").First(x => x.StartsWith("tap "));
        play.Run("wait 3.5");
        // Left untapped for 3.5 s, the first bird is gone and the shout reads Wake up.
        Assert.DoesNotContain(first, Has(play, "Label_Shout: Wake up"));
        play.Run("wait 2");
        // Strips the suffix from the armour line, e.g. "Ed_1_Armor: armor" gives "Ed_1".
        var bird = play.Look().First(x => x.EndsWith("_Armor: armor")).Replace("_Armor: armor", "");
        play.Run("touch " + bird);
        // The first touch removes the armour but scores nothing.
        Assert.DoesNotContain(bird + "_Armor: armor", Has(play, "Label_RoundScore: 0"));
        // From here new birds come without armour, so Hit finds one-tap birds; the second touch
        // scores this bird, and four more hits make a combo of five.
        spawner.ArmorChancePercent = 0;
        play.Run("touch " + bird);
        Hit(play, 4);
        Has(play, "Label_Shout: Nice", "Label_Combo: x5", "Label_ComboPoints: +5");
        var score = play.Find<ScoreManager>().Score;
        // A touch at screen coordinates that hit no bird breaks the combo; 2.5 s later the round
        // score has gained the +5 bonus and the combo is back to x0.
        play.Run("touch 768 2000", "wait 2.5");
        Has(play, "Label_RoundScore: " + (score + 5), "Label_Combo: x0", "Label_Shout: Combo lost");
        // Later the shout turns to Hurry up while the looping sound plays; 4 s on, the result
        // screen (layer 9) shows and the loop stops.
        play.Run("wait 21");
        Has(play, "layer 5", "Label_Shout: Hurry up");
        Assert.True(AudioManager.instance.LoopSfxSource.isPlaying);
        play.Run("wait 4");
        Has(play, "layer 9");
        Assert.False(AudioManager.instance.LoopSfxSource.isPlaying);
    }

    [Fact]
    public void RoundBonuses()
    {
        var play = new Play();
        var spawner = play.Find<Spawner>();
        // The snail and clock spawn whenever they get the chance.
        spawner.SlowTimeChancePercent = spawner.ExtraTimeChancePercent = 100;
        Ready(play);
        // The start is taken GameHost.SettleTime back from now, and the final range check measures
        // the round's whole length from this point.
        var start = Time.time - GameHost.SettleTime;
        // The speed of the first point type's first animation root shows whether slow time is on.
        var eyes = spawner.PointsStack[0].AnimationRoots[0];
        // Keeps touching the snail until its tap line is gone, which halves the speed; 3.5 s later
        // the speed is back to 1.
        Until(() => !Taps(play, "GO_Snail"), () => play.Run("touch GO_Snail"));
        Assert.Equal(0.5f, eyes.speed);
        play.Run("wait 3.5");
        Assert.Equal(1f, eyes.speed);
        // Waits for a second snail, which walks off untapped after MainScene.SnailWalkTime,
        // leaving one slow time counted.
        Until(() => Taps(play, "GO_Snail"), () => play.Run("wait 0.1"));
        Assert.True(Taps(play, "GO_Snail"));
        play.Run("wait " + MainScene.SnailWalkTime);
        Assert.False(Taps(play, "GO_Snail"));
        Assert.Equal(1, spawner.RoundStats.SlowTime);
        // Hits one bird at a time until a clock appears, then touches the clock until it is gone,
        // which counts one extra time.
        Until(() => Taps(play, "GO_Clock"), () => Hit(play, 1));
        Until(() => !Taps(play, "GO_Clock"), () => play.Run("touch GO_Clock"));
        Assert.Equal(1, spawner.RoundStats.ExtraTime);
        // Waits for the round screen to close; the elapsed window bounds the round with both
        // bonuses taken.
        Until(() => !play.Look().Contains("layer 5"), () => play.Run("wait 0.1"));
        Assert.InRange(Time.time - start, 32.3f, 32.8f);
    }

    [Fact]
    public void ResultScreen()
    {
        // Ten stored rows, p1|100 up to p10|1000, so the table is full.
        var play = new Play(strings: "\"Game_Score\":\"" + string.Join(";", Enumerable.Range(1, 10).Select(i => "p" + i + "|" + i * 100)) + "\"");
        Ready(play);
        // These counts earn five achievements, shown in slots 0 to 4 in the order checked below.
        End(play, new RoundStats { Score = 900, PointType0 = 60, PointType1 = 60, PointType2 = 40, PointType3 = 10 });
        var look = Has(play, "layer 9", "Label_Score2: Score: 900", "Label_P3: x10", "GO_CelebrateParticles: confetti", "GO_ScoreBird_0: bird-happy");
        Assert.Equal(new[] { "beginner", "redhood", "frogprince", "shadowlord", "goldminer" }.Select((x, i) => "Sprite_Achievement_" + i + ": achievement-" + x),
            look.Where(x => x.StartsWith("Sprite_Achievement_")));
        // The score 900 ties p9 and goes in below it.
        Assert.StartsWith("p10|1000;p9|900;ann|900;p8|800;", PlayerPrefs.GetString("Game_Score"));
        // Splitting the log on " posted" gives one more part than there are posts, so this counts
        // six posts.
        Assert.Equal(6, play.Run("click Bt_ShareAchivements", "wait 6.5").Split(" posted").Length - 1);
        Has(play, "Label_Message: Achievements posted!");
        // The first Continue shows no interstitial.
        Assert.DoesNotContain("Ad: interstitial shown", play.Run("click Bt_Continue"));
        Has(play, "layer 6", "Label_Score: Score: 900");
        // Three more rounds of 100 each show the laughing bird and no confetti; only the Continue
        // after the fourth round shows the interstitial.
        for (int round = 2; round <= 4; round++)
        {
            play.Run("click Bt_Retry", "click Bt_Ready");
            End(play, new RoundStats { Score = 100 });
            Assert.DoesNotContain("GO_CelebrateParticles: confetti", Has(play, "GO_ScoreBird_2: bird-laugh"));
            Assert.Equal(round == 4, play.Run("click Bt_Continue").Contains("Ad: interstitial shown"));
        }
    }

    [Fact]
    public void ScoreScreen()
    {
        var play = new Play();
        Ready(play);
        End(play, new RoundStats { Score = 900 });
        // Continue then Retry opens the name screen (layer 7) with Ready.
        play.Run("click Bt_Continue", "click Bt_Retry");
        Has(play, "layer 7", "Bt_Ready: button");
        play.Run("click Bt_Ready");
        End(play, new RoundStats { Score = 700 });
        // The Facebook button posts the latest score, 700, and the message shows on layer 6.
        play.Run("click Bt_Continue", "click Bt_Facebook");
        Assert.Contains("Facebook: score 700 posted", play.Run("wait 1"));
        Has(play, "layer 6", "Label_Message: Score posted!");
        // Highscore2 opens the table from the score screen; Back returns to the score screen, and
        // a second Back goes home with the wire birds tappable again.
        play.Run("click Bt_Highscore2");
        Has(play, "layer 3", "Label_Row0_Score: 900", "Label_Row1_Score: 700");
        play.Run("click Bt_Back");
        Has(play, "layer 6");
        play.Run("click Bt_Back");
        Assert.DoesNotContain("GO_CelebrateParticles: confetti", Has(play, "layer 0", "music Menu"));
        Assert.True(Taps(play, "WireBird_0"));
    }

    [Fact]
    public void HighScoreTable()
    {
        var play = new Play(strings: "\"Game_LastPlaylerName\":\"Ann\",\"Game_Score\":\"ann|900;bob|500\"");
        play.Run("click Bt_Highscore");
        // The table opens on the local view with the stored rows.
        Has(play, "layer 3", "GO_Highscore_Local: Local", "Label_Row1_Name: bob");
        Assert.Contains("Analytics: screen FriendsChart", play.Run("click Bt_HighscoreFriends"));
        // Friends' scores load after a wait and fill all ten rows, Row0 to Row9.
        Assert.Contains("Facebook: friends' scores loaded", play.Run("wait 1"));
        Has(play, "GO_Highscore_Friends: Friends", "Label_Row0_Name: friend1", "Label_Row9_Score: 410");
        play.Run("click Bt_Back");
        // Back from the friends view returns to the local view, which holds only the two stored
        // rows; a second Back reaches home.
        Assert.DoesNotContain(Has(play, "layer 3", "GO_Highscore_Local: Local", "Label_Row0_Name: ann"), x => x.StartsWith("Label_Row2") || x.StartsWith("GO_Highscore_Friends"));
        play.Run("click Bt_Back");
        Has(play, "layer 0");
    }

    [Fact]
    public void Leaving()
    {
        var play = new Play();
        Ready(play);
        // In a round, one Quit tap keeps the round; the second leaves it, and only wire birds stay
        // tappable.
        play.Run("click Bt_QuitGame");
        Has(play, "layer 5");
        play.Run("click Bt_QuitGame");
        Assert.DoesNotContain(Has(play, "layer 0", "music Menu"), x => x.StartsWith("tap ") && !x.StartsWith("tap WireBird"));
        // Before a round, one Quit tap returns home.
        play.Run("click Bt_Start", "click Bt_QuitGame");
        Has(play, "layer 0");
        // Escape on settings or on the name screen goes back home without ending the host; Escape
        // on the home screen ends it.
        play.Run("click Bt_Settings", "key Escape 0.5");
        Has(play, "layer 0");
        Assert.False(play.Host.Ended);
        play.Run("click Bt_Start", "wait 0.2", "key Escape");
        Has(play, "layer 0");
        play.Run("wait 0.2", "key Escape");
        Assert.True(play.Host.Ended);
    }

    [Fact]
    public void HomeScene()
    {
        var play = new Play();
        play.Run("wait 20");
        // Left alone for 20 s, at least two wire birds have HelloTrigger set.
        Assert.True(play.Find<EnviromentManager>().Animators_BirdsOnWire.Count(x => x.GetBool("HelloTrigger")) >= 2);
        // Mi Re Fa (wrong), then the tune Mi Re Do Re Mi Mi Mi.
        play.Run("touch WireBird_2", "touch WireBird_1", "touch WireBird_3");
        play.Run("touch WireBird_2", "touch WireBird_1", "touch WireBird_0", "touch WireBird_1", "touch WireBird_2", "touch WireBird_2");
        // The last Mi completes the tune and unlocks Genius, which is shown and saved.
        play.Run("touch WireBird_2");
        Has(play, "Label_Message: Genius", "Sprite_Message: achievement-genius");
        Assert.Contains("Genius=True", PlayerPrefs.GetString("Game_Achievements"));
    }

    [Fact]
    public void SocialRequests()
    {
        var play = new Play();
        play.Run("click Bt_Highscore", "click Bt_HighscoreInvite");
        // While inviting, a loading label with Cancel shows and Back is hidden.
        Assert.DoesNotContain("Bt_Back: button", Has(play, "Label_Loading: Sending the invitation...", "Bt_LoadingCancel: button"));
        // Cancelling logs the cancel, sends nothing and brings Back again.
        var log = play.Run("click Bt_LoadingCancel", "wait 2");
        Assert.Contains("Facebook: request cancelled", log);
        Assert.DoesNotContain("invitation sent", log);
        Has(play, "Bt_Back: button");
        // With FailRequests on, the invite shows its error message and sprite.
        play.Find<FbManager>().FailRequests = true;
        play.Run("click Bt_HighscoreInvite", "wait 1");
        Has(play, "Label_Message: Sending the invitation failed.", "Sprite_Message: message-error");
        play.Find<FbManager>().FailRequests = false;
        // Five successful invites follow: the first four show the sent message and the fifth shows
        // the Journalist unlock instead, so the cancelled and failed invites were not counted.
        for (int i = 1; i <= 5; i++)
        {
            play.Run("click Bt_HighscoreInvite", "wait 1");
            Has(play, i < 5 ? "Label_Message: Invitation sent!" : "Label_Message: Journalist");
        }
        Has(play, "Sprite_Message: achievement-journalist");
    }
}
