using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one message at a time in a panel with an icon and a label, and hides it after ShowTime.
/// A new message replaces the shown one and restarts the time.
/// </summary>
public class MessagesManager : MonoBehaviour
{
    public GameObject GO_Message;
    public UILabel Label_Message;
    public UISprite Sprite_Icon;
    public string InfoIconName = "message-info";
    public string ErrorIconName = "message-error";
    public float ShowTime = 3f;

    private Coroutine _hide;

    public void ShowMessage(string text, bool isError)
    {
        Show(text, isError ? ErrorIconName : InfoIconName);
    }

    public void ShowAchievementMessage(string name)
    {
        Show(name, PersintentDataHandler.current.Achievements.GetSprite(name));
    }

    private void Show(string text, string iconName)
    {
        Label_Message.text = text;
        Sprite_Icon.spriteName = iconName;
        GO_Message.SetActive(true);

        if (_hide != null)
        {
            StopCoroutine(_hide);
        }
        _hide = StartCoroutine(HideMessage());
    }

    private IEnumerator HideMessage()
    {
        yield return new WaitForSeconds(ShowTime);
        GO_Message.SetActive(false);
    }
}
