using System;
using UnityEngine;

/// <summary>
/// One achievement on the achievements pages. AchievementsManager wires its share button to Share.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    public Action<string> OnShareAction;

    /// <summary>
    /// The achievement name as used by Achievements, "Hunter" for the Prodigy flag.
    /// </summary>
    public string Name;
    public UISprite Sprite_Achievement;
    public UIButton Bt_Share;

    private void Share()
    {
        if (OnShareAction != null)
        {
            OnShareAction(Name);
        }
    }
}
