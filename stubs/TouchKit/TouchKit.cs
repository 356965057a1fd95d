// Stand-in for TouchKit: keeps the added recognizers; the host hands each touch in with TouchKit.Touch.
using System.Collections.Generic;
using UnityEngine;

public static class TouchKit
{
    private static readonly List<TKAnyTouchRecognizer> _recognizers = new List<TKAnyTouchRecognizer>();

    public static void addGestureRecognizer(TKAnyTouchRecognizer recognizer)
    {
        if (!_recognizers.Contains(recognizer))
        {
            _recognizers.Add(recognizer);
        }
    }

    public static void removeGestureRecognizer(TKAnyTouchRecognizer recognizer)
    {
        _recognizers.Remove(recognizer);
    }

    public static void removeAllGestureRecognizers()
    {
        _recognizers.Clear();
    }

    /// <summary>
    /// Host side: a touch at a screen point (pixels, origin bottom left). Recognizers removed by an
    /// earlier handler of the same touch are skipped.
    /// </summary>
    public static void Touch(Vector2 screenPoint)
    {
        foreach (TKAnyTouchRecognizer recognizer in _recognizers.ToArray())
        {
            if (_recognizers.Contains(recognizer) && recognizer.boundaryFrame.Contains(screenPoint))
            {
                recognizer.Touch(screenPoint);
            }
        }
    }
}
