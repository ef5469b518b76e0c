/*
 * Switches from the intro view to the gameplay cameras, destroys the intro animal, and fires
 * "Continue" within the same entry call, so the state is only passed through.
 */
using UnityEngine;

public class SetUpGame : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.mainMenu.SetActive( false );

		Game.Instance.introCam.gameObject.SetActive( false );
		Game.Instance.mainCam.gameObject.SetActive( true );
		Game.Instance.cuteCam.gameObject.SetActive( true );
		Game.Instance.dividerCam.gameObject.SetActive( true );

		Destroy( Game.Instance.introAnimal.gameObject );
		animator.SetTrigger( "Continue" );
	}
}
