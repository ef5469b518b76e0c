using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineMeshes : MonoBehaviour {
	/// <summary>
	/// Bakes every child mesh into one mesh in this object's space, then hides the children so
	/// nothing is drawn twice.
	/// </summary>
	void Start () {
		// This includes the MeshFilter on this object itself, since GetComponentsInChildren
		// searches the root too.
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		for (int i = 0; i < meshFilters.Length; i++) {
			combine[i].mesh = meshFilters[i].sharedMesh;
			combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}

		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// Reactivates this object in case it was disabled as one of the collected filters above.
		transform.gameObject.SetActive(true);
	}
}
