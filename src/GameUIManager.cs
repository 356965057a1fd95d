/*
 * Pushes round values into NGUI labels, sprites and animators. The score, combo and time setters
 * write only when the displayed text changes. A shout hides the time label until ShoutEnd brings
 * it back.
 */
using UnityEngine;

public class GameUIManager : MonoBehaviour
{
    public GameObject TimeUIGO;
    public UILabel TimeLabel;
    public UILabel ScoreLabel;
    public Animator ScoreAnimator;
	public UILabel ComboLabel;
    public UILabel ComboPointsLabel;
    public UISprite ComboSprite;
    public UILabel ShoutLabel;
	public GameObject ShoutGO;
	public Animator ShoutAnimator;
    public UIFont Font_Positive;
    public UIFont Font_Negative;

    private int _comboMultiplier;

    public void UpdateScore(int score)
    {
        if (ScoreLabel.text != score.ToString())
        {
            ScoreLabel.text = score.ToString();
        }
    }

    public void UpdateComboMultiplier(int value)
    {
        // Stored only; it is shown the next time UpdateCombo changes the combo text, so callers
        // set it first.
        _comboMultiplier = value;
    }

    public void UpdateCombo(int combo)
    {
        string text = "x" + combo;

        if (ComboLabel.text != text)
        {
            ComboLabel.text = text;
            // For example, multiplier 2 and combo 5 give "+10"; with multiplier 0 the points label
            // is cleared.
            ComboPointsLabel.text = _comboMultiplier > 0 ? "+" + (_comboMultiplier * combo) : string.Empty;
        }
    }

    public void ShakeScore()
    {
        ScoreAnimator.SetTrigger("ShakeTrigger");
    }

    public void UpdateComboMeter(float fillAmount)
    {
        ComboSprite.fillAmount = fillAmount;
    }

    public void UpdateTime(float rawSeconds)
    {
        // Rounds up, so 4.2 remaining seconds shows "5" and the label reaches "0" only at or below
        // zero.
        string text = Mathf.Ceil(rawSeconds).ToString();

        if (TimeLabel.text != text)
        {
            TimeLabel.text =text;
        }
    }

    public void ShowShout(string text, ShoutType type)
	{
		// The time label stays hidden until ShoutEnd re-enables it.
		TimeLabel.gameObject.SetActive(false);
		ShoutLabel.bitmapFont = type == ShoutType.Positive ? Font_Positive : Font_Negative;
		ShoutLabel.text = text;
		ShoutAnimator.SetTrigger("MoveUpTrigger");
	}

	public void ShoutEnd()
	{
		TimeLabel.gameObject.SetActive(true);
	}

	public void ShoutReset()
	{
	}
}
