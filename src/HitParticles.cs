using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled hit burst. Particles holds one system per bird type; the object is busy (not Enabled)
/// until the burst has played for its duration, or ShowTime if longer.
/// </summary>
public class HitParticles : MonoBehaviour
{
    public List<ParticleSystem> Particles = new List<ParticleSystem>();
    public float ShowTime = 1f;

    public bool Enabled
    {
        get { return _enabled; }
    }

    private bool _enabled = true;

    public void Show(int pointType)
    {
        StartCoroutine(Play(Particles[pointType]));
    }

    /// <summary>
    /// Hiding stops the coroutine, so the object is freed here instead.
    /// </summary>
    public void OnDisable()
    {
        _enabled = true;
    }

    private IEnumerator Play(ParticleSystem particles)
    {
        _enabled = false;
        particles.Play();
        yield return new WaitForSeconds(Mathf.Max(particles.duration, ShowTime));
        particles.Stop();
        _enabled = true;
    }
}
