// Stand-in for TouchKit's TKAnyTouchRecognizer: fires onEnteredEvent for each touch inside its rect.
using System;
using UnityEngine;

public class TKAnyTouchRecognizer
{
    public TKRect boundaryFrame;
    public event Action<TKAnyTouchRecognizer> onEnteredEvent;

    private Vector2 _touchLocation;

    public TKAnyTouchRecognizer(TKRect frame)
    {
        boundaryFrame = frame;
    }

    /// <summary>
    /// The point of the last touch, in screen pixels.
    /// </summary>
    public Vector2 touchLocation()
    {
        return _touchLocation;
    }

    internal void Touch(Vector2 screenPoint)
    {
        _touchLocation = screenPoint;
        if (onEnteredEvent != null)
        {
            onEnteredEvent(this);
        }
    }
}
