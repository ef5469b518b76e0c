/*
 * Intro screen state. On entry it turns on only the intro camera and intro container, switches off
 * every other camera and menu, then builds the board. While the state runs, Escape quits the
 * application and a left click moves on to the main menu.
 */
using UnityEngine;

public class Intro : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.introCam.gameObject.SetActive( true );
		Game.Instance.introContainer.SetActive( true );

		Game.Instance.splashCam.gameObject.SetActive( false );
		Game.Instance.dividerCam.gameObject.SetActive( false );
		Game.Instance.cuteCam.gameObject.SetActive( false );
		Game.Instance.mainCam.gameObject.SetActive( false );
		Game.Instance.mainMenu.SetActive( false );
		Game.Instance.inGameHUD.SetActive( false );
		Game.Instance.musicMenu.SetActive( false );
		Game.Instance.puzzleSelectMenu.SetActive( false );
		Game.Instance.winMenu.SetActive( false );
		Game.Instance.pauseMenu.SetActive( false );
		Game.Instance.howToPlayMenu.SetActive( false );
		Game.Instance.hintsMenu.SetActive( false );
		Game.Instance.CreateBoard();
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit();
		}

		if ( Input.GetMouseButtonDown( 0 ) )
		{
			// Play switches straight to the "Main Menu" state without waiting for any transition
			// condition.
			animator.Play("Main Menu");
		}
	}
}
