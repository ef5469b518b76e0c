/*
 * Base cell component that stores its type and animal limit, shows text through an optional label,
 * and remembers a warned state. The virtual hooks here do nothing or return fixed defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour {
	public enum Type {
		Path,
		Wall,
		Food,
		Annoyance
	};

	public Type type;
	public int maxAnimalsAllowed;

	[SerializeField]
	protected Text label;
	protected bool isWarned;

	protected virtual void Awake () {
		SetLabel(string.Empty);
	}

	public virtual void SetLabel(string message) {
		if (label) {
			label.text = message;
		}
	}

	/// <summary>
	/// isWarned is stored even when there is no label, so IsWarned still reports the state.
	/// </summary>
	public virtual void SetStatus(bool warn) {
		if (label) {
			label.color = warn ? Color.red : Color.white;
		}

		isWarned = warn;
	}

	public virtual void SetMaxAnimalsAllowed(int maxAnimals) {
		maxAnimalsAllowed = maxAnimals;
	}

	public virtual void AnimalCanSeeCell(bool canSee) {
	}

	public virtual bool IsCovered() {
		return true;
	}

	public virtual bool IsWarned() {
		return isWarned;
	}

	public virtual void AnimalIsInteractingWithCell(bool enabled, Animal animal, Animator animalAnimator) {
	}
}
