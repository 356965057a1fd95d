// Stand-in for NGUI's UIRoot: the UI's active height in virtual pixels, set by the scene.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int activeHeight;
}
