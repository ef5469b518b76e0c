/*
 * Intro display that spawns one copy of prefab at each positions transform, all sharing
 * animatorController. It broadcasts triggers and state plays to every copy, and a left press fires
 * "Play" on all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class IntroAnimal : MonoBehaviour, IPointerDownHandler {
	public GameObject prefab;
	[SerializeField]
	private Transform[] positions;
	private Animator[] animalAnimators;
	public RuntimeAnimatorController animatorController;
	public string title;
	public bool isCat;

	// Unity Methods
	void Awake() {
		// animalAnimators runs parallel to positions. Every broadcast method relies on Awake
		// having filled it.
		animalAnimators = new Animator[positions.Length];

		for (int i = 0; i < positions.Length; i++) {
			GameObject model = Instantiate(prefab);
			model.name = "Model";
			model.transform.SetParent(positions[i]);
			model.transform.localPosition = Vector3.zero;
			model.transform.localScale = Vector3.one;
			animalAnimators[i] = model.GetComponent<Animator>();
			animalAnimators[i].runtimeAnimatorController = animatorController;
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left) {
			foreach (Animator anim in animalAnimators) {
				anim.SetTrigger("Play");
			}
		}
	}

	public void SetTrigger(string name) {
		foreach (Animator anim in animalAnimators) {
			anim.SetTrigger(name);
		}
	}

	public void Play(string name) {
		foreach (Animator anim in animalAnimators) {
			anim.Play(name);
		}
	}
}
