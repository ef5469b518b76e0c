/*
 * Eases the animator's object toward a rotated local offset while the state runs and snaps it back
 * when the state ends, optionally also easing its parent's local position toward zero. Entry
 * records the start positions and the target, update eases toward the target or back toward the
 * start, and exit restores the recorded positions. All three callbacks use the same bool-parameter
 * gate.
 */
using UnityEngine;

public class OffsetWhileActive : StateMachineBehaviour
{
	[SerializeField]
	private Vector3 offset;
	[SerializeField]
	private Vector3 offsetForSmallAnimals;
	private Vector3 targetPosition;
	private Vector3 startPosition;
	[SerializeField]
	private bool discountParentLocalPosition;
	private Vector3 targetParentPosition;
	private Vector3 startParentPosition;
	[SerializeField]
	private float speed = 1.0f;
	[SerializeField]
	private float discountSpeed = 1.0f;
	[SerializeField]
	private string onlyIfParameterName;
	[SerializeField]
	private bool boolValue = true;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// The gate passes when no parameter name is set or when the named bool equals boolValue;
		// update and exit repeat the same test.
		if( onlyIfParameterName == string.Empty || animator.GetBool( onlyIfParameterName ) == boolValue )
		{
			startPosition = animator.transform.localPosition;
			Quaternion rotation = Quaternion.Euler( animator.GetFloat( "RotationX" ), animator.GetFloat( "RotationY" ), animator.GetFloat( "RotationZ" ) );
			Animal animal = animator.transform.parent.parent.GetComponent<Animal>();
			// The target is an absolute local position, not one added to startPosition, and an
			// Animal whose count is not 1 uses offsetForSmallAnimals; e.g. offset (0,0,1), no
			// extra offset and RotationY 90 give a target of (1,0,0).
			targetPosition = rotation * ( ( animal.count != 1 ? offsetForSmallAnimals : offset ) + animal.additionalEatingOffset );
			if( discountParentLocalPosition == true )
			{
				startParentPosition = animator.transform.parent.localPosition;
				targetParentPosition = Vector3.zero;
			}
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( onlyIfParameterName == string.Empty || animator.GetBool( onlyIfParameterName ) == boolValue )
		{
			// During a transition the object eases back toward its start; Lerp with Time.deltaTime
			// * speed closes a fixed fraction of the remaining gap each frame, about 1.7% at 60
			// fps with speed 1.
			if( animator.IsInTransition( layerIndex ) == true )
			{
				animator.transform.localPosition = Vector3.Lerp( animator.transform.localPosition, startPosition, Time.deltaTime * speed );
				if( discountParentLocalPosition == true )
				{
					animator.transform.parent.localPosition = Vector3.Lerp( animator.transform.parent.localPosition, startParentPosition, Time.deltaTime * discountSpeed );
				}
			}
			else
			{
				animator.transform.localPosition = Vector3.Lerp( animator.transform.localPosition, targetPosition, Time.deltaTime * speed );
				if( discountParentLocalPosition == true )
				{
					animator.transform.parent.localPosition = Vector3.Lerp( animator.transform.parent.localPosition, targetParentPosition, Time.deltaTime * discountSpeed );
				}
			}
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( onlyIfParameterName == string.Empty || animator.GetBool( onlyIfParameterName ) == boolValue )
		{
			// Snapping to the recorded positions finishes any easing still under way when the
			// state ends.
			animator.transform.localPosition = startPosition;
			if( discountParentLocalPosition == true )
			{
				animator.transform.parent.localPosition = startParentPosition;
			}
		}
	}
}
