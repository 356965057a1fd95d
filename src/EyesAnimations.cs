using UnityEngine;

/// <summary>
/// Keeps a bird's eye animation in step with slow time.
/// </summary>
public class EyesAnimations : MonoBehaviour
{
    public Animator EyesAnimator;

    public void SlowTime(float value)
    {
        EyesAnimator.speed = value;
    }

    public void CancelSlowTime()
    {
        EyesAnimator.speed = 1;
    }
}
