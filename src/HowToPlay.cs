/*
 * Shows the how-to-play menu while this animator state runs: it is activated at zero alpha on
 * enter, Escape fires a trigger, and exit deactivates it.
 */
using UnityEngine;

public class HowToPlay : StateMachineBehaviour {
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Game.Instance.howToPlayMenu.GetComponent<CanvasGroup>().alpha = 0;
		Game.Instance.howToPlayMenu.SetActive(true);
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// The menu hides only when the controller leaves this state and OnStateExit runs.
			animator.SetTrigger("Close How To Play");
		}
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Game.Instance.howToPlayMenu.SetActive(false);
	}
}
