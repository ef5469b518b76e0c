/*
 * Passes a pointer press on this object to the receiver's OnPointerDown through SendMessage. If no
 * receiver is set, nothing happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColliderReceiver : MonoBehaviour, IPointerDownHandler {
	[SerializeField]
	private GameObject receiver;

	public void OnPointerDown(PointerEventData eventData) {
		if (receiver) {
			receiver.SendMessage("OnPointerDown", eventData, SendMessageOptions.DontRequireReceiver);
		}
	}
}
