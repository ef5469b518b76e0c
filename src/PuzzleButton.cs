/*
 * Holds references to one puzzle row's button, title label and won marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleButton : MonoBehaviour {
	public Button button;
	public Text title;
	public GameObject wonImage;
}
