/*
 * Sets the SFX mixer volume from a 0 to 1 slider value and plays a click through the manager's
 * mixer group on every change.
 */
using UnityEngine;
using UnityEngine.Audio;


public class AudioSlider : MonoBehaviour {
	public SiegeManager manager;
	public AudioMixer audioMixer;
	public AudioSource audio;
	public AudioClip SFXChangeSound;
	
	public float maxLevel = 0.0f;
	public float minLevel;
	
	// Use this for initialization
	void Start () {
		audio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		
		audio.outputAudioMixerGroup = manager.audioGroup;
		
		SFXChangeSound = Resources.Load ("sounds/SelectCard") as AudioClip;
	}
	
	public void setSFXLevel (float vol ) {
		// Zero goes straight to -80 dB, so a slider at its bottom mutes instead of stopping at
		// minLevel.
		if(vol==0) {
			audioMixer.SetFloat ("SFXVolume",-80.0f);
		} else {
			audioMixer.SetFloat ("SFXVolume",vol.RemapClamped(0,1,minLevel,maxLevel));
		}
		
		audio.PlayOneShot(SFXChangeSound);
	}
}
