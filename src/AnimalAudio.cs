using UnityEngine;

/// <summary>
/// An animal's sounds, each with the delay after which it plays once its state starts.
/// </summary>
public class AnimalAudio : MonoBehaviour {
	public Audio cryAudio;
	public float cryDelaySeconds;
	public Audio eatAudio;
	public float eatDelaySeconds;
	public Audio sleepAudio;
	public float sleepDelaySeconds;
	public Audio whineAudio;
	public float whineDelaySeconds;
	public Audio scratchAudio;
	public float scratchDelaySeconds;
}
