/*
 * Forwards the SendMessage OnTouch call to any OnTouchAction subscribers.
 */
using UnityEngine;
using System;

public class HitNotificator : MonoBehaviour
{
	public Action OnTouchAction;

	public void OnTouch()
	{
		if (OnTouchAction != null)
		{
			OnTouchAction();
		}
	}
}
