/*
 * Shows the hints menu while this animator state runs: it is activated at zero alpha on enter,
 * Escape fires a trigger, and exit deactivates it.
 */
using UnityEngine;

public class Hints : StateMachineBehaviour {
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Game.Instance.hintsMenu.GetComponent<CanvasGroup>().alpha = 0;
		Game.Instance.hintsMenu.SetActive(true);
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// The menu hides only when the controller leaves this state and OnStateExit runs.
			animator.SetTrigger("Close Hints");
		}
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Game.Instance.hintsMenu.SetActive(false);
	}
}
