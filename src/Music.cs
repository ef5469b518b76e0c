/*
 * Plays tracks in order and wraps at both ends. Update moves on to the next track when playback is
 * not paused and the source has stopped. NextTrack and PreviousTrack clear isPaused first, so Play
 * starts the new clip rather than unpausing. Play and Pause swap which of the play and pause
 * buttons can be clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Music : MonoBehaviour {
	[SerializeField]
	private AudioClip[] tracks;
	private AudioSource audioSource;
	private int index;
	[SerializeField]
	private Button pauseButton;
	[SerializeField]
	private Button playButton;
	[SerializeField]
	private Button previousButton;
	[SerializeField]
	private Button nextButton;
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Slider volumeSlider;
	public bool isPaused;

	void Awake () {
		audioSource = GetComponent<AudioSource>();
		previousButton.interactable = true;
		nextButton.interactable = true;
		// Volume is restored from MusicVolume, falling back to the source's own volume.
		// VolumeSliderChanged writes it back.
		volumeSlider.value = PlayerPrefs.GetFloat("MusicVolume", audioSource.volume);

		isPaused = false;
		index = 0;
		Play(false);
	}

	void Update() {
		if (!isPaused && !audioSource.isPlaying) {
			// Passes false so automatic advances make no click sound.
			NextTrack(false);
		}
	}

	// Custom methods
	public void NextTrack(bool playButtonClick = true) {
		audioSource.Stop();
		isPaused = false;

		// Example: with 3 tracks, index 2 wraps to 0.
		index = (index + 1) % tracks.Length;
		Play(playButtonClick);
	}

	public void PreviousTrack() {
		audioSource.Stop();
		isPaused = false;

		index -= 1;
		if (index < 0) {
			index = tracks.Length - 1;
		}
		Play();
	}

	public void Pause() {
		isPaused = true;
		audioSource.Pause();
		pauseButton.interactable = false;
		playButton.interactable = true;
		titleLabel.text = "Paused: <color=#99CCFF><i>\"" + audioSource.clip.name + "\"</i></color> by Isaac Shepard";
		Game.Instance.menuButtonClickAudio.Play();
	}

	public void Play(bool playButtonClick = true) {
		audioSource.clip = tracks[index];
		// Resumes the paused clip instead of restarting it; changing track clears isPaused first.
		if (isPaused) {
			audioSource.UnPause();
		} else {
			audioSource.Play();
		}
		isPaused = false;
		pauseButton.interactable = true;
		playButton.interactable = false;
		titleLabel.text = "Now Playing: <color=#99CCFF><i>\"" + audioSource.clip.name + "\"</i></color> by Isaac Shepard";
		if (playButtonClick) {
			Game.Instance.menuButtonClickAudio.Play();
		}
	}

	public void VolumeSliderChanged() {
		audioSource.volume = volumeSlider.value;

		PlayerPrefs.SetFloat("MusicVolume", audioSource.volume);
	}
}
