/*
 * Forwards a touch to whatever handler was assigned to OnTouchAction, passing this object's Id so
 * one handler can tell several sources apart.
 */
using System;
using UnityEngine;

public class TouchNotificator : MonoBehaviour
{
    public Action<int> OnTouchAction;
    public int Id;

    public void OnTouch()
    {
        if (OnTouchAction != null)
        {
            OnTouchAction(Id);
        }
    }
}
