/*
 * Acts as a pooled audio emitter. Assign claims it for an owner and clears usable, and LateUpdate
 * keeps it at the owner's position. It frees itself once the owner is destroyed or inactive and
 * its AudioSource has stopped playing. Assign and PlayAudio each start a one-second real-time
 * grace period, during which LateUpdate neither follows the owner nor frees the emitter.
 */
using UnityEngine;

public class SpotAudioListener : MonoBehaviour
{
    public int audioNumber;
    public Transform transformOwner;

    private float allowSoundOff;

    public bool usable = true;

    public void Assign(int newAudioNumber, Transform owner)
    {
        usable = false;
        audioNumber = newAudioNumber;
        transformOwner = owner;
        Debug.Log("assigned" + owner.name);

        transform.position = transformOwner.position;
        allowSoundOff = Time.realtimeSinceStartup + 1;
        this.gameObject.SetActive(true);
    }

    public void PlayAudio(AudioClip clip)
    {
        allowSoundOff = Time.realtimeSinceStartup + 1;
        this.gameObject.SetActive(true);
        audio.PlayOneShot(clip);
    }

    void LateUpdate()
    {
        if (usable)
        {
            return;
        }
        // Inside the grace period the emitter stays where it was placed.
        if(allowSoundOff > Time.realtimeSinceStartup)
        {
            return;
        }
        if (transformOwner != null)
        {
            transform.position = transformOwner.position;
            if (!transformOwner.gameObject.activeInHierarchy)
            {
                UnAssign();
            }
        }
        else
        {
            UnAssign();
        }
    }

    public void UnAssign()
    {
        // While a clip is still playing the emitter stays claimed; LateUpdate calls this again on
        // each frame until playback ends.
        if (audio.isPlaying)
        {
            return;
        }
        transformOwner = null;
        usable = true;
    }
}
