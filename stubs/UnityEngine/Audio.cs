// Stand-in for the Unity engine's AudioSource, AudioClip, AudioMixer and AudioMixerGroup (not the real engine; silent).
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Silent audio types: Play and PlayOneShot do nothing, unlike Unity, which plays sound.
	/// </summary>
	public sealed class AudioClip : Object {
		public float length;
	}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		public void Play() {}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {}
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}

	public class AudioMixerGroup : Object {
		public AudioMixer audioMixer;
	}
}
