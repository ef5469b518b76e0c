/*
 * Exposes a single Transform field and has no behaviour of its own.
 */
using UnityEngine;

public class ParticleLocation : MonoBehaviour {
	public Transform location;
}
