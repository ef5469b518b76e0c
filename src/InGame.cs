/*
 * Animator state that shows the in-game HUD while it is active and hides it on exit; pressing
 * Escape during the state fires the "Pause Game" trigger.
 */
using UnityEngine;

public class InGame : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.inGameHUD.SetActive( true );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			animator.SetTrigger( "Pause Game" );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.inGameHUD.SetActive( false );
	}
}
