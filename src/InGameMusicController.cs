/*
 * Plays the attached audio source as a loop and pauses it, doing nothing if it is already in the
 * requested state. Because Pause keeps the position, Play resumes from where it stopped.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class InGameMusicController : MonoBehaviour {
	public AudioClip inGameMusic;

	public void Play () {
		if(!this.GetComponent<AudioSource>().isPlaying)
		{
			this.GetComponent<AudioSource>().loop = true;
			this.GetComponent<AudioSource>().Play();
		}

	}
	
	public void Pause () {
		if(this.GetComponent<AudioSource>().isPlaying)
		{
			this.GetComponent<AudioSource>().Pause();
		}
	}
}
