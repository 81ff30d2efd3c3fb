/*
 * Gives a progress bar short feedback pulses. Shake and Quake start a size pulse unless one is
 * already running or NoShake has turned shaking off. NoShake has no counterpart here, so shaking
 * stays off once it is called. isShaking stays set for the whole pulse. CoroutineQuake is a
 * position jitter that ends back at the position recorded in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeshProgressBarParent : MonoBehaviour
{
    bool isShaking = false;
    Vector3 origLocalPos = Vector3.zero;
    bool allowShake = true;

    public void Awake() {
        origLocalPos = transform.localPosition;
    }

    public void NoShake() {
        allowShake = false;
    }
    public void Shake() {
        Quake(0.1f);
    }
    public void Quake(float strength) {
        if (isShaking || !allowShake) {
            return;
        }
        StopCoroutine("CoroutineSize");
        StartCoroutine(CoroutineSize(strength));
    }

    /// <summary>
    /// Starts at scale 0.205 and shrinks by 0.1 per second until the offset drops below -0.001,
    /// which takes about 0.06 seconds, then snaps to exactly 0.2.
    /// </summary>
    IEnumerator CoroutineSize(float strength) {
        isShaking = true;

        float sizeOffset = 0.005f;
        while (sizeOffset > -0.001f) {
            sizeOffset -= Time.deltaTime * 0.1f;
            transform.localScale = new Vector3(0.2f + sizeOffset, 0.2f + sizeOffset, 0.2f + sizeOffset);
            yield return null;
        }

        transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        isShaking = false;
        yield return null;
    }
    IEnumerator CoroutineQuake(float strength) {
        float timeToStop = Time.realtimeSinceStartup + 0.1f;
        timeToStop = Time.realtimeSinceStartup + 10f;

        float shakeStop = 0;
        float shakeStrength = 0;
        bool firstQuake = true;

        shakeStrength = strength * 0.5f;

        Vector3 offset = Vector3.zero;
        isShaking = true;

        offset.x = shakeStrength;
        offset.y = shakeStrength;

        shakeStop = 0.05f;
        int shakes = 2;
        // Runs two frames of random offset. The range is scaled by -0.3 after the first, so the
        // second offset stays within 0.3 of the first range.
        while (shakes > 0) {
            shakes--;
            if (firstQuake) {
                firstQuake = false;
            }

            offset.x = Random.Range(-shakeStrength, shakeStrength);
            offset.y = Random.Range(-shakeStrength, shakeStrength);
            shakeStrength *= -0.3f;

            transform.localPosition = origLocalPos + offset;
            yield return null;
        }
        transform.localPosition = origLocalPos;
        isShaking = false;
        yield return null;
    }
}
