/*
 * Builds the Main scene's object tree in code and hands each manager its objects and peers through
 * public fields. Build first creates the shared services and the managers and sets their
 * references to each other. It then makes one panel per GUI layer number and fills it with named
 * buttons, labels and sprites, and ends by calling BuildRound for the round's pooled birds,
 * bonuses and spawn points and BuildHome for the birds on the wire. The object names matter:
 * GameHost finds visible objects by name for its click, input and touch commands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The Main scene: the managers joined as their fields say, the GUI layers, the round's birds and
/// bonuses, and the home screen's birds on the wire.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Seconds the snail stays shown before the event set up in BuildRound fires; at GameHost's
    /// 0.05 s frame step that is about 120 frames.
    /// </summary>
    public const float SnailWalkTime = 6f;

    /// <summary>
    /// Bird names in the same order as the spawner's PointsTypes (Ed, Bob, Beckie, Frankie), so
    /// each pooled point's Birds, AnimationRoots and armors line up index by index with those
    /// types.
    /// </summary>
    private static readonly string[] _birdNames = { "Ed", "Bob", "Beckie", "Frankie" };

    /// <param name="failRequests">The social network stand-in fails every request.</param>
    public static void Build(bool failRequests)
    {
        // The event list in SceneKit is static and shared by both scenes, so clearing it drops the
        // Prelude's events, which would otherwise keep checking that scene's objects on every
        // frame.
        SceneKit.ClearAnimationEvents();
        var camera = SceneKit.Add<Camera>("Main Camera");
        // Sits ten units back from the z = 0 plane, where Tappable and the spawn points place the
        // world objects that touches and Look project to the screen.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        SceneKit.Audio();
        SceneKit.Add<PersintentDataHandler>("PersintentDataHandler");
        SceneKit.Add<GoogleAnalytics>("GoogleAnalytics");
        var ui = SceneKit.Add<UIRoot>("UI Root");
        ui.activeHeight = 2048;
        var root = ui.gameObject;

        // Each manager gets its own named object. The references between them are set further
        // down, once all exist, because some pairs point at each other, such as GameManager with
        // Spawner and GameManager with ScoreManager.
        var app = SceneKit.Add<AppManager>("AppManager");
        var game = SceneKit.Add<GameManager>("GameManager");
        var score = SceneKit.Add<ScoreManager>("ScoreManager");
        var shouts = SceneKit.Add<ShoutsManager>("ShoutsManager");
        var gameUI = SceneKit.Add<GameUIManager>("GameUIManager");
        var spawner = SceneKit.Add<Spawner>("Spawner");
        var environment = SceneKit.Add<EnviromentManager>("EnviromentManager");
        var messages = SceneKit.Add<MessagesManager>("MessagesManager");
        var achievements = SceneKit.Add<AchievementsManager>("AchievementsManager");
        var back = SceneKit.Add<BackButton>("BackButton");
        app.AdsManager = SceneKit.Add<AdsManager>("AdsManager");
        // AppManager and BackButton share the same FbManager.
        app.FbManager = back.FbManager = SceneKit.Add<FbManager>("FbManager");
        // Twelve friend scores in descending order, named by position: index 0 becomes friend1
        // with 1500, and index 11 becomes friend12 with 190.
        app.FbManager.Scores = new[] { 1500, 1320, 1210, 1100, 980, 870, 760, 640, 520, 410, 300, 190 }
            .Select((x, i) => new PlayerScore { Name = "friend" + (i + 1), Score = x }).ToList();
        app.FbManager.FailRequests = failRequests;
        var layers = SceneKit.Add<GuiLayers>("GuiLayers");
        var layer = new Dictionary<int, List<GameObject>>();
        // Creates a layer's panel under the UI root and starts that layer's object list with it.
        // It assigns rather than appends, so each layer number must be used once, and it must come
        // before the Back and Quit buttons are added to that list further down.
        System.Func<int, string, GameObject> panel = (n, name) =>
        {
            var go = SceneKit.Make(name, root);
            layer[n] = new List<GameObject> { go };
            return go;
        };

        app.GameManager = score.GameManager = game;
        app.ScoreManager = game.ScoreManager = shouts.ScoreManager = spawner.ScoreManager = score;
        app.EnviromentManager = environment;
        app.MessagesManager = environment.MessagesManager = messages;
        app.AchievementsManager = environment.AchievementsManager = achievements;
        back.AppManager = app;
        game.ShoutsManager = score.ShoutsManager = shouts;
        game.GameUIManager = score.GameUIManager = shouts.GameUIManager = gameUI;
        game.Spawner = spawner;
        spawner.GameManager = game;
        game.State = GameState.Stoped;

        // Home (0).
        var home = panel(0, "GO_Home");
        // GameHost's click command takes the first visible object with the given name, so button
        // names must stay unique among objects that are visible at the same time.
        app.Bt_Title = SceneKit.Button("Bt_Title", home);
        app.Bt_Start = SceneKit.Button("Bt_Start", home);
        app.Bt_Settings = SceneKit.Button("Bt_Settings", home);
        app.Bt_Highscore = SceneKit.Button("Bt_Highscore", home);
        app.Bt_Help = SceneKit.Button("Bt_Help", home);
        app.Bt_Achievements = SceneKit.Button("Bt_Achievements", home);

        // Settings (1): the switch knobs stand at 350 when on, 120 when off.
        var settings = panel(1, "GO_Settings");
        app.Bt_Sounds = SceneKit.Button("Bt_Sounds", settings);
        app.Bt_Music = SceneKit.Button("Bt_Music", settings);
        // The knobs are children of their buttons, so hiding the settings panel hides them too.
        app.TR_Sounds = SceneKit.Make("TR_Sounds", app.Bt_Sounds.gameObject).transform;
        app.TR_Music = SceneKit.Make("TR_Music", app.Bt_Music.gameObject).transform;

        // Help (2).
        var help = panel(2, "GO_Help");
        // Three pages named GO_Help_Page_0 to GO_Help_Page_2 with sprites help_0 to help_2; only
        // page 0 starts active.
        app.GO_Help_Pages = Enumerable.Range(0, 3).Select(i => SceneKit.Sprite("GO_Help_Page_" + i, help, "help_" + i, i == 0).gameObject).ToList();
        app.Bt_Help_Next = SceneKit.Button("Bt_Help_Next", help);
        app.Bt_Help_Prev = SceneKit.Button("Bt_Help_Prev", help);

        // High score (3): ten rows shared by the local and the friends' table.
        var highscore = panel(3, "GO_Highscore");
        app.GO_Highscore_Local = SceneKit.Label("GO_Highscore_Local", highscore, "Local").gameObject;
        app.GO_Highscore_Friends = SceneKit.Label("GO_Highscore_Friends", highscore, "Friends").gameObject;
        // Only the local title shows at first.
        app.GO_Highscore_Friends.SetActive(false);
        app.GO_Highscore_Empty = SceneKit.Label("GO_Highscore_Empty", highscore, "No scores yet").gameObject;
        // The ten rows start inactive, so their labels stay out of Look and out of the name lookup
        // until they are switched on. Each row's children are named by index: row 3 gets
        // Label_Row3_Name, Label_Row3_Score and GO_Row3_Own.
        app.ScoreEntries = Enumerable.Range(0, 10).Select(i =>
        {
            var entry = SceneKit.Add<ScoreEntry>("ScoreEntry_" + i, highscore, false);
            entry.Label_Name = SceneKit.Label("Label_Row" + i + "_Name", entry.gameObject);
            entry.Label_Score = SceneKit.Label("Label_Row" + i + "_Score", entry.gameObject);
            entry.GO_Own = SceneKit.Sprite("GO_Row" + i + "_Own", entry.gameObject, "row-own").gameObject;
            return entry;
        }).ToList();
        app.Bt_HighscoreFriends = SceneKit.Button("Bt_HighscoreFriends", highscore);
        app.Bt_HighscoreInvite = SceneKit.Button("Bt_HighscoreInvite", highscore);

        // Round (5).
        var round = panel(5, "GO_GameUI");
        gameUI.TimeUIGO = round;
        gameUI.TimeLabel = SceneKit.Label("Label_Time", round, "30");
        gameUI.ScoreLabel = SceneKit.Label("Label_RoundScore", round, "0");
        gameUI.ScoreAnimator = gameUI.ScoreLabel.gameObject.AddComponent<Animator>();
        gameUI.ComboLabel = SceneKit.Label("Label_Combo", round);
        gameUI.ComboPointsLabel = SceneKit.Label("Label_ComboPoints", round);
        gameUI.ComboSprite = SceneKit.Sprite("Sprite_ComboMeter", round, "combo-meter");
        gameUI.ShoutGO = SceneKit.Make("GO_Shout", round);
        gameUI.ShoutLabel = SceneKit.Label("Label_Shout", gameUI.ShoutGO);
        gameUI.ShoutAnimator = gameUI.ShoutGO.AddComponent<Animator>();
        gameUI.Font_Positive = SceneKit.Add<UIFont>("Font_Positive", round);
        gameUI.Font_Negative = SceneKit.Add<UIFont>("Font_Negative", round);

        // Score screen (6).
        var scoreScreen = panel(6, "GO_ScoreScreen");
        app.Label_Score = SceneKit.Label("Label_Score", scoreScreen);
        app.Bt_Retry = SceneKit.Button("Bt_Retry", scoreScreen);
        app.Bt_Highscore2 = SceneKit.Button("Bt_Highscore2", scoreScreen);
        app.Bt_Facebook = SceneKit.Button("Bt_Facebook", scoreScreen);

        // Pre-round (7): the nickname input's label is the nickname shown.
        var preRound = panel(7, "GO_PreRound");
        app.Bt_Ready = SceneKit.Button("Bt_Ready", preRound);
        // The enter-name button has no target and starts hidden, while the nickname group with its
        // change button is shown.
        app.Bt_EnterName = SceneKit.Button("Bt_EnterName", preRound, null, null, false);
        app.GO_Nickname = SceneKit.Make("GO_Nickname", preRound);
        app.Label_Nickname = SceneKit.Label("Label_Nickname", app.GO_Nickname);
        app.Bt_ChangeName = SceneKit.Button("Bt_ChangeName", app.GO_Nickname);
        // GameHost's input command sets this field's value to the rest of the line and then runs
        // its onSubmit delegates.
        app.Input_Nickname = SceneKit.Add<UIInput>("Input_Nickname", preRound);
        app.Input_Nickname.label = app.Label_Nickname;

        // Achievements (8): pages of achievement items, each with its share button.
        var achievementsPanel = panel(8, "GO_Achievements");
        // Three pages, and only the first starts active.
        app.GO_Achievements_Pages = Enumerable.Range(0, 3).Select(i => SceneKit.Make("GO_Achievements_Page_" + i, achievementsPanel, i == 0)).ToList();
        // Items fill the pages six at a time by index: i / 6 gives page 0 for items 0 to 5 and
        // page 1 for item 7. Three pages therefore hold at most 18 names; a longer
        // Achievements.Names would index past the page list. Share buttons are named Bt_Share_
        // plus the name and get no target here.
        achievements.Items = Achievements.Names.Select((name, i) =>
        {
            var item = SceneKit.Add<AchievementItem>("Ach_" + name, app.GO_Achievements_Pages[i / 6]);
            item.Name = name;
            item.Sprite_Achievement = item.gameObject.AddComponent<UISprite>();
            item.Bt_Share = SceneKit.Button("Bt_Share_" + name, item.gameObject);
            return item;
        }).ToList();
        app.Bt_Achievements_Next = SceneKit.Button("Bt_Achievements_Next", achievementsPanel);
        app.Bt_Achievements_Prev = SceneKit.Button("Bt_Achievements_Prev", achievementsPanel);

        // Result (9): the round's figures and five slots for the achievements earned.
        var result = panel(9, "GO_Result");
        app.Label_Score2 = SceneKit.Label("Label_Score2", result);
        app.Label_P0 = SceneKit.Label("Label_P0", result);
        app.Label_P1 = SceneKit.Label("Label_P1", result);
        app.Label_P2 = SceneKit.Label("Label_P2", result);
        app.Label_P3 = SceneKit.Label("Label_P3", result);
        app.Label_SlowTime = SceneKit.Label("Label_SlowTime", result);
        app.Label_ExtraTime = SceneKit.Label("Label_ExtraTime", result);
        app.Label_Armor = SceneKit.Label("Label_Armor", result);
        app.Label_MaxCombo = SceneKit.Label("Label_MaxCombo", result);
        app.GO_NoAchievs = SceneKit.Label("GO_NoAchievs", result, "No achievements").gameObject;
        app.Bt_ShareAchivements = SceneKit.Button("Bt_ShareAchivements", result);
        // Five result slots, Sprite_Achievement_0 to Sprite_Achievement_4, start with the empty
        // achievement sprite.
        app.Sprites_Achivements = Enumerable.Range(0, 5).Select(i => SceneKit.Sprite("Sprite_Achievement_" + i, result, "achievement-empty")).ToList();
        app.Bt_Continue = SceneKit.Button("Bt_Continue", result);

        // Back stands on several layers, quit on the round and the pre-round screen.
        app.Bt_Back = SceneKit.Button("Bt_Back", root);
        // Every index used here already has a panel. An index without one would throw, since
        // layer[n] reads a key that only panel creates. The single Back object is listed in each
        // of these layers.
        new[] { 1, 2, 3, 6, 8 }.ToList().ForEach(n => layer[n].Add(app.Bt_Back.gameObject));
        app.Bt_QuitGame = SceneKit.Button("Bt_QuitGame", root);
        new[] { 5, 7 }.ToList().ForEach(n => layer[n].Add(app.Bt_QuitGame.gameObject));
        // Each dictionary entry becomes one GuiLayer; no panel uses number 4, so no GuiLayer has
        // that number.
        layers.Layers = layer.Select(x => new GuiLayer { Layer = x.Key, Objects = x.Value }).ToList();

        // Outside the layers: the birds and celebration of the result, the loading overlay and
        // the messages.
        app.GO_ScoreBirds = Enumerable.Range(0, 4).Select(i => SceneKit.Sprite("GO_ScoreBird_" + i, root, i < 2 ? "bird-happy" : "bird-laugh", false).gameObject).ToList();
        // The animators are made from GO_ScoreBirds in order, so index k in both lists is the same
        // bird.
        app.Animators_ScoreBirds = app.GO_ScoreBirds.Select(x => x.AddComponent<Animator>()).ToList();
        app.GO_CelebrateParticles = SceneKit.Sprite("GO_CelebrateParticles", root, "confetti", false).gameObject;
        app.GO_CelebrateParticles.AddComponent<StartEmissionOnEnabled>();
        var confetti = SceneKit.Make("Confetti", app.GO_CelebrateParticles);
        confetti.AddComponent<ParticleSystem>();
        confetti.AddComponent<SetParticleSortingLayer>().sortingLayerName = "UI";

        app.GO_Loading = SceneKit.Make("GO_Loading", root, false);
        app.Label_Loading = SceneKit.Label("Label_Loading", app.GO_Loading);
        app.Bt_LoadingCancel = SceneKit.Button("Bt_LoadingCancel", app.GO_Loading);

        messages.GO_Message = SceneKit.Make("GO_Message", root, false);
        messages.Label_Message = SceneKit.Label("Label_Message", messages.GO_Message);
        // The icon has no sprite name, so Look prints nothing for it until one is set.
        messages.Sprite_Icon = SceneKit.Sprite("Sprite_Message", messages.GO_Message, null);

        // Round and home objects are built last, because both receive managers created above.
        BuildRound(game, score, shouts, spawner, environment);
        BuildHome(environment, ui);
    }

    /// <summary>
    /// The round: combo tiers with their shouts, bird types, the pooled birds, hit bursts, the
    /// snail and the clock, and the spawn points.
    /// </summary>
    private static void BuildRound(GameManager game, ScoreManager score, ShoutsManager shouts, Spawner spawner, EnviromentManager environment)
    {
        // The backdrop has no parent, so it lies outside the UI root, and it starts hidden.
        game.Enviroment = SceneKit.Sprite("GO_Enviroment", null, "round-backdrop", false).gameObject;
        SceneKit.Add<SpawnerSpaceResolver>("SpawnerSpaceResolver").Spawner = spawner;

        // The shouts sit under one inactive root, which keeps them hidden and out of Look's
        // output.
        var shoutRoot = SceneKit.Make("Shouts", null, false);
        // Builds a group holding a single shout under that root, named from its text; the lost
        // group's shout becomes Shout_Combo lost.
        System.Func<string, string, ShoutType, ShoutGroup> group = (key, text, type) =>
        {
            var shout = SceneKit.Add<Shout>("Shout_" + text, shoutRoot);
            shout.Text = text;
            shout.Type = type;
            return new ShoutGroup { Key = key, Shouts = new List<Shout> { shout } };
        };
        // Combo thresholds 5, 10, 20, 30 and 50 carry multipliers 1 to 5, listed in ascending
        // combo order.
        score.ComboMultipliers = new List<ComboMultiplier>
        {
            new ComboMultiplier { Combo = 5, Multiplier = 1 },
            new ComboMultiplier { Combo = 10, Multiplier = 2 },
            new ComboMultiplier { Combo = 20, Multiplier = 3 },
            new ComboMultiplier { Combo = 30, Multiplier = 4 },
            new ComboMultiplier { Combo = 50, Multiplier = 5 }
        };
        // The lost group comes first, followed by four tiers keyed Tier1 to Tier4.
        shouts.ComboShouts = new List<ShoutGroup>
        {
            group("Lost", "Combo lost", ShoutType.Negative),
            group("Tier1", "Nice", ShoutType.Positive),
            group("Tier2", "Great", ShoutType.Positive),
            group("Tier3", "Awesome", ShoutType.Positive),
            group("Tier4", "Unstoppable", ShoutType.Positive)
        };
        shouts.OtherShouts = new List<ShoutGroup>
        {
            group("Idle", "Wake up", ShoutType.Negative),
            group("HurryUp", "Hurry up", ShoutType.Negative)
        };

        // Frankie, of value 0, is the negative bird.
        spawner.PointsTypes = new List<PointSettings>
        {
            new PointSettings { SpriteName = "Ed", Value = 10, Chance = 35, ComboValue = 1 },
            new PointSettings { SpriteName = "Bob", Value = 10, Chance = 30, ComboValue = 1 },
            new PointSettings { SpriteName = "Beckie", Value = 20, Chance = 20, ComboValue = 1 },
            new PointSettings { SpriteName = "Frankie", Value = 0, Chance = 15, ComboValue = 0 }
        };
        // The four chances above add up to 100 (35 + 30 + 20 + 15), so each can be read as a
        // percentage. The distance is in world units, the same units as the 2.5 spacing of the
        // spawn points below.
        spawner.MinNeighborDistance = 1.5f;

        var points = SceneKit.Make("GO_Points");
        // Five pooled points, each carrying all four bird kinds named with the pool index, from
        // Ed_0 to Frankie_4. Every bird is a 1.2-unit tappable at its point's origin, with hit
        // reporting and an eye animator.
        spawner.PointsStack = Enumerable.Range(0, 5).Select(i =>
        {
            var point = SceneKit.Add<Point>("Point_" + i, points);
            point.Birds = _birdNames.Select(name =>
            {
                var bird = SceneKit.Tappable(name + "_" + i, point.gameObject, 0, 0, 1.2f);
                bird.AddComponent<HitNotificator>();
                bird.AddComponent<EyesAnimations>().EyesAnimator = bird.AddComponent<Animator>();
                return bird;
            }).ToList();
            // AnimationRoots and GO_Armors are built from Birds in order, so one index picks a
            // bird, its animator and its armor sprite.
            point.AnimationRoots = point.Birds.Select(x => x.GetComponent<Animator>()).ToList();
            point.GO_Armors = point.Birds.Select(x => SceneKit.Sprite(x.name + "_Armor", x, "armor").gameObject).ToList();
            return point;
        }).ToList();
        // Three pooled hit bursts, each with one ParticleSystem per bird name, such as
        // Burst_Beckie_2.
        spawner.ParticlesStack = Enumerable.Range(0, 3).Select(i =>
        {
            var particles = SceneKit.Add<HitParticles>("HitParticles_" + i, points);
            particles.Particles = _birdNames.Select(name => SceneKit.Add<ParticleSystem>("Burst_" + name + "_" + i, particles.gameObject)).ToList();
            return particles;
        }).ToList();

        var slowTime = SceneKit.Add<SlowTimePoint>("SlowTimePoint", points);
        // The snail is created inactive, and its animation event counts no time while the snail is
        // hidden.
        slowTime.GO_Snail = SceneKit.Tappable("GO_Snail", slowTime.gameObject, 0, 0, 1f, false);
        slowTime.AnimatinRoot = slowTime.GO_Snail.AddComponent<Animator>();
        slowTime.HitNotificator = slowTime.GO_Snail.AddComponent<HitNotificator>();
        slowTime.CollisionEnterNotificator = slowTime.GO_Snail.AddComponent<CollisionEnterNotificator>();
        // By SceneKit's rules, the collision event fires SnailWalkTime seconds after each showing
        // and resets when the snail is hidden. A snail hidden before 6 s have passed therefore
        // sends no collision.
        spawner.SlowTimePoint = slowTime;
        // The walking snail reaches the screen's edge and collides with it.
        SceneKit.OnShown(slowTime.GO_Snail, SnailWalkTime, () => slowTime.GO_Snail.SendMessage("OnCollisionEnter2D"));

        // Unlike the snail, the clock is active from the start, though it sits in the same points
        // group.
        spawner.ExtraTimePoint = SceneKit.Add<ExtraTimePoint>("ExtraTimePoint", points);
        var clock = SceneKit.Tappable("GO_Clock", spawner.ExtraTimePoint.gameObject, 0, 0, 1f);
        spawner.ExtraTimePoint.AnimationRoot = clock.AddComponent<Animator>();
        spawner.ExtraTimePoint.HitNotificator = clock.AddComponent<HitNotificator>();

        var spawnPoints = SceneKit.Make("GO_SpawnPoints");
        System.Func<string, float, float, Transform> spawnPoint = (name, x, y) =>
        {
            var t = SceneKit.Make(name, spawnPoints).transform;
            t.localPosition = new Vector3(x, y, 0);
            return t;
        };
        // Three ground points 2.5 units apart at y = -3, three wire points mirrored at y = 3, and
        // a single snail point half a unit below the ground row.
        spawner.SpawnPointsOnGround = new List<Transform> { spawnPoint("Ground_0", -2.5f, -3f), spawnPoint("Ground_1", 0, -3f), spawnPoint("Ground_2", 2.5f, -3f) };
        spawner.SpawnPointsOnWire = new List<Transform> { spawnPoint("Wire_0", -2.5f, 3f), spawnPoint("Wire_1", 0, 3f), spawnPoint("Wire_2", 2.5f, 3f) };
        spawner.SlowTimeSpawnPoints = new List<Transform> { spawnPoint("Snail_0", 0, -3.5f) };
        environment.GO_SpawnPoints = spawnPoints;
    }

    /// <summary>
    /// The home screen's birds on the wire: each plays its note, and the tune unlocks Genius.
    /// </summary>
    private static void BuildHome(EnviromentManager environment, UIRoot ui)
    {
        environment.UIRoot = ui;
        // The pillars have no parent, so they sit outside the home environment root.
        environment.GO_Pillars = SceneKit.Sprite("GO_Pillars", null, "pillars").gameObject;
        environment.UIEnviromentRoot = SceneKit.Make("GO_HomeEnviroment");
        environment.Tr_BirdsOnWire = SceneKit.Make("Tr_BirdsOnWire", environment.UIEnviromentRoot).transform;
        environment.Tr_BirdsOnWire.localPosition = new Vector3(0, 3.2f, 0);
        // Five wire birds at x = -3 + 1.5 * i, that is -3, -1.5, 0, 1.5 and 3; each is a 1.2-unit
        // tappable on the wire's line.
        var birds = Enumerable.Range(0, 5).Select(i => SceneKit.Tappable("WireBird_" + i, environment.Tr_BirdsOnWire.gameObject, -3f + 1.5f * i, 0, 1.2f)).ToList();
        environment.Animators_BirdsOnWire = birds.Select(x => x.AddComponent<Animator>()).ToList();
        // Each TouchNotificator's Id is its bird's index, so a touch reports which of the five
        // birds was hit, in the same order as Animators_BirdsOnWire.
        environment.Touches_BirdsOnWire = birds.Select((x, i) =>
        {
            var touch = x.AddComponent<TouchNotificator>();
            touch.Id = i;
            return touch;
        }).ToList();
        environment.AudioMelodyManager = SceneKit.Add<AudioMelodyManager>("AudioMelodyManager");
        environment.AudioMelodyManager.Melody = new List<MelodyClip> { MelodyClip.Mi, MelodyClip.Re, MelodyClip.Do, MelodyClip.Re, MelodyClip.Mi, MelodyClip.Mi, MelodyClip.Mi };
    }
}
