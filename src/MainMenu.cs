/*
 * Main menu state: on entry the main menu is made active at zero scale and the music menu at zero
 * alpha, so both start active but invisible; the intro animal plays "Idle", and Escape quits.
 */
using UnityEngine;

public class MainMenu : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.mainMenu.transform.localScale = Vector3.zero;
		Game.Instance.mainMenu.SetActive( true );
		Game.Instance.introAnimal.Play( "Idle" );
		Game.Instance.musicMenu.GetComponent<CanvasGroup>().alpha = 0.0f;
		Game.Instance.musicMenu.SetActive( true );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit();
		}
	}
}
