/*
 * Runs the app's menus and result screens around the game. Start loads saved settings, the
 * nickname, local scores and achievements from PlayerPrefs, then binds every UI button and the
 * game, Facebook and achievement events to handlers in this class. Screens are switched through
 * GuiLayers by layer number, and _appState together with the active layer decides what the back
 * and quit buttons do. When a round ends, GameOverAction hands RoundStats to ShowStatsScreen,
 * which fills the result labels, resolves achievements and updates and saves a top-ten local score
 * table. Facebook calls go through FbManager, with _facebookRequest recording the pending request
 * so the shared callbacks can pick the matching message, while a loading overlay hides the layers
 * until a callback or cancel restores the remembered one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppManager : MonoBehaviour
{

    #region Public Members

    /// <summary>
    /// Start dereferences these managers to subscribe to their events, so they have to be assigned
    /// before Start runs.
    /// </summary>
    public GameManager GameManager;
    public ScoreManager ScoreManager;
    public EnviromentManager EnviromentManager;
    public MessagesManager MessagesManager;
    public AchievementsManager AchievementsManager;
    public AdsManager AdsManager;
    public FbManager FbManager;

    public GameObject GO_Loading;
    public UIButton Bt_LoadingCancel;
    public UILabel Label_Loading;

    public UIButton Bt_Start;
    public UIButton Bt_Settings;
    public UIButton Bt_Highscore;
    public UIButton Bt_Help;
    public UIButton Bt_Back;
    public UIButton Bt_Title;
    public UIButton Bt_Achievements;
    public UIButton Bt_Sounds;
    public UIButton Bt_Music;

    public Transform TR_Sounds;
    public Transform TR_Music;

    /// <summary>
    /// Both score-table loops index rows 0 to 9 here, so the list needs at least ten entries.
    /// </summary>
    public List<ScoreEntry> ScoreEntries;
    public GameObject GO_Highscore_Empty;
    public GameObject GO_Highscore_Local;
    public GameObject GO_Highscore_Friends;
    public UIButton Bt_HighscoreFriends;
    public UIButton Bt_HighscoreInvite;

    public UIButton Bt_Help_Next;
    public UIButton Bt_Help_Prev;
    public List<GameObject> GO_Help_Pages;

    public UIButton Bt_Achievements_Next;
    public UIButton Bt_Achievements_Prev;
    public List<GameObject> GO_Achievements_Pages;

    public UIButton Bt_Ready;
    public GameObject GO_Nickname;
    public UIButton Bt_EnterName;
    public UIButton Bt_ChangeName;
    public UILabel Label_Nickname;
    public UIInput Input_Nickname;

    public UIButton Bt_QuitGame;

    public UIButton Bt_Continue;

    public UILabel Label_Score2;
    public UILabel Label_P0;
    public UILabel Label_P1;
    public UILabel Label_P2;
    public UILabel Label_P3;
    public UILabel Label_SlowTime;
    public UILabel Label_ExtraTime;
    public UILabel Label_Armor;
    public UILabel Label_MaxCombo;
    public GameObject GO_NoAchievs;
    public UIButton Bt_ShareAchivements;
    /// <summary>
    /// ResolveAchivements writes slots 0 to 4, so five sprites are needed; achievements earned
    /// beyond the fifth in one round get no slot.
    /// </summary>
    public List<UISprite> Sprites_Achivements;

    public UIButton Bt_Retry;
    public UIButton Bt_Highscore2;
    public UIButton Bt_Facebook;
    public UILabel Label_Score;

    /// <summary>
    /// ShowStatsScreen activates birds 0 and 1 when the round enters the local table and birds 2
    /// and 3 otherwise; CleanScoreScreen hides every bird in the list.
    /// </summary>
    public List<GameObject> GO_ScoreBirds;
    public List<Animator> Animators_ScoreBirds;
    public GameObject GO_CelebrateParticles;

    /// <summary>
    /// ShowScoreScreen tries an interstitial once _rounds reaches this count; the count resets only
    /// after an ad reported shown and the next round begins.
    /// </summary>
    public int InterstitialAdsAfterRounds = 4;

    /// <summary>
    /// Seconds, compared against Time.time, within which a second quit press during a round ends
    /// it.
    /// </summary>
    public float DoubleTapTime = 0.2f;

    #endregion Public Members

    #region Private Members

    /// <summary>
    /// Read only by BtBackAction, to tell the highscore layer opened from the result screen apart
    /// from the one opened from the main menu.
    /// </summary>
    private AppState _appState;
    /// <summary>
    /// Set before each FbManager call so the shared success and failure callbacks know which
    /// request they answer; only one pending request is tracked at a time.
    /// </summary>
    private FacebookRequest _facebookRequest;

    /// <summary>
    /// Keys of the achievements unlocked by the last round, in the order found; the multi-post
    /// share also uses it as a queue, dropping the first entry after each successful post.
    /// </summary>
    private List<string> _earnedAchievements;

    /// <summary>
    /// Layer that was visible when the loading overlay opened; ChangeLayer returns to it when the
    /// overlay closes.
    /// </summary>
    private int _lastActiveUILayer;
    /// <summary>
    /// Time of the last single quit press during a round; reset to zero after a quit so the next
    /// press starts a new pair.
    /// </summary>
    private float _lastTapTime;

    /// <summary>
    /// Stats of the last finished round; BtShareScoreAction posts its score.
    /// </summary>
    private RoundStats _roundStats;

    /// <summary>
    /// Index of the visible help page; the next and previous handlers wrap it around _helpPages.
    /// </summary>
    private int _helpPage;
    private int _helpPages;

    private int _achievementsPage;
    private int _achievementsPages;

    /// <summary>
    /// Rounds started since the last interstitial reset; BtReadyAction increments it.
    /// </summary>
    private int _rounds;

    /// <summary>
    /// Result of the last ShowInterstital call; when true, BtReadyAction resets the round count and
    /// requests a fresh ad.
    /// </summary>
    private bool _interstitialAdDisplayed;

    /// <summary>
    /// True while ScoreEntries show the friends table; the back button then swaps the local table
    /// back in before leaving the layer.
    /// </summary>
    private bool _friendsHighscoreActive;

    #endregion Private Members

    #region MonoBehavior

    public void Start()
    {
        // Prefs are read first so the sound toggles, nickname widget and local score list are in
        // place before any handler can run.
        ReadAllPlayerPrefs();
        // Page counts are cached for the wrap-around in the paging handlers.
        _helpPages = GO_Help_Pages.Count;
        _achievementsPages = GO_Achievements_Pages.Count;

        // EventDelegate finds each handler by its method name, so a handler renamed without
        // updating its string here no longer matches.
        Bt_Start.onClick.Add(new EventDelegate(this, "BtStartAction"));
        Bt_Settings.onClick.Add(new EventDelegate(this, "BtSettingsAction"));
        Bt_Highscore.onClick.Add(new EventDelegate(this, "BtHighscoreAction"));
        Bt_Help.onClick.Add(new EventDelegate(this, "BtHelpAction"));
        // The title button reuses the start handler.
        Bt_Title.onClick.Add(new EventDelegate(this, "BtStartAction"));
        Bt_Achievements.onClick.Add(new EventDelegate(this, "BtAchievementsAction"));

        Bt_Sounds.onClick.Add(new EventDelegate(this, "BtSoundsAction"));
        Bt_Music.onClick.Add(new EventDelegate(this, "BtMusicAction"));

        Bt_HighscoreFriends.onClick.Add(new EventDelegate(this, "BtHighscoreFriendsAction"));
        Bt_HighscoreInvite.onClick.Add(new EventDelegate(this, "BtHighscoreInviteAction"));

        Bt_Help_Next.onClick.Add(new EventDelegate(this, "BtHelpNextAction"));
        Bt_Help_Prev.onClick.Add(new EventDelegate(this, "BtHelpPrevAction"));

        Bt_Achievements_Next.onClick.Add(new EventDelegate(this, "BtAchievementsNextAction"));
        Bt_Achievements_Prev.onClick.Add(new EventDelegate(this, "BtAchievementsPrevAction"));

        Bt_Back.onClick.Add(new EventDelegate(this, "BtBackAction"));

        Bt_LoadingCancel.onClick.Add(new EventDelegate(this, "FacebookCancelRequest"));

        Bt_Ready.onClick.Add(new EventDelegate(this, "BtReadyAction"));
        Bt_ChangeName.onClick.Add(new EventDelegate(this, "BtChangeNameAction"));
        // Both name buttons only focus the input field; the name itself is stored on submit by
        // InputNicknameAction.
        Bt_EnterName.onClick.Add(new EventDelegate(this, "BtChangeNameAction"));
        Input_Nickname.onSubmit.Add(new EventDelegate(this, "InputNicknameAction"));

        Bt_QuitGame.onClick.Add(new EventDelegate(this, "BtQuitGameAction"));

        // Continue leaves the stats screen for the score screen, where an interstitial may be
        // shown.
        Bt_Continue.onClick.Add(new EventDelegate(this, "ShowScoreScreen"));

        Bt_ShareAchivements.onClick.Add(new EventDelegate(this, "ShareAchivementsAction"));

        Bt_Retry.onClick.Add(new EventDelegate(this, "BtRetryAction"));
        Bt_Highscore2.onClick.Add(new EventDelegate(this, "BtHighscoreAction"));
        Bt_Facebook.onClick.Add(new EventDelegate(this, "BtShareScoreAction"));

        // The game reports the end of a round through this event; ShowStatsScreen is the entry
        // into the result flow.
        GameManager.GameOverAction += ShowStatsScreen;

        // All Facebook requests share these three callbacks, which tell them apart by
        // _facebookRequest.
        FbManager.OnSuscceedEvent += FacebookSuscceedAction;
        FbManager.OnSuscceedWithResponseEvent += FacebookSuscceedWithResponseAction;
        FbManager.OnFailedEvent += FacebookFailedAction;

        AchievementsManager.OnShareEvent += ShareAchievementAction;

        PlayMainMenuMusic();

        // Every analytics call in this class is guarded by this instance check.
        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen(LogScreenType.Home);
        }
    }

    #endregion MonoBehavior

    /// <summary>
    /// Handles GameOverAction: sets the result state, fills both score labels and the per-type
    /// counters, resolves achievements, then decides whether the round enters the local table
    /// before switching to layer 9.
    /// </summary>
    private void ShowStatsScreen(RoundStats stats)
    {

        PlayMainMenuMusic();
        _roundStats = stats;
        _appState = AppState.Result;

        // The "{0}" in the localized template is replaced by the score, so a score of 750 puts
        // "750" in its place; both labels get the same text.
        Label_Score.text = Localization.Get("Label_Score").Replace("{0}", _roundStats.Score.ToString());
        Label_Score2.text = Localization.Get("Label_Score").Replace("{0}", _roundStats.Score.ToString());
        Label_P0.text = "x" + stats.PointType0;
        Label_P1.text = "x" + stats.PointType1;
        Label_P2.text = "x" + stats.PointType2;
        Label_P3.text = "x" + stats.PointType3;
        Label_SlowTime.text = "x" + stats.SlowTime;
        Label_ExtraTime.text = "x" + stats.ExtraTime;
        Label_Armor.text = "x" + stats.Armors;
        Label_MaxCombo.text = "x" + stats.MaxCombo;

        // Game sounds are stopped before the achievement and result sounds start.
        AudioManager.instance.StopSfx();
        ResolveAchivements(stats);

        // The round qualifies when fewer than ten scores are stored or it beats any stored score;
        // with ten stored scores whose lowest is 600, a score of 601 qualifies and a tie at 600
        // does not.
        if (PersintentDataHandler.current.Score.Count < 10 ||
            PersintentDataHandler.current.Score.Any(x => x.Score < _roundStats.Score))
        {
            GO_ScoreBirds[0].gameObject.SetActive(true);
            GO_ScoreBirds[1].gameObject.SetActive(true);

            Animators_ScoreBirds[0].SetBool("Laugh", true);
            Animators_ScoreBirds[1].SetBool("Laugh", true);

            GO_CelebrateParticles.SetActive(true);

            // The stored nickname is lowercased before it enters the table.
            UdpateScoreTable(_roundStats.Score, PersintentDataHandler.current.LastStoredPlayerName.ToLower());
            // The table is saved straight after the insert, which also gives GetSerializedScore
            // the non-empty list it needs.
            SaveScore();

            AudioManager.instance.PlaySfx(2, AudioPlayMode.FadeIn);
        }
        else
        {
            GO_ScoreBirds[2].gameObject.SetActive(true);
            GO_ScoreBirds[3].gameObject.SetActive(true);

            Animators_ScoreBirds[2].SetBool("Laugh", true);
            Animators_ScoreBirds[3].SetBool("Laugh", true);

            AudioManager.instance.PlaySfx(3, AudioPlayMode.FadeIn);
        }

        GuiLayers.instance.ChangeLayer(9);
    }

    /// <summary>
    /// Bound to the continue button: shows layer 6 and, once enough rounds were played, tries an
    /// interstitial and keeps whether it was shown for BtReadyAction.
    /// </summary>
    private void ShowScoreScreen()
    {
        GuiLayers.instance.ChangeLayer(6);

        // With the default of 4, the first three rounds show no ad; from the fourth on, each
        // continue tries one until one reports shown.
        if (_rounds >= InterstitialAdsAfterRounds)
        {
            _interstitialAdDisplayed = AdsManager.ShowInterstital();
        }
    }

    /// <summary>
    /// Checks every achievement against the round, marks new ones in the shared achievement data,
    /// collects their keys, saves the data to PlayerPrefs and fills up to five reward sprites.
    /// </summary>
    private void ResolveAchivements(RoundStats stats)
    {
        // A fresh list each round, so the share button only posts this round's unlocks.
        _earnedAchievements = new List<string>();

        // The ranks form an else-if ladder, so at most one rank unlocks per round even when the
        // score clears several thresholds; a first round of 1500 unlocks only Beginner, and Scout
        // needs a later round of 800 or more.
        if (!PersintentDataHandler.current.Achievements.Beginner && stats.Score >= 500)
        {
            PersintentDataHandler.current.Achievements.Beginner = true;
            _earnedAchievements.Add("Beginner");
        }
        else if (!PersintentDataHandler.current.Achievements.Scout && PersintentDataHandler.current.Achievements.Beginner
            && stats.Score >= 800)
        {
            PersintentDataHandler.current.Achievements.Scout = true;
            _earnedAchievements.Add("Scout");
        }
        else if (!PersintentDataHandler.current.Achievements.Expert && PersintentDataHandler.current.Achievements.Scout
            && stats.Score >= 1200)
        {
            PersintentDataHandler.current.Achievements.Expert = true;
            _earnedAchievements.Add("Expert");
        }
        else if (!PersintentDataHandler.current.Achievements.Master && PersintentDataHandler.current.Achievements.Expert
            && stats.Score >= 1400)
        {
            PersintentDataHandler.current.Achievements.Master = true;
            _earnedAchievements.Add("Master");
        }

        // Counts rounds of 1400 or more up to 3; the achievement is reported only on the round
        // that brings the counter to 3.
        if (PersintentDataHandler.current.Achievements.Grandmaster < 3 && stats.Score >= 1400)
        {
            PersintentDataHandler.current.Achievements.Grandmaster++;

            if (PersintentDataHandler.current.Achievements.Grandmaster == 3)
            {
                _earnedAchievements.Add("Grandmaster");
            }
        }

        if (!PersintentDataHandler.current.Achievements.RedHood && stats.PointType0 >= 60)
        {
            PersintentDataHandler.current.Achievements.RedHood = true;
            _earnedAchievements.Add("RedHood");
        }

        if (!PersintentDataHandler.current.Achievements.FrogPrince && stats.PointType1 >= 60)
        {
            PersintentDataHandler.current.Achievements.FrogPrince = true;
            _earnedAchievements.Add("FrogPrince");
        }

        if (!PersintentDataHandler.current.Achievements.ShadowLord && stats.PointType3 >= 10)
        {
            PersintentDataHandler.current.Achievements.ShadowLord = true;
            _earnedAchievements.Add("ShadowLord");
        }

        if (!PersintentDataHandler.current.Achievements.GoldMiner && stats.PointType2 >= 40)
        {
            PersintentDataHandler.current.Achievements.GoldMiner = true;
            _earnedAchievements.Add("GoldMiner");
        }

        // Checked independently of the single-type achievements, so one round with 60, 60 and 40
        // of point types 0, 1 and 2 can unlock RedHood, FrogPrince, GoldMiner and Collector
        // together.
        if (!PersintentDataHandler.current.Achievements.Collector && stats.PointType0 >= 50 &&
            stats.PointType1 >= 50 && stats.PointType2 >= 40)
        {
            PersintentDataHandler.current.Achievements.Collector = true;
            _earnedAchievements.Add("Collector");
        }

        // Counts every finished round up to 100 and reports the achievement on the round that
        // reaches 100.
        if (PersintentDataHandler.current.Achievements.Gamer < 100)
        {
            PersintentDataHandler.current.Achievements.Gamer++;

            if (PersintentDataHandler.current.Achievements.Gamer == 100)
            {
                _earnedAchievements.Add("Gamer");
            }
        }

        if (!PersintentDataHandler.current.Achievements.LazyBoy && stats.SlowTime >= 5)
        {
            PersintentDataHandler.current.Achievements.LazyBoy = true;
            _earnedAchievements.Add("LazyBoy");
        }

        if (!PersintentDataHandler.current.Achievements.Watchmaker && stats.ExtraTime >= 10)
        {
            PersintentDataHandler.current.Achievements.Watchmaker = true;
            _earnedAchievements.Add("Watchmaker");
        }

        if (!PersintentDataHandler.current.Achievements.Prodigy && stats.MaxCombo >= 100)
        {
            PersintentDataHandler.current.Achievements.Prodigy = true;
            _earnedAchievements.Add("Hunter");
        }

        if (!PersintentDataHandler.current.Achievements.Destroyer && stats.Armors >= 35)
        {
            PersintentDataHandler.current.Achievements.Destroyer = true;
            _earnedAchievements.Add("Destroyer");
        }

        // The share button appears only when something was earned this round; otherwise the
        // no-achievements object is shown.
        if (_earnedAchievements.Count == 0)
        {
            GO_NoAchievs.SetActive(true);
            Bt_ShareAchivements.gameObject.SetActive(false);
        }
        else
        {
            GO_NoAchievs.SetActive(false);
            Bt_ShareAchivements.gameObject.SetActive(true);
            AudioManager.instance.PlaySfx(19);
        }

        // Refreshed and saved every round, because the Grandmaster and Gamer counters can change
        // even when nothing new was earned.
        AchievementsManager.UpdateAchievemntUI();
        PlayerPrefs.SetString(PersintentDataHandler.current.AchievementsPrefsKey, PersintentDataHandler.current.Achievements.Serialize());
        PlayerPrefs.Save();

        // Earned achievements fill the slots in order and the rest show the empty sprite; two
        // earned give real sprites in slots 0 and 1 and "achievement-empty" in slots 2 to 4.
        for (int i = 0; i < 5; i++)
        {
            if (i < _earnedAchievements.Count)
            {
                Sprites_Achivements[i].spriteName = PersintentDataHandler.current.Achievements.GetSprite(_earnedAchievements[i]);
            }
            else
            {
                Sprites_Achivements[i].spriteName = "achievement-empty";
            }
        }
    }

    /// <summary>
    /// Appends the entry, sorts the table highest first and keeps the top ten; eleven entries lose
    /// the lowest. OrderByDescending is a stable sort, so a stored score equal to the new one stays
    /// ahead of it.
    /// </summary>
    private void UdpateScoreTable(int points, string name)
    {
        PersintentDataHandler.current.Score.Add(new PlayerScore() { Name = name, Score = points });
        // Assigns a new sorted list instead of sorting in place.
        PersintentDataHandler.current.Score = PersintentDataHandler.current.Score.OrderByDescending(x => x.Score).ToList();

        if (PersintentDataHandler.current.Score.Count > 10)
        {
            PersintentDataHandler.current.Score = PersintentDataHandler.current.Score.Take(10).ToList();
        }
    }

    /// <summary>
    /// Hides the celebration particles and every bird so the next result screen starts blank.
    /// </summary>
    private void CleanScoreScreen()
    {
        GO_CelebrateParticles.SetActive(false);
        GO_ScoreBirds.ForEach(x => { x.SetActive(false); });
    }

    /// <summary>
    /// Opening records the active layer and hides all layers only when the overlay isn't already
    /// up, so a second open just changes the message and keeps the first layer to return to.
    /// Closing restores that layer through ChangeLayer with true as its second argument and hides
    /// the overlay.
    /// </summary>
    private void ToogleLoadingScreen(bool state, string message = "")
    {
        if (state)
        {

            if (!GO_Loading.activeSelf)
            {
                _lastActiveUILayer = GuiLayers.instance.ActiveLayer;
                GO_Loading.SetActive(true);
                GuiLayers.instance.HideAllLayers();
            }

            Label_Loading.text = message;
        }
        else
        {
            GuiLayers.instance.ChangeLayer(_lastActiveUILayer, true);
            GO_Loading.SetActive(false);
        }

    }

    /// <summary>
    /// Handles AchievementsManager's share event for one achievement, using the url from the event.
    /// </summary>
    private void ShareAchievementAction(string url)
    {
        _facebookRequest = FacebookRequest.Achievement;

        ToogleLoadingScreen(true, Localization.Get("Loading_Ach"));
        FbManager.PostAchievement(url);
    }

    /// <summary>
    /// Posts the first earned achievement; each success callback then removes it and posts the next
    /// until one entry is left. With nothing earned it only closes the overlay.
    /// </summary>
    private void ShareAchivementsAction()
    {
        if (_earnedAchievements != null && _earnedAchievements.Count > 0)
        {
            _facebookRequest = FacebookRequest.Achievements;

            ToogleLoadingScreen(true, Localization.Get("Loading_Achs"));

            string url = PersintentDataHandler.current.Achievements.GetUrl(_earnedAchievements[0]);
            FbManager.PostAchievement(url);
        }
        else
        {
            ToogleLoadingScreen(false);
        }

    }

    #region General sound calls

    private void PlayButtonSfx()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);
    }

    /// <summary>
    /// Music track 0 faded in; used at start, on the stats screen, after quitting a round and when
    /// music is turned back on.
    /// </summary>
    private void PlayMainMenuMusic()
    {
        AudioManager.instance.PlayMusic(0, AudioPlayMode.FadeIn, 2.0f, 0.4f);
    }

    #endregion General sound calls

    #region Facebook methods

    /// <summary>
    /// Closes the overlay, picks the success message for the pending request and counts the share
    /// toward Journalist. During a multi-achievement share it posts the next queued achievement and
    /// returns early, so the counter and message come only after the last post.
    /// </summary>
    private void FacebookSuscceedAction()
    {
        ToogleLoadingScreen(false);

        string temp = string.Empty;

        if (_facebookRequest == FacebookRequest.Score)
        {
            temp = Localization.Get("Facebok_s0");
        }

        // A Score request set its message above and matches none of this chain, so its message is
        // kept.
        if (_facebookRequest == FacebookRequest.Invitation)
        {
            temp = Localization.Get("Facebok_s2");
        }
        else if (_facebookRequest == FacebookRequest.Achievement)
        {
            temp = Localization.Get("Facebok_s1");
        }
        else if (_facebookRequest == FacebookRequest.Achievements)
        {
            // With three earned, the first success drops the first entry and posts the second, the
            // next drops that and posts the third, and the third success lands in the else branch:
            // three posts, one Journalist count.
            if (_earnedAchievements.Count > 1)
            {
                _earnedAchievements.RemoveAt(0);

                string url = PersintentDataHandler.current.Achievements.GetUrl(_earnedAchievements[0]);
                FbManager.PostAchievement(url);
                return;
            }
            else
            {
                // A cleared list makes a later share press find nothing and just close the
                // overlay.
                _earnedAchievements = new List<string>();
                temp = Localization.Get("Facebok_s1");
            }
        }

        // Any success that reaches here counts toward Journalist up to 5, invitations included; on
        // reaching 5 the achievement message is shown instead of the success message.
        if (PersintentDataHandler.current.Achievements.Journalist < 5)
        {
            PersintentDataHandler.current.Achievements.Journalist++;
            PlayerPrefs.SetString(PersintentDataHandler.current.AchievementsPrefsKey, PersintentDataHandler.current.Achievements.Serialize());
            PlayerPrefs.Save();
            AchievementsManager.UpdateAchievemntUI();

            if (PersintentDataHandler.current.Achievements.Journalist == 5)
            {
                MessagesManager.ShowAchievementMessage("Journalist");
                AudioManager.instance.PlaySfx(19);
                return;
            }
        }

        MessagesManager.ShowMessage(temp, false);
    }

    /// <summary>
    /// Handles the friends-score response: fits the friends' scores into ten rows while keeping the
    /// player's own row, shows the friends table instead of the local one and closes the overlay.
    /// </summary>
    private void FacebookSuscceedWithResponseAction(object response)
    {
        FriendsScore score = response as FriendsScore;

        // When the player ranks below tenth, the first nine scores are kept and the own score
        // becomes row 9; an own index of 14 yields rows 0 to 8 plus the own score, highlighted, at
        // row 9.
        if (score.OwnScoreIndex > 9)
        {
            PlayerScore ownScore = score.Scores[score.OwnScoreIndex];
            score.Scores = score.Scores.Take(9).ToList();
            score.Scores.Add(ownScore);
            score.OwnScoreIndex = 9;
        }

        for (int i = 0; i < 10; i++)
        {
            if (i < score.Scores.Count)
            {
                // Only the row at OwnScoreIndex is shown highlighted.
                if (score.OwnScoreIndex == i)
                {
                    ScoreEntries[i].Show(score.Scores[i].Name, score.Scores[i].Score.ToString(), true);
                }
                else
                {
                    ScoreEntries[i].Show(score.Scores[i].Name, score.Scores[i].Score.ToString(), false);
                }
            }
            else
            {
                ScoreEntries[i].Hide();
            }
        }

        GO_Highscore_Empty.SetActive(score.Scores.Count == 0);
        GO_Highscore_Friends.SetActive(true);
        GO_Highscore_Local.SetActive(false);

        _friendsHighscoreActive = true;
        ToogleLoadingScreen(false);
    }

    /// <summary>
    /// Shows an error message chosen by the pending request kind; for any other kind the message
    /// stays empty.
    /// </summary>
    private void FacebookFailedAction(string error)
    {
        ToogleLoadingScreen(false);

        string temp = string.Empty;

        if (_facebookRequest == FacebookRequest.Score)
        {
            temp = Localization.Get("Facebok_f0");
        }
        else if (_facebookRequest == FacebookRequest.Invitation)
        {
            temp = Localization.Get("Facebok_f3");
        }
        else if (_facebookRequest == FacebookRequest.FriendsScore)
        {
            temp = Localization.Get("Facebok_f2");
        }
        else if (_facebookRequest == FacebookRequest.Achievement || _facebookRequest == FacebookRequest.Achievements)
        {
            temp = Localization.Get("Facebok_f1");
        }

        MessagesManager.ShowMessage(temp, true);
    }

    /// <summary>
    /// Drops the overlay straight away. The cancelled request's answer is dropped, so no success or
    /// failure handler runs for it.
    /// </summary>
    private void FacebookCancelRequest()
    {
        FbManager.CancelLastRequest();
        ToogleLoadingScreen(false);
    }

    #endregion Facebook methods

    #region Button methods

    /// <summary>
    /// Opens layer 7 with the game environment on; while no nickname is stored the enter-name
    /// button replaces the ready button, so a round can only be started once a name exists.
    /// </summary>
    private void BtStartAction()
    {
        PlayButtonSfx();
        GuiLayers.instance.ChangeLayer(7);
        GameManager.ToogleEnviroment(true);
        EnviromentManager.Toogle(false);

        if (string.IsNullOrEmpty(PersintentDataHandler.current.LastStoredPlayerName))
        {
            Bt_Ready.gameObject.SetActive(false);
            Bt_EnterName.gameObject.SetActive(true);
        }
        else if (!Bt_Ready.gameObject.activeSelf)
        {
            Bt_EnterName.gameObject.SetActive(false);
            Bt_Ready.gameObject.SetActive(true);
        }
    }

    private void BtChangeNameAction()
    {
        PlayButtonSfx();
        Input_Nickname.isSelected = true;
    }

    /// <summary>
    /// Non-empty input updates the label and default text and stores the name if it changed; empty
    /// input restores the stored name. A first-ever name also moves the nickname widget back to
    /// zero and swaps enter-name for ready.
    /// </summary>
    private void InputNicknameAction()
    {
        string tempInput = Input_Nickname.value;

        if (!string.IsNullOrEmpty(tempInput))
        {
            if (string.IsNullOrEmpty(PersintentDataHandler.current.LastStoredPlayerName))
            {
                GO_Nickname.transform.localPosition = Vector3.zero;
                Bt_EnterName.gameObject.SetActive(false);
                Bt_Ready.gameObject.SetActive(true);
            }

            Label_Nickname.text = tempInput;
            Input_Nickname.defaultText = tempInput;

            if (tempInput != PersintentDataHandler.current.LastStoredPlayerName)
            {
                PersintentDataHandler.current.LastStoredPlayerName = tempInput;
                PlayerPrefs.SetString(PersintentDataHandler.current.LastStoredPlayerNamePrefsKey, PersintentDataHandler.current.LastStoredPlayerName);
            }
        }
        else
        {
            Label_Nickname.text = PersintentDataHandler.current.LastStoredPlayerName;
            Input_Nickname.defaultText = PersintentDataHandler.current.LastStoredPlayerName;
        }
    }

    private void BtSettingsAction()
    {
        PlayButtonSfx();
        GuiLayers.instance.ChangeLayer(1);
    }

    /// <summary>
    /// Fills ScoreEntries from the local table and hides rows past its end; three stored scores
    /// show rows 0 to 2 and hide 3 to 9. Back is moved to a fixed x for this layer and BtBackAction
    /// moves it back to 0 when leaving.
    /// </summary>
    private void BtHighscoreAction()
    {
        PlayButtonSfx();

        // Turned off so the particles don't show over the table when it is opened from the result
        // screen.
        if (GO_CelebrateParticles.activeSelf)
        {
            GO_CelebrateParticles.SetActive(false);
        }

        for (int i = 0; i < 10; i++)
        {
            if (i < PersintentDataHandler.current.Score.Count)
            {
                ScoreEntries[i].Show(PersintentDataHandler.current.Score[i].Name, PersintentDataHandler.current.Score[i].Score.ToString(), false);
            }
            else
            {
                ScoreEntries[i].Hide();
            }
        }


        GO_Highscore_Empty.SetActive(PersintentDataHandler.current.Score.Count == 0);

        Bt_Back.gameObject.transform.localPosition = new Vector3(-423, Bt_Back.gameObject.transform.localPosition.y, 0);
        GuiLayers.instance.ChangeLayer(3);
    }

    private void BtHelpAction()
    {
        PlayButtonSfx();
        GuiLayers.instance.ChangeLayer(2);

        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen(LogScreenType.Help);
        }
    }

    /// <summary>
    /// Hides the current page, advances and wraps to the first after the last; with three pages,
    /// index 2 goes to 0.
    /// </summary>
    private void BtHelpNextAction()
    {
        PlayButtonSfx();

        GO_Help_Pages[_helpPage].SetActive(false);

        _helpPage++;

        if (_helpPage >= _helpPages)
        {
            _helpPage = 0;
        }

        GO_Help_Pages[_helpPage].SetActive(true);
    }

    /// <summary>
    /// Steps back and wraps to the last page before the first; with three pages, index 0 goes to 2.
    /// </summary>
    private void BtHelpPrevAction()
    {
        PlayButtonSfx();
        GO_Help_Pages[_helpPage].SetActive(false);

        _helpPage--;

        if (_helpPage < 0)
        {
            _helpPage = _helpPages - 1;
        }

        GO_Help_Pages[_helpPage].SetActive(true);
    }

    private void BtAchievementsAction()
    {
        PlayButtonSfx();

        AchievementsManager.UpdateAchievemntUI();

        GuiLayers.instance.ChangeLayer(8);

        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen(LogScreenType.Achievements);
        }
    }

    /// <summary>
    /// Same wrap-around as the help pages, over the achievement pages.
    /// </summary>
    private void BtAchievementsNextAction()
    {
        PlayButtonSfx();

        GO_Achievements_Pages[_achievementsPage].SetActive(false);

        _achievementsPage++;

        if (_achievementsPage >= _achievementsPages)
        {
            _achievementsPage = 0;
        }

        GO_Achievements_Pages[_achievementsPage].SetActive(true);
    }

    private void BtAchievementsPrevAction()
    {
        PlayButtonSfx();
        GO_Achievements_Pages[_achievementsPage].SetActive(false);

        _achievementsPage--;

        if (_achievementsPage < 0)
        {
            _achievementsPage = _achievementsPages - 1;
        }

        GO_Achievements_Pages[_achievementsPage].SetActive(true);
    }

    private void BtTempAction()
    {
    }

    private IEnumerator TempFunction1(float time)
    {
        yield return new WaitForSeconds(time);
        GO_Loading.SetActive(false);
    }

    /// <summary>
    /// Flips only the stored flag and the knob position; AudioManager and PlayerPrefs get the
    /// change when the settings layer is left through SaveSettings.
    /// </summary>
    private void BtSoundsAction()
    {
        PlayButtonSfx();
        PersintentDataHandler.current.SoundEnabled = !PersintentDataHandler.current.SoundEnabled;
        TR_Sounds.localPosition = new Vector3((PersintentDataHandler.current.SoundEnabled) ? 350 : 120, TR_Sounds.localPosition.y, 0);
    }

    private void BtMusicAction()
    {
        PlayButtonSfx();
        PersintentDataHandler.current.MusicEnabled = !PersintentDataHandler.current.MusicEnabled;
        TR_Music.localPosition = new Vector3((PersintentDataHandler.current.MusicEnabled) ? 350 : 120, TR_Music.localPosition.y, 0);
    }

    /// <summary>
    /// Decides by active layer and state, in order: the settings layer saves and goes to main; the
    /// highscore layer in result state returns to the score layer; highscore, help or achievements
    /// go to main, except that the friends table first swaps back to the local one; the score layer
    /// ends the result flow and resets the state to Home.
    /// </summary>
    public void BtBackAction()
    {
        PlayButtonSfx();
        if (GuiLayers.instance.ActiveLayer == 1)
        {
            SaveSettings();
            GuiLayers.instance.ChangeLayer(GuiLayersEnum.Main);
        }
        else if (_appState == AppState.Result && GuiLayers.instance.ActiveLayer == 3)
        {
            Bt_Back.gameObject.transform.localPosition = new Vector3(0, Bt_Back.gameObject.transform.localPosition.y, 0);
            GuiLayers.instance.ChangeLayer(6);
        }
        else if (GuiLayers.instance.ActiveLayer == 3 || GuiLayers.instance.ActiveLayer == 2 || GuiLayers.instance.ActiveLayer == 8)
        {
            // The first back press on the friends table restores the local rows without leaving
            // the layer; the next press leaves.
            if (_friendsHighscoreActive)
            {
                GO_Highscore_Friends.SetActive(false);
                GO_Highscore_Local.SetActive(true);

                for (int i = 0; i < 10; i++)
                {
                    if (i < PersintentDataHandler.current.Score.Count)
                    {
                        ScoreEntries[i].Show(PersintentDataHandler.current.Score[i].Name, PersintentDataHandler.current.Score[i].Score.ToString(), false);
                    }
                    else
                    {
                        ScoreEntries[i].Hide();
                    }
                }

                GO_Highscore_Empty.SetActive(PersintentDataHandler.current.Score.Count == 0);

                _friendsHighscoreActive = false;
                return;
            }

            if (GuiLayers.instance.ActiveLayer == 3)
            {
                Bt_Back.gameObject.transform.localPosition = new Vector3(0, Bt_Back.gameObject.transform.localPosition.y, 0);
            }

            GuiLayers.instance.ChangeLayer(GuiLayersEnum.Main);
        }
        else if (GuiLayers.instance.ActiveLayer == 6)
        {
            GameManager.ToogleEnviroment(false);
            CleanScoreScreen();
            _appState = AppState.Home;
            GuiLayers.instance.ChangeLayer(GuiLayersEnum.Main);
            EnviromentManager.Toogle(true);
        }
    }

    /// <summary>
    /// Starts a round. If the last continue showed an interstitial, the count resets to 0 and a new
    /// ad is requested before this round is counted, so _rounds becomes 1.
    /// </summary>
    private void BtReadyAction()
    {
        PlayButtonSfx();
        GuiLayers.instance.ChangeLayer(5);
        _appState = AppState.Game;
        GameManager.Begin();

        if (_interstitialAdDisplayed)
        {
            _interstitialAdDisplayed = false;

            _rounds = 0;

            AdsManager.GetInterstital();
        }

        _rounds++;
    }

    /// <summary>
    /// Clears the result visuals and the score and returns to layer 7, where ready starts another
    /// round; _appState stays Result until BtReadyAction sets Game.
    /// </summary>
    private void BtRetryAction()
    {
        PlayButtonSfx();
        CleanScoreScreen();
        ScoreManager.Reset();
        GuiLayers.instance.ChangeLayer(7);
    }

    /// <summary>
    /// Only a positive score is posted; a zero score just plays the tap sound.
    /// </summary>
    private void BtShareScoreAction()
    {
        PlayButtonSfx();
        if (_roundStats.Score > 0)
        {
            _facebookRequest = FacebookRequest.Score;
            ToogleLoadingScreen(true, Localization.Get("Loading_Score"));

            FbManager.PostScore(_roundStats.Score);
        }
    }

    /// <summary>
    /// On layer 7 one press returns to main. Elsewhere two presses within DoubleTapTime quit the
    /// round: with 0.2, presses at 10.00 and 10.15 quit, while presses at 10.00 and 10.30 only
    /// record the second time.
    /// </summary>
    public void BtQuitGameAction()
    {
        PlayButtonSfx();
        if (GuiLayers.instance.ActiveLayer == 7)
        {
            GameManager.ToogleEnviroment(false);
            GuiLayers.instance.ChangeLayer(GuiLayersEnum.Main);
            EnviromentManager.Toogle(true);
        }
        else if (Time.time - _lastTapTime <= DoubleTapTime)
        {
            // Reset so a quick press right after a quit isn't taken as a second tap.
            _lastTapTime = 0;
            GameManager.Quit();
            _appState = AppState.Home;
            GuiLayers.instance.ChangeLayer(GuiLayersEnum.Main);
            EnviromentManager.Toogle(true);
            PlayMainMenuMusic();
        }
        else
        {
            _lastTapTime = Time.time;
        }
    }

    /// <summary>
    /// The answer arrives through FacebookSuscceedWithResponseAction, or through
    /// FacebookFailedAction with the friends-score error.
    /// </summary>
    private void BtHighscoreFriendsAction()
    {
        PlayButtonSfx();

        _facebookRequest = FacebookRequest.FriendsScore;
        ToogleLoadingScreen(true, Localization.Get("Loading_Friends"));
        FbManager.FriendsScore();

        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.LogScreen(LogScreenType.FriendsChart);
        }
    }

    private void BtHighscoreInviteAction()
    {
        PlayButtonSfx();

        _facebookRequest = FacebookRequest.Invitation;
        ToogleLoadingScreen(true, Localization.Get("Loading_Invitation"));
        FbManager.InviteFriends();
    }

    #endregion Button methods

    #region LocalData

    /// <summary>
    /// Flags are stored as bool.ToString text and read back with bool.Parse, defaulting to "true"
    /// when unset. An empty stored name moves the nickname widget to y -2000 until
    /// InputNicknameAction stores a first name; an empty score string gives an empty table.
    /// </summary>
    private void ReadAllPlayerPrefs()
    {
        PersintentDataHandler.current.SoundEnabled = bool.Parse(PlayerPrefs.GetString(PersintentDataHandler.current.SoundPlayerPrefsKey, "true"));
        PersintentDataHandler.current.MusicEnabled = bool.Parse(PlayerPrefs.GetString(PersintentDataHandler.current.MusicPlayerPrefsKey, "true"));

        AudioManager.instance.Sfx = PersintentDataHandler.current.SoundEnabled;
        AudioManager.instance.Music = PersintentDataHandler.current.MusicEnabled;

        TR_Sounds.localPosition = new Vector3((PersintentDataHandler.current.SoundEnabled) ? 350 : 120, TR_Sounds.localPosition.y, 0);
        TR_Music.localPosition = new Vector3((PersintentDataHandler.current.MusicEnabled) ? 350 : 120, TR_Music.localPosition.y, 0);

        PersintentDataHandler.current.LastStoredPlayerName = PlayerPrefs.GetString(PersintentDataHandler.current.LastStoredPlayerNamePrefsKey, string.Empty);

        if (string.IsNullOrEmpty(PersintentDataHandler.current.LastStoredPlayerName))
        {
            GO_Nickname.transform.localPosition = new Vector3(0, -2000, 0);
        }
        else
        {
            Input_Nickname.defaultText = PersintentDataHandler.current.LastStoredPlayerName;
        }

        PersintentDataHandler.current.Score = DeserializeScore(PlayerPrefs.GetString(PersintentDataHandler.current.ScorePrefsKey, string.Empty));
        PersintentDataHandler.current.Achievements.Deserialize(PlayerPrefs.GetString(PersintentDataHandler.current.AchievementsPrefsKey, string.Empty));
        AchievementsManager.UpdateAchievemntUI();
    }

    /// <summary>
    /// Saves both flags, applies them to AudioManager, and stops the music when it is off or starts
    /// the menu music when it is on but silent.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefs.SetString(PersintentDataHandler.current.SoundPlayerPrefsKey, PersintentDataHandler.current.SoundEnabled.ToString());
        PlayerPrefs.SetString(PersintentDataHandler.current.MusicPlayerPrefsKey, PersintentDataHandler.current.MusicEnabled.ToString());

        AudioManager.instance.Sfx = PersintentDataHandler.current.SoundEnabled;
        AudioManager.instance.Music = PersintentDataHandler.current.MusicEnabled;

        if (!AudioManager.instance.Music)
        {
            AudioManager.instance.StopMusic();
        }
        else if (!AudioManager.instance.IsMusicPlaying())
        {
            PlayMainMenuMusic();
        }

        PlayerPrefs.Save();
    }

    private void SaveScore()
    {
        PlayerPrefs.SetString(PersintentDataHandler.current.ScorePrefsKey, GetSerializedScore(PersintentDataHandler.current.Score));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads "name|score" entries separated by ';'; "ann|900;bob|750" gives two entries. Entries
    /// without exactly two non-empty parts are skipped, and an exception such as a non-numeric
    /// score ends parsing, returning the entries read so far.
    /// </summary>
    private List<PlayerScore> DeserializeScore(string raw)
    {
        List<PlayerScore> tempList = new List<PlayerScore>();

        try
        {
            if (!string.IsNullOrEmpty(raw))
            {
                string[] split = raw.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (split.Length > 0)
                {
                    foreach (string entry in split)
                    {
                        string[] parts = entry.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 2)
                        {
                            tempList.Add(new PlayerScore() { Name = parts[0], Score = int.Parse(parts[1]) });
                        }
                    }
                }
            }
        }
        catch
        {
        }

        return tempList;
    }

    /// <summary>
    /// Produces the format read by DeserializeScore; a separator in a name is written as '_', so
    /// each entry reads back. Aggregate needs at least one entry; SaveScore calls this only right
    /// after a score was added.
    /// </summary>
    private string GetSerializedScore(List<PlayerScore> score)
    {
        return score.Select(x => x.Name.Replace('|', '_').Replace(';', '_') + "|" + x.Score).ToList().Aggregate((x, y) => x + ";" + y);
    }

    #endregion LocalData
}
