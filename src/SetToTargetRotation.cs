/*
 * Rotates the object at 720 degrees per second toward the local rotation built from the
 * RotationX/Y/Z float parameters, which are read only at entry; exit does not snap it to the
 * target.
 */
using UnityEngine;

public class SetToTargetRotation : StateMachineBehaviour
{
	private Quaternion targetRotation;
	private float speed = 360.0f * 2.0f;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		targetRotation = Quaternion.Euler(
			animator.GetFloat("RotationX"),
			animator.GetFloat("RotationY"),
			animator.GetFloat("RotationZ"));
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.transform.localRotation = Quaternion.RotateTowards( animator.transform.localRotation, targetRotation, Time.deltaTime * speed );
	}
}
