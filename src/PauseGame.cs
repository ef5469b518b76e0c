/*
 * Pause state: shows the pause menu at zero scale on entry and hides it on exit; Escape fires
 * "Show Main Menu".
 */
using UnityEngine;

public class PauseGame : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// The next game button appears only outside Insane difficulty and while gameID is below
		// puzzlesPerDifficulty, e.g. game 4 of 5 shows it and game 5 does not.
		Game.Instance.pauseMenuNextGameButton.SetActive( Game.Instance.difficulty != Game.Difficulty.Insane && Game.Instance.gameID < Game.Instance.puzzlesPerDifficulty );
		Game.Instance.pauseMenu.transform.localScale = Vector3.zero;
		Game.Instance.pauseMenu.SetActive( true );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			animator.SetTrigger( "Show Main Menu" );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.pauseMenu.SetActive( false );
	}
}
