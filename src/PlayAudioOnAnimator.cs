/*
 * Plays a serialized Audio at the animator's position after delaySeconds. The timer starts on
 * state entry, on sub-state-machine entry, or on both, as the flags choose.
 */
using UnityEngine;

public class PlayAudioOnAnimator : StateMachineBehaviour
{
	[SerializeField]
	private Audio audio;
	[SerializeField]
	private bool onStateMachineEnter = false;
	[SerializeField]
	private bool onStateEnter = true;
	[SerializeField]
	private float delaySeconds;
	private float startTime;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if ( onStateEnter == true )
		{
			Init( animator );
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// A startTime of zero marks no pending sound, and it is reset before playing, so each
		// start gives at most one play.
		if ( startTime != 0.0f )
		{
			if ( Time.time - startTime >= delaySeconds )
			{
				startTime = 0.0f;
				PlayAudio( animator );
			}
		}
	}

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash )
	{
		if( onStateMachineEnter == true )
		{
			Init( animator );
		}
	}

	private void Init( Animator animator )
	{
		startTime = Time.time;
	}

	private void PlayAudio( Animator animator )
	{
		if ( audio )
		{
			audio.PlayAtPosition( animator.transform.position, true );
		}
	}
}
