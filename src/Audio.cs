using UnityEngine;

/// <summary>
/// A sound effect asset: one of its clips plays as a one-shot at the sound-effects volume.
/// </summary>
public class Audio : ScriptableObject {
	public AudioClip[] clips;

	public void Play() {
		PlayAtPosition(Vector3.zero, true);
	}

	/// <summary>
	/// randomClip picks any of the clips; otherwise the first one plays.
	/// </summary>
	public void PlayAtPosition(Vector3 position, bool randomClip) {
		AudioClip clip = clips[randomClip ? Random.Range(0, clips.Length) : 0];
		AudioSource.PlayClipAtPoint(clip, position, SoundEffects.Instance.volume);
	}
}
