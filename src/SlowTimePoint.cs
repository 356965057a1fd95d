/*
 * Shows a snail pickup at a position and triggers its left or right movement animation. Touching
 * it hides it, plays sound 10 and raises OnPickupAction. A collision reported by
 * CollisionEnterNotificator calls Reset instead, which hides it and raises OnTimeOutAction.
 */
using UnityEngine;
using System;

public class SlowTimePoint : MonoBehaviour
{
    public Action OnPickupAction;
    public Action OnTimeOutAction;

    public GameObject GO_Snail;
    public Animator AnimatinRoot;
    public CollisionEnterNotificator CollisionEnterNotificator;
    public HitNotificator HitNotificator;

    public void Start()
    {
        CollisionEnterNotificator.OnCollisionEnterAction += Reset;
        HitNotificator.OnTouchAction += OnTouch;
    }

    public void Show(Vector3 position, MoveDirection moveDirection)
    {
        transform.localPosition = position;
        GO_Snail.SetActive(true);

        if (moveDirection == MoveDirection.Left)
        {
            AnimatinRoot.SetTrigger("LeftTrigger");
        }
        else
        {
            AnimatinRoot.SetTrigger("RightTrigger");

        }
    }

    /// <summary>
    /// Also used as the timeout path, so any outside call to Reset fires OnTimeOutAction too.
    /// </summary>
    public void Reset()
    {
        GO_Snail.SetActive(false);
        if (OnTimeOutAction != null)
        {
            OnTimeOutAction();
        }
    }

    public void OnTouch()
    {
        GO_Snail.SetActive(false);
        AudioManager.instance.PlaySfx(10);

        if (OnPickupAction != null)
        {
            OnPickupAction();
        }
    }
}
