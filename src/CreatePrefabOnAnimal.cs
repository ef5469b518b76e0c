/*
 * Spawns a prefab when an animator state or sub-state machine is entered and parents it under the
 * animator's ParticleLocation location at zero local offset. It can destroy that object again when
 * the same state or machine exits.
 */
using UnityEngine;

public class CreatePrefabOnAnimal : StateMachineBehaviour {
	[SerializeField] private GameObject prefab;
	/// <summary>
	/// The last spawned instance, which DestroyPrefab removes.
	/// </summary>
	private GameObject prefabObject;
	[SerializeField] private bool onStateMachineEnter = false;
	[SerializeField] private bool onStateEnter = true;
	[SerializeField] private bool destroyOnExit = true;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (onStateEnter)
			CreatePrefab(animator);
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Exit destroys only if creation used the matching enter hook, so each flag pairs an enter
		// with its own exit.
		if (onStateEnter && destroyOnExit)
			DestroyPrefab(animator);
	}

	public override void OnStateMachineEnter (Animator animator, int stateMachinePathHash) {
		if (onStateMachineEnter)
			CreatePrefab(animator);
	}


	public override void OnStateMachineExit (Animator animator, int stateMachinePathHash) {
		if (onStateMachineEnter && destroyOnExit)
			DestroyPrefab(animator);
	}

	private void CreatePrefab (Animator animator) {
		prefabObject = Instantiate(prefab);
		// The animator's GameObject must carry a ParticleLocation component.
		prefabObject.transform.SetParent(animator.GetComponent<ParticleLocation>().location);
		prefabObject.transform.localPosition = Vector3.zero;
	}

	private void DestroyPrefab (Animator animator) {
		// Unity object truthiness is false if the object was never created or is already
		// destroyed.
		if (prefabObject)
			Destroy(prefabObject);
	}
}
