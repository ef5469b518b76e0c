/*
 * Physics raycaster that ignores pointer positions outside its camera's pixel viewport, and does
 * nothing when there is no camera. Each split-screen camera therefore raycasts only where it is
 * drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class PhysicsRaycasterWithViewport : PhysicsRaycaster {
	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
		if (eventCamera == null) {
			return;
		}

		if (!eventCamera.pixelRect.Contains(eventData.position)) {
			return;
		}

		base.Raycast(eventData, resultAppendList);
	}
}
