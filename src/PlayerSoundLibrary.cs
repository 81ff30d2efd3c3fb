/*
 * Holds arrays of voice clips, one per hero action from death to revive, with no playback logic of
 * its own.
 */
using UnityEngine;

public class PlayerSoundLibrary : MonoBehaviour {
    public AudioClip[] voiceDeath;
    public AudioClip[] voiceAttack;
    public AudioClip[] voiceSlash;
    public AudioClip[] voiceDodge;
    public AudioClip[] voiceJump;
    public AudioClip[] voiceSlide;
    public AudioClip[] voiceTurnCorner;
    public AudioClip[] voiceThrowShuriken;
    public AudioClip[] voiceRevive;
}
