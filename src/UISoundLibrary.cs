/*
 * Plays user-interface clips through this object's audio source when sound is on in GameSettings.
 * The constructor stores the instance in the static current field. The static Play methods go
 * through that stored instance, while the PlayDirect methods use the instance they are called on.
 * Each path ends in Play, so one setting controls every clip.
 */
using UnityEngine;

public class UISoundLibrary : MonoBehaviour {
	public static UISoundLibrary current;
	public AudioClip audioDown;
	public AudioClip audioUp;
	public AudioClip audioSwipe;
	public AudioClip audioProgress;
	public AudioClip audioOkay;
	public AudioClip audioWrong;
	public AudioClip audioCancel;
	public AudioClip audioClose;
	public AudioClip audioOpen;
	
	public UISoundLibrary()
	{
		current = this;
	}

	public void Play( AudioClip clip )
	{
		// Every clip passes this check, so turning sound off silences both static and instance
		// calls; PlayOneShot lets overlapping clips play together.
		if(GameSettings.GetSound())
			audio.PlayOneShot(clip);
	}
	
	public static void PlayDown()
	{
		// Depends on current, which is set when an instance is constructed.
		current.Play(current.audioDown);
	}
	public static void PlayUp()
	{
		current.Play(current.audioUp);
	}
	public static void PlaySwipe()
	{
		current.Play(current.audioSwipe);
	}
	public static void PlayProgress()
	{
		current.Play(current.audioProgress);
	}
	public static void PlayOkay()
	{
		current.Play(current.audioOkay);
	}
	public static void PlayCancel()
	{
		current.Play(current.audioCancel);
	}
	public static void PlayClose()
	{
		current.Play(current.audioClose);
	}
	public static void PlayOpen()
	{
		current.Play(current.audioOpen);
	}
	public static void PlayWrong()
	{
		current.Play(current.audioWrong);
	}

	/// <summary>
	/// Takes a swipe vector but has an empty body.
	/// </summary>
	public void Swipe( Vector2 swipe )
	{

	}
	
	public void PlayDirectDown()
	{
		Play(audioDown);
	}
	public void PlayDirectUp()
	{
		Play(audioUp);
	}
	public void PlayDirectSwipe()
	{
		Play(audioSwipe);
	}
	public void PlayDirectProgress()
	{
		Play(audioProgress);
	}
	public void PlayDirectOkay()
	{
		Play(audioOkay);
	}
	public void PlayDirectCancel()
	{
		Play(audioCancel);
	}
	public void PlayDirectClose()
	{
		Play(audioClose);
	}
	public void PlayDirectOpen()
	{
		Play(audioOpen);
	}
	public void PlayDirectWrong()
	{
		Play(audioWrong);
	}
}
