using UnityEngine;

/// <summary>
/// Action sound clip lists for the runner, sorted by event.
/// </summary>
public class ActionSoundLibrary : MonoBehaviour {
    public AudioClip[] slide;
    public AudioClip[] jump;
    public AudioClip[] switchLane;
    public AudioClip[] slashHit;
    public AudioClip[] hitConfirm;
    public AudioClip[] slashMiss;
}
