using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows each achievement item unlocked or locked. Only unlocked items show a share button, which
/// raises OnShareEvent with the achievement's URL.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    public event Action<string> OnShareEvent;

    public List<AchievementItem> Items = new List<AchievementItem>();
    public string LockedSpriteName = "achievement-locked";

    private bool _buttonsWired;

    /// <summary>
    /// The share buttons are wired on the first call rather than in Awake, because the pages may
    /// start inactive. AppManager calls this at start, before the pages can be opened.
    /// </summary>
    public void UpdateAchievemntUI()
    {
        Achievements achievements = PersintentDataHandler.current.Achievements;

        foreach (var item in Items)
        {
            if (!_buttonsWired)
            {
                item.Bt_Share.onClick.Add(new EventDelegate(item, "Share"));
                item.OnShareAction += Share;
            }

            bool unlocked = achievements.IsUnlocked(item.Name);
            item.Sprite_Achievement.spriteName = unlocked ? achievements.GetSprite(item.Name) : LockedSpriteName;
            item.Bt_Share.gameObject.SetActive(unlocked);
        }

        _buttonsWired = true;
    }

    private void Share(string name)
    {
        if (OnShareEvent != null)
        {
            OnShareEvent(PersintentDataHandler.current.Achievements.GetUrl(name));
        }
    }
}
