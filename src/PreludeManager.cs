/*
 * Runs the startup sequence after the intro animation: first-launch flags read in Start decide
 * whether the language picker, the story pages or neither is shown, each spawned as an NGUI child
 * from a prefab and wired back to this manager. The picker ends by calling SaveLocalization and
 * the story by calling SaveStory; both destroy the spawned object and move on. Every path ends in
 * LoadMainGame, which shows a loading object and loads the Main scene asynchronously. Start has to
 * run before OnIntroFinished, since the flags it reads choose the branch.
 */
using System.Collections;
using UnityEngine;

public class PreludeManager : MonoBehaviour
{
    public GameObject GO_Logo;

    public GameObject LocalizationResolver;
    public GameObject LocalizationParent;

    public UIFont ReferenceFont;

    public GameObject StoryManager;
    public GameObject StoryManagerParent;

    public GameObject GO_Loading;

    private bool _showLanguage;
    private bool _showStory;

    private GameObject _localizationResolver;
    private GameObject _storyManager;


    public void Start()
    {
        // A stored 0 or a missing key means the step has not been shown yet; the flags are read
        // only here, so the writes below do not change the choices made in this run.
        _showLanguage = PlayerPrefs.GetInt("Language_Start", 0) == 0;
        _showStory = PlayerPrefs.GetInt("Story_Start", 0) == 0;
    }

    /// <summary>
    /// On Intro animation finished.
    /// </summary>
    public void OnIntroFinished()
    {
        // Restores the saved language, falling back to English when none was ever stored.
        Localization.language = PlayerPrefs.GetString("Language", "English");

        AudioManager.instance.PlaySfx((int)SoundType.Intro);
        
        StartCoroutine(AfterInroAction());
    }

    private IEnumerator AfterInroAction()
    {
        // Waits 1.5 s after the intro sound starts before hiding the logo and moving on.
        yield return new WaitForSeconds(1.5f);

        GO_Logo.SetActive(false);

        // The language picker takes priority; when it shows, the story is reached later through
        // SaveLocalization rather than from here.
        if (_showLanguage)
        {
            _localizationResolver = NGUITools.AddChild(LocalizationParent, LocalizationResolver);
            _localizationResolver.name = "Localization Resolver";
            var localizationResolver = _localizationResolver.GetComponent<LocalizationResolver>();
            localizationResolver.PreludeManager = this;
            localizationResolver.Label_Bt_Continue.bitmapFont = ReferenceFont;

            // Marked as seen as soon as the picker appears, not when the player confirms a
            // language.
            PlayerPrefs.SetInt("Language_Start", 1);
        }
        else if (_showStory)
        {
            InitStory();
        }
        else
        {
            LoadMainGame();
        }
    }

    private void InitStory()
    {
        //Reinit story after language changed.
        _storyManager = NGUITools.AddChild(StoryManagerParent, StoryManager);
        _storyManager.name = "Story Manager";
        var storyManager = _storyManager.GetComponent<StoryManager>();
        storyManager.PreludeManager = this;
        storyManager.Label_Story.bitmapFont = ReferenceFont;

        PlayerPrefs.SetInt("Story_Start", 1);
    }

    /// <summary>
    /// Save localization.
    /// </summary>
    public void SaveLocalization()
    {
        // Removes the picker spawned in AfterInroAction; the _showStory flag read in Start decides
        // whether the story comes next.
        NGUITools.Destroy(_localizationResolver);

        //Show story
        if (_showStory)
        {
            InitStory();
        }
        else
        {
            // Writes the first-launch flags to disk before the scene is left.
            PlayerPrefs.Save();
            LoadMainGame();
        }
    }

    public void SaveStory()
    {
        // Removes the story spawned by InitStory; the story flag was already set when it was
        // shown.
        NGUITools.Destroy(_storyManager);

        PlayerPrefs.Save();
        LoadMainGame();
    }

    private void LoadMainGame()
    {
        GO_Loading.SetActive(true);

        StartCoroutine(LoadMainScene());
    }

    private IEnumerator LoadMainScene()
    {
        // Waiting for the end of the frame lets the loading object activated in LoadMainGame be
        // drawn once before loading starts.
        yield return new WaitForEndOfFrame();
        // Yielding the AsyncOperation keeps the coroutine suspended until the Main scene has
        // loaded.
        AsyncOperation loader = Application.LoadLevelAsync("Main");
        yield return loader;
    }
}
