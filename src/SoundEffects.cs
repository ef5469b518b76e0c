/*
 * Keeps the sound-effect volume in sync with a slider and the PlayerPrefs key SFXVolume, and plays
 * the menu click sound on pointer release.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundEffects : MonoBehaviour {
	private static SoundEffects _sfx;

	private SoundEffects() {}

	public static SoundEffects Instance {
		get {
			if (_sfx == null) {
				// Looked up once by object name, then cached.
				_sfx = GameObject.Find("Sound Effects").GetComponent<SoundEffects>();
			}

			return _sfx;
		}
	}

	[SerializeField] private Slider volumeSlider;
	public float volume = 1f;

	void Awake () {
		// Falls back to the field's default of 1 when no volume is saved.
		volumeSlider.value = PlayerPrefs.GetFloat("SFXVolume", volume);
	}

	public void VolumeSliderChanged () {
		volume = volumeSlider.value;
		PlayerPrefs.SetFloat("SFXVolume", volume);
	}

	public void OnPointerUp () {
		Game.Instance.menuButtonClickAudio.Play();

	}

}
