// Stand-in for the game's ads manager: no ad network; an interstitial "loads" at once and showing it logs a line.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private bool _loaded;

    void Start()
    {
        GetInterstital();
    }

    public void GetInterstital()
    {
        _loaded = true;
    }

    /// <summary>
    /// Shows the loaded ad and uses it up; false when none is loaded.
    /// </summary>
    public bool ShowInterstital()
    {
        if (!_loaded)
        {
            return false;
        }

        _loaded = false;
        Debug.Log("Ad: interstitial shown");
        return true;
    }
}
