using UnityEngine;

/// <summary>
/// Plays and stops the particle systems on its object and under it. activate starts the ones not
/// already playing; deactivate stops emitting, and also clears the live particles when clear is set.
/// </summary>
public class ParticlePlayer : MonoBehaviour
{
    public void activate()
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            if (!p.isPlaying)
            {
                p.Play(false);
            }
        }
    }

    public void deactivate(bool clear)
    {
        foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
        {
            p.Stop(false, clear ? ParticleSystemStopBehavior.StopEmittingAndClear : ParticleSystemStopBehavior.StopEmitting);
        }
    }
}
