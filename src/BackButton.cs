using System.Collections;
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public AppManager AppManager;
    public FbManager FbManager;
    private bool _backKeyFreezed = false;

    void Update()
    {
        if (_backKeyFreezed)
        {
            return;
        }

        // GetKeyDown is true only on the frame the key goes down, so holding it fires one action.
        // The 0.2 s freeze then ignores the key for a while.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(FreezeBackKey());
            // Quits on the main layer. Otherwise it acts through whichever of back or quit-game is
            // visible, back first.
            if (GuiLayers.instance.ActiveLayer == GuiLayersEnum.Main)
            {
                Application.Quit();
            }
            else if (AppManager.Bt_Back.gameObject.activeSelf)
            {
                AppManager.BtBackAction();
            }
            else if (AppManager.Bt_QuitGame.gameObject.activeSelf)
            {
                AppManager.BtQuitGameAction();
            }
        }
    }

    IEnumerator FreezeBackKey()
    {
        _backKeyFreezed = true;
        yield return new WaitForSeconds(0.2f);
        _backKeyFreezed = false;
    }
}
