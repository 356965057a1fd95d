// Stand-in for NGUI's UILabel: the text shown and its bitmap font.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public UIFont bitmapFont;
}
