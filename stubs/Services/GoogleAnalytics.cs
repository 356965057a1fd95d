// Stand-in for the Google Analytics plugin: screen views are only logged to stdout.
using UnityEngine;

public enum LogScreenType
{
    Home,
    Help,
    Achievements,
    FriendsChart
}

public class GoogleAnalytics : MonoBehaviour
{
    // Null when none is in the scene.
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(LogScreenType screen)
    {
        Debug.Log("Analytics: screen " + screen);
    }
}
