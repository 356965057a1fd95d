// Stand-in for NGUI's UISprite: the atlas sprite name and the fill amount (0 to 1).
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
}
