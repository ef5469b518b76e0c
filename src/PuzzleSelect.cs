using UnityEngine;
using UnityEngine.UI;

public class PuzzleSelect : MonoBehaviour {
	[SerializeField] private Text title;
	[SerializeField] private GameObject puzzlesContainer;
	[SerializeField] private GameObject rowPrefab;

	/// <summary>
	/// Each puzzle is playable if won or if it comes right after the last won one; later ones are
	/// locked.
	/// </summary>
	public void SetInfo (string titleText, bool[] puzzles) {
		// Remove all old childs
		foreach (Transform child in puzzlesContainer.transform) {
			// Destroy is deferred to the end of the frame, so old rows still exist while new ones
			// are added.
			Destroy(child.gameObject);
		}

		// Replace title
		title.text = titleText;

		// Read puzzles
		int lastPuzzle = -1;

		// Example: {true, false, false} gives Replay #1, Play #2, then locked Puzzle #3.
		for (int i = 0; i < puzzles.Length; i++) {
			// Create Prefab
			GameObject row = Instantiate(rowPrefab);
			// The row prefab must carry a PuzzleButton component.
			PuzzleButton buttonObj = row.GetComponent<PuzzleButton>();

			// If won or can play
			if (puzzles[i] || i <= lastPuzzle+1) {
				// Increment level
				int gameID = i+1;

				// Set On Click Event
				buttonObj.button.onClick.AddListener(() => { Game.Instance.PlayGame(gameID); });

				// If won
				if (puzzles[i]) {
					buttonObj.wonImage.SetActive(true); // Enable Won Image
					buttonObj.title.text = "Replay #" + (i+1); // Replay Text
					buttonObj.button.interactable = true; // Set Interactable

					// Only a won puzzle advances lastPuzzle, so at most one unwon puzzle past it
					// is unlocked.
					lastPuzzle = i; // Save last puzzle
					
				} else { // If not won
					buttonObj.wonImage.SetActive(false); // Disable won
					buttonObj.title.text = "Play #" + (i+1); // Play Text
					buttonObj.button.interactable = true; // Interactable
				}
			} else {
				// Set not interactable
				buttonObj.wonImage.SetActive(false);
				buttonObj.button.interactable = false;

				// Set Text
				buttonObj.title.text = "Puzzle #" + (i+1);
			}

			// Set Button to transform and scale
			buttonObj.transform.SetParent(puzzlesContainer.transform);
			// Reset scale after parenting, since SetParent keeps the world transform by default.
			buttonObj.transform.localScale = Vector3.one;
		}
	}
}
