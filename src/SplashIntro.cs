/*
 * First screen state: on entry only the splash camera stays on, and every other camera, the intro
 * container and every menu are switched off. While the state runs, Escape quits and a left click
 * jumps to the "Intro" state.
 */
using UnityEngine;

public class SplashIntro : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.splashCam.gameObject.SetActive( true );
		Game.Instance.introCam.gameObject.SetActive( false );
		Game.Instance.introContainer.SetActive( false );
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
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit();
		}

		if ( Input.GetMouseButtonDown( 0 ) )
		{
			// Play enters "Intro" directly, and Intro's entry code is what turns the splash camera
			// off, since this state's exit does nothing.
			animator.Play( "Intro" );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
	}
}
