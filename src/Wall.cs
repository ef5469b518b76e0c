/*
 * Sets up one randomly chosen bowl per allowed animal in this cell, lets each interacting animal
 * claim the nearest free bowl, and slides claimed bowls toward it every frame.
 * SetMaxAnimalsAllowed must run first, because it creates the per-bowl arrays that the other
 * methods index. A bowl is free while its animator slot is null. Claiming a bowl swaps its
 * material and sets a target position, and releasing it restores both.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wall : Cell {
	[SerializeField] private Material bowlMaterial = null;
	[SerializeField] private Material bowlUsedMaterial = null;
	[SerializeField] private GameObject[] bowlPrefabs = null;
	[SerializeField] private float bowlMoveSpeed = 1f;
	[SerializeField] private float maxBowlMoveDistance = 0.3f;
	[SerializeField] private float smallBowlSize = 0.8f;
	[SerializeField] private float largeBowlSize = 0.8f;

	/// <summary>
	/// Row n-1 holds the local offsets for n bowls, and the unused trailing entries stay zero.
	/// </summary>
	private Vector3[,] positions = new Vector3[,]{
		{	new Vector3(0, 0, 0),
			new Vector3(0, 0, 0),
			new Vector3(0, 0, 0),
			new Vector3(0, 0, 0)},

		{	new Vector3(-0.2f, 0, -0.2f),
			new Vector3(0.2f, 0, 0.2f),
			new Vector3(0, 0, 0),
			new Vector3(0, 0, 0)},

		{	new Vector3(-0.25f, 0, -0.25f),
			new Vector3(0.25f, 0, 0),
			new Vector3(-0.25f, 0, 0.25f),
			new Vector3(0, 0, 0)},

		{	new Vector3(-0.25f, 0, -0.25f),
			new Vector3(0.25f, 0, 0.25f),
			new Vector3(-0.25f, 0, 0.25f),
			new Vector3(0.25f, 0, -0.25f)}
	};

	private GameObject[] bowls = null;
	private Animator[] bowlAnimalAnimators = null;
	private Vector3[] bowlStartPositions = null;
	private Vector3[] bowlTargetPositions = null;



	public override void SetMaxAnimalsAllowed(int maxAnimalsAllowed) {
		base.SetMaxAnimalsAllowed(maxAnimalsAllowed);

		// GetUpperBound(1)+1 is 4, so the arrays always hold four slots, but only the first
		// maxAnimalsAllowed are filled.
		bowls = new GameObject[positions.GetUpperBound(1) + 1];
		bowlAnimalAnimators = new Animator[bowls.Length];
		bowlStartPositions = new Vector3[bowls.Length];
		bowlTargetPositions = new Vector3[bowls.Length];

		if (maxAnimalsAllowed > 0) {
			for (int i = 0; i < maxAnimalsAllowed; i++) {
				GameObject bowl = Instantiate(bowlPrefabs[Random.Range(0, bowlPrefabs.Length)]);

				bowl.name = "Bowl";
				bowl.transform.SetParent(transform);
				// With three bowls, for example, the second bowl reads row 2 and sits at (0.25, 0,
				// 0).
				bowl.transform.localPosition = positions[maxAnimalsAllowed - 1, i];
				bowl.transform.localScale = (maxAnimalsAllowed == 1 ? largeBowlSize : smallBowlSize) * Vector3.one;
				// The pivot is the bowl's own position, so this random turn of up to 180 degrees
				// changes only its facing.
				bowl.transform.RotateAround(bowl.transform.position, bowl.transform.up, Random.Range(0f, 180f));
				bowl.GetComponentInChildren<Renderer>().material = bowlMaterial;

				bowls[i] = bowl;
				bowlAnimalAnimators[i] = null;
				bowlStartPositions[i] = bowl.transform.localPosition;
				bowlTargetPositions[i] = bowlStartPositions[i];
			}
		}
	}

	public override void AnimalIsInteractingWithCell(bool enabled, Animal animal, Animator animalAnimator) {
		if (enabled) {
			// Add all available bowls to list
			List<int> availableBowls = new List<int>();

			for (int i = 0; i < maxAnimalsAllowed; i++) {
				if (bowlAnimalAnimators[i] == null) {
					availableBowls.Add(i);
				}
			}

			if (availableBowls.Count > 0) {
				int bestIndex = 0;
				float distance = float.PositiveInfinity;
				Vector3 targetPosition = transform.InverseTransformPoint(animal.targetTile.transform.position);

				// Get closest available bowl
				foreach (int i in availableBowls) {
					// Squared distance keeps the same order without a square root, and the strict
					// < keeps the lower index on ties.
					float sqrMagnitude = Vector3.SqrMagnitude(targetPosition - bowlStartPositions[i]);

					if (sqrMagnitude < distance) {
						distance = sqrMagnitude;
						bestIndex = i;
					}
				}

				// Apply animation to bowl
				bowlAnimalAnimators[bestIndex] = animalAnimator;
				// The target scales the tile's local position rather than offsetting the bowl, so
				// a tile at (1,0,0) gives (0.3,0,0).
				bowlTargetPositions[bestIndex] = targetPosition * maxBowlMoveDistance;
				bowls[bestIndex].GetComponentInChildren<Renderer>().material = bowlUsedMaterial;
			}
		}
		else {
			for (int i = 0; i < maxAnimalsAllowed; i++) {
				// Every slot held by this animator is released, not just the first.
				if (bowlAnimalAnimators[i] == animalAnimator) {
					bowlAnimalAnimators[i] = null;
					bowlTargetPositions[i] = bowlStartPositions[i];
					bowls[i].GetComponentInChildren<Renderer>().material = bowlMaterial;
				}
			}
		}
	}

	private void Update() {
		for (int i = 0; i < maxAnimalsAllowed; i++) {
			// MoveTowards limits each step to deltaTime*bowlMoveSpeed and stops exactly on the
			// target.
			bowls[i].transform.localPosition = Vector3.MoveTowards(bowls[i].transform.localPosition, bowlTargetPositions[i], Time.deltaTime * bowlMoveSpeed);
		}
	}
}
