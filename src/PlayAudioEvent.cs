/*
 * Plays the object's audio when sound is enabled, except during quick start or while the hero is
 * disabled.
 */
using UnityEngine;

public class PlayAudioEvent : MonoBehaviour {
	void PlayAudio (){
		if (RunnerHero.quickStartGame || !RunnerHero.current.enabled){
			return;
		}
		if (GameSettings.GetSound()){
			audio.Play();
		}
	}
}
