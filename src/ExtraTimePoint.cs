using UnityEngine;
using System;

/// <summary>
/// The extra-time bonus dropped where a bird was hit. A tap picks it up; otherwise it times out
/// after LifeTime, which runs slower while time is slowed.
/// </summary>
public class ExtraTimePoint : MonoBehaviour
{
    public Action OnPickupAction;
    public Action OnTimeOutAction;

    public float LifeTime = 2f;
    public Animator AnimationRoot;
    public HitNotificator HitNotificator;

    private float _life;
    private float _speed = 1;

    public void Start()
    {
        HitNotificator.OnTouchAction += OnTouch;
        gameObject.SetActive(false);
    }

    public void Show(Vector2 position)
    {
        transform.localPosition = new Vector3(position.x, position.y, 0);
        _life = LifeTime;
        gameObject.SetActive(true);
    }

    public void Update()
    {
        _life -= Time.deltaTime * _speed;

        if (_life <= 0)
        {
            gameObject.SetActive(false);
            if (OnTimeOutAction != null)
            {
                OnTimeOutAction();
            }
        }
    }

    public void SlowTime(float value)
    {
        _speed = value;
        AnimationRoot.speed = value;
    }

    public void CancelSlowTime()
    {
        _speed = 1;
        AnimationRoot.speed = 1;
    }

    public void OnTouch()
    {
        gameObject.SetActive(false);
        AudioManager.instance.PlaySfx(11);

        if (OnPickupAction != null)
        {
            OnPickupAction();
        }
    }
}
