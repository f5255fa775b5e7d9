using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable so these fields can be edited in the inspector when held by a component.
/// </summary>
[System.Serializable]
public class Particle
{
    public enum StopAction { None, Disable, Destroy, Callback }

    [Space(10)]
    public ParticleSystem particleSystem;
    public string label = "Enter Label Here";

    [Space(7)]
    public bool playOnAwake = false;
    // Will disable the object holding the particle effect, when the particle effect stops.
    // Will destroy the object holding the particle effect, when it stops playing.
    [Space(7)]
    public StopAction actions;
}
