/*
 * Holds the sound and music flags, the last player name, the score list and achievements, each
 * next to the PlayerPrefs key name it belongs to, in one instance that survives scene loads and is
 * reached through current.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersintentDataHandler : MonoBehaviour
{
    public bool SoundEnabled;
    public string SoundPlayerPrefsKey = "Settings_sounds";

    public bool MusicEnabled;
    public string MusicPlayerPrefsKey = "Settings_music";

    public static PersintentDataHandler current;

    public string LastStoredPlayerNamePrefsKey = "Game_LastPlaylerName";
    public string LastStoredPlayerName = "Player";

    public string ScorePrefsKey = "Game_Score";
    public List<PlayerScore> Score = new List<PlayerScore>();

    public string AchievementsPrefsKey = "Game_Achievements";
    public Achievements Achievements = new Achievements();

    void Awake()
    {
        // A later copy, such as one in a reloaded scene, destroys its own GameObject so the first
        // instance stays in current.
        if (current != null && current != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            current = this;
        }
    }
}
