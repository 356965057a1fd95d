// Stand-in for NGUI's UIFont: a bitmap font reference, no data.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
