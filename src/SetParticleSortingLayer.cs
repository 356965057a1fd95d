/*
 * Moves the attached particle system's renderer onto the configured sorting layer at startup.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class SetParticleSortingLayer : MonoBehaviour
{
    public string sortingLayerName;

    private void Start()
    {
        particleSystem.renderer.sortingLayerName = sortingLayerName;
    }
}
