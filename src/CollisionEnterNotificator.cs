using UnityEngine;
using System;

/// <summary>
/// Turns the OnCollisionEnter2D message into a callback.
/// </summary>
public class CollisionEnterNotificator : MonoBehaviour
{
    public Action OnCollisionEnterAction;

    public void OnCollisionEnter2D()
    {
        if (OnCollisionEnterAction != null)
        {
            OnCollisionEnterAction();
        }
    }
}
