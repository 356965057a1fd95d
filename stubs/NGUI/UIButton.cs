// Stand-in for NGUI's UIButton: holds the click handlers; the host runs them with EventDelegate.Execute(button.onClick).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}
