// Stand-in for the standard assets' AutoCam camera rig: it keeps its camera at the target plus
// offset, looking at the target plus lookAtOffset. Written from its callers; not the asset's code.
using UnityEngine;

namespace UnityStandardAssets.Cameras {
	public class AutoCam : MonoBehaviour {
		public Vector3 offset;
		public Vector3 lookAtOffset;
		private Transform target;

		public void SetTarget(Transform newTransform) {
			target = newTransform;
		}

		void Update() {
			if (target) {
				transform.position = target.position + offset;
				transform.rotation = Quaternion.LookRotation(target.position + lookAtOffset - transform.position);
			}
		}
	}
}
