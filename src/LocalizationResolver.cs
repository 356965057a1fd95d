/*
 * Lets the player step forward and back through four languages, each step playing a tap sound,
 * swapping the flag sprite and switching Localization.language, then hands the choice to
 * PreludeManager on Continue.
 */
using UnityEngine;

public class LocalizationResolver : MonoBehaviour
{
    public PreludeManager PreludeManager;

    public UILabel Label_Bt_Continue;
    public UISprite Sprite_Flag;

    private int _langIndex;
    private int _langCount = 4;

    public void LangNext()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);

        _langIndex++;

        // Wraps forward: from index 3 the increment gives 4, which equals _langCount, so the index
        // returns to 0.
        if (_langIndex == _langCount)
        {
            _langIndex = 0;
        }

        UpdateLang();
    }

    public void LangPrev()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);

        _langIndex--;
        // Wraps backward: stepping below 0 lands on _langCount - 1, which is 3, the last language.
        if (_langIndex < 0)
        {
            _langIndex = _langCount - 1;
        }

        UpdateLang();
    }

    public void Continue()
    {
        AudioManager.instance.PlaySfx((int)SoundType.Tap);

        // PreludeManager decides the next prelude step and destroys this picker's GameObject.
        PreludeManager.SaveLocalization();
    }

    /// <summary>
    /// Maps indexes 0 to 3 to a flag sprite and a language name; any other index changes nothing,
    /// so _langCount has to match the number of branches here.
    /// </summary>
    private void UpdateLang()
    {
        if (_langIndex == 0)
        {
            Sprite_Flag.spriteName = "flag_en.jpg";
            Localization.language = "English";
        }
        else if (_langIndex == 1)
        {
            Sprite_Flag.spriteName = "flag_cs.jpg";
            Localization.language = "Czech";
        }
        else if (_langIndex == 2)
        {
            Sprite_Flag.spriteName = "flag_fr.jpg";
            Localization.language = "French";
        }
        else if (_langIndex == 3)
        {
            Sprite_Flag.spriteName = "flag_es.jpg";
            Localization.language = "Spanish";
        }
    }
}
