/*
 * Plays one of the sounds held by an AnimalAudio on the animator's grandparent, after that sound's
 * own delay. Init runs on state entry, on sub-state-machine entry, or on both, as the flags
 * choose. It picks the clip and delay by audioType and records the start time, and update then
 * plays the sound once.
 */
using UnityEngine;

public class PlayAudioOnAnimal : StateMachineBehaviour
{
	private enum AudioType
	{
		Cry,
		Eat,
		Sleep,
		Whine,
		Scratch,
	};

	[SerializeField]
	private AudioType audioType;
	[SerializeField]
	private bool onStateMachineEnter = false;
	[SerializeField]
	private bool onStateEnter = true;
	private float delaySeconds;
	private float startTime;
	private Audio audio;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( onStateEnter == true )
		{
			Init( animator );
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// A startTime of zero means nothing is pending, and it is cleared before playing, so each
		// Init gives one sound; e.g. a 0.5 s delay and Init at 10.0 s play on the first update at
		// or after 10.5 s.
		if( startTime != 0.0f )
		{
			if( Time.time - startTime >= delaySeconds )
			{
				startTime = 0.0f;
				PlayAudio( animator );
			}
		}
	}

	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash )
	{
		if (onStateMachineEnter == true)
		{
			Init( animator );
		}
	}

	private void Init( Animator animator )
	{
		startTime = Time.time;

		// If the grandparent has no AnimalAudio, audio and delaySeconds keep whatever values they
		// held before.
		AnimalAudio animalAudio = animator.transform.parent.parent.GetComponent<AnimalAudio>();
		if( animalAudio )
		{
			if( audioType == AudioType.Cry )
			{
				audio = animalAudio.cryAudio;
				delaySeconds = animalAudio.cryDelaySeconds;
			}
			else if( audioType == AudioType.Eat )
			{
				audio = animalAudio.eatAudio;
				delaySeconds = animalAudio.eatDelaySeconds;
			}
			else if( audioType == AudioType.Sleep )
			{
				audio = animalAudio.sleepAudio;
				delaySeconds = animalAudio.sleepDelaySeconds;
			}
			else if( audioType == AudioType.Whine )
			{
				audio = animalAudio.whineAudio;
				delaySeconds = animalAudio.whineDelaySeconds;
			}
			else if( audioType == AudioType.Scratch )
			{
				audio = animalAudio.scratchAudio;
				delaySeconds = animalAudio.scratchDelaySeconds;
			}
		}
	}

	private void PlayAudio( Animator animator )
	{
		// PlayAudio does nothing when no clip is set.
		if( audio )
		{
			audio.PlayAtPosition( animator.transform.position, true );
		}
	}
}
