/*
 * Puzzle select state: the menu is switched on fully transparent on entry and off on exit, and
 * Escape jumps straight back to the "Main Menu" state with Play rather than a trigger.
 */
using UnityEngine;

public class PuzzleSelectMenu : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.puzzleSelectMenu.GetComponent<CanvasGroup>().alpha = 0.0f;
		Game.Instance.puzzleSelectMenu.SetActive( true );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			animator.Play("Main Menu");
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.puzzleSelectMenu.SetActive( false );
	}
}
