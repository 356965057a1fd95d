using UnityEngine;

/// <summary>
/// One row of the high-score table. The player's own row shows GO_Own as a highlight.
/// </summary>
public class ScoreEntry : MonoBehaviour
{
    public UILabel Label_Name;
    public UILabel Label_Score;
    public GameObject GO_Own;

    public void Show(string name, string score, bool own)
    {
        Label_Name.text = name;
        Label_Score.text = score;
        GO_Own.SetActive(own);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
