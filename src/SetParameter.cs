/*
 * Sets the bool parameter named parameterName to boolValue when the state is entered, when its
 * sub-state machine is entered, or both, as the two flags choose; with both flags off it does
 * nothing.
 */
using UnityEngine;

public class SetParameter : StateMachineBehaviour
{
	[SerializeField]
	private string parameterName;
	[SerializeField]
	private bool onStateMachineEnter = false;
	[SerializeField]
	private bool boolValue = true;
	[SerializeField]
	private bool onStateEnter = true;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( onStateEnter == true )
		{
			animator.SetBool( parameterName, boolValue );
		}
	}

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash )
	{
		if ( onStateMachineEnter == true )
		{
			animator.SetBool( parameterName, boolValue );
		}
	}
}
