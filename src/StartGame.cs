/*
 * Starts a new game through Game.CreateNewGame each time the state is entered.
 */
using UnityEngine;

public class StartGame : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		Game.Instance.CreateNewGame();
	}
}
