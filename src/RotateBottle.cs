/*
 * Turns the object a quarter turn about its local Y axis at 360 degrees per second while the state
 * runs, taking 0.25 s for the 90 degrees. It snaps to the target on exit, so an early exit still
 * completes the turn.
 */
using UnityEngine;

public class RotateBottle : StateMachineBehaviour
{
	private Quaternion targetRotation;
	private float speed = 360.0f;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// The target is relative to the rotation at entry, so each entry adds another 90 degrees.
		targetRotation = animator.transform.localRotation * Quaternion.Euler( 0, 90, 0 );
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.transform.localRotation = Quaternion.RotateTowards( animator.transform.localRotation, targetRotation, Time.deltaTime * speed );
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.transform.localRotation = targetRotation;
	}
}
