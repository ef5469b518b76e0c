/*
 * Drives the spray particle systems under the animator's object. Entry finds them, shows their
 * renderers and sets power to maxPower, update lowers their start speed toward minPower, and exit
 * hides them again.
 */
using UnityEngine;

public class SprayBottle : StateMachineBehaviour
{
	public ParticleSystem[] hoseWaterSystems;
	public Renderer systemRenderer;
	public float maxPower = 20.0f;
	public float minPower = 5.0f;
	public float changeSpeed = 10.0f;

	private	float m_Power;

	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		m_Power = maxPower;
		hoseWaterSystems = animator.GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem system in hoseWaterSystems )
		{
			system.GetComponent<Renderer>().enabled = true;
		}
	}

	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// Lerp closes a fraction of the gap each frame; going from 20 toward 5 with changeSpeed 10
		// at 60 fps, the first step gives 17.5. Emission stops once power falls to 5.5 or below,
		// 10% above minPower, a value Lerp only approaches.
		m_Power = Mathf.Lerp( m_Power, minPower, Time.deltaTime * changeSpeed );
		foreach( ParticleSystem system in hoseWaterSystems )
		{
			system.startSpeed = m_Power;
			system.enableEmission = m_Power > minPower * 1.1f;
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		foreach( ParticleSystem system in hoseWaterSystems )
		{
			system.GetComponent<Renderer>().enabled = false;
		}
	}
}
