/*
 * Writes a random value to the "Index" integer parameter on state entry, on sub-state-machine
 * entry, or on both, as the flags choose.
 */
using UnityEngine;

public class RandomAnimationIndex : StateMachineBehaviour
{
	[SerializeField]
	private bool onStateMachineEnter = false;
	[SerializeField]
	private bool onStateEnter = true;
	[SerializeField]
	private int numTransitions;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( onStateEnter == true )
		{
			// Integer Random.Range excludes its upper bound, so numTransitions 3 yields 0, 1 or 2.
			animator.SetInteger( "Index", Random.Range( 0, numTransitions ) );
		}
	}

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash )
	{
		if ( onStateMachineEnter == true )
		{
			animator.SetInteger( "Index", Random.Range( 0, numTransitions ) );
		}
	}
}
