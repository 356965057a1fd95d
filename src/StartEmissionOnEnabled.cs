/*
 * Plays every ParticleSystem on this object and its children when the object is enabled and stops
 * them when it is disabled, so the effects follow SetActive.
 */
using UnityEngine;

public class StartEmissionOnEnabled : MonoBehaviour
{
    public void OnEnable()
    {
        var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            particle.Play();
        }
    }

    public void OnDisable()
    {
        var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            particle.Stop();
        }
    }
}
