/*
 * Shows a three-page story: _pageIndex 0 to 2 selects which page objects are visible and which
 * localized Story_ text the label shows, and the next and previous buttons step through it.
 * Stepping past the last page calls PreludeManager.SaveStory, which destroys this object.
 * OnStoryInitFinised switches the next button on, and OnFadeInFinised plays the wind sound.
 */
using UnityEngine;

public class StoryManager : MonoBehaviour
{
    public PreludeManager PreludeManager;

    public GameObject GO_Page_1;
    public GameObject GO_Page_2;
    public GameObject GO_Bt_Prev;
    public GameObject GO_Bt_Next;
    public UILabel Label_Story;

    private int _pageIndex;

    public void Start()
    {
        Label_Story.text = Localization.Get("Story_0");
    }

    public void OnStoryInitFinised()
    {
        GO_Bt_Next.SetActive(true);
    }

    public void OnFadeInFinised()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Wind);
    }

    public void StoryNext()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);

        _pageIndex++;
        GO_Bt_Prev.SetActive(true);

        // Going past page 2 ends the story instead of redrawing: from index 2, Next gives 3 and
        // calls Continue.
        if (_pageIndex == 3)
        {
            Continue();
        }
        else
        {
            UpdateStoryBoard();
        }
    }

    public void StoryPrev()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);

        _pageIndex--;

        // Hides the previous button on the first page; StoryNext shows it again.
        if (_pageIndex == 0)
        {
            GO_Bt_Prev.SetActive(false);
        }

        UpdateStoryBoard();
    }

    /// <summary>
    /// Page objects stack up: page 1 is visible from index 1 on, page 2 only at index 2.
    /// </summary>
    private void UpdateStoryBoard()
    {
        if (_pageIndex == 0)
        {
            GO_Page_1.SetActive(false);
            GO_Page_2.SetActive(false);
            Label_Story.text = Localization.Get("Story_0");
        }
        else if (_pageIndex == 1)
        {
            GO_Page_1.SetActive(true);
            GO_Page_2.SetActive(false);
            Label_Story.text = Localization.Get("Story_1");
        }
        else if (_pageIndex == 2)
        {
            GO_Page_1.SetActive(true);
            GO_Page_2.SetActive(true);
            Label_Story.text = Localization.Get("Story_2");
        }
    }

    private void Continue()
    {
        PreludeManager.SaveStory();
    }
}
