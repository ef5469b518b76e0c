/*
 * Turns pointer presses into short or long press events for the left and right buttons.
 * OnPointerDown records the start time and the button. Update fires the long event once the hold
 * passes durationThreshold, and OnPointerUp fires the short event only if no long event fired.
 * Moving the pointer off the object cancels the press, so nothing fires on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
	[Tooltip("How long must pointer be down on this object to trigger a long press")]
	public float durationThreshold = 1.0f;
	public UnityEvent onShortLeftPress = new UnityEvent();
	public UnityEvent onLongLeftPress = new UnityEvent();
	public UnityEvent onShortRightPress = new UnityEvent();
	public UnityEvent onLongRightPress = new UnityEvent();

	private bool isPointerDown;
	private bool longPressTriggered;
	private float timePressStarted;
	private PointerEventData.InputButton inputButton;

	void Update() {
		if (isPointerDown && !longPressTriggered) {
			// Example: a press at t=5 with threshold 1.0 fires the long event on the first frame
			// after t=6, and only once. Other buttons fire nothing.
			if (Time.time - timePressStarted > durationThreshold) {
				longPressTriggered = true;
				if (inputButton == PointerEventData.InputButton.Left) {
					onLongLeftPress.Invoke();
				} else if (inputButton == PointerEventData.InputButton.Right) {
					onLongRightPress.Invoke();
				}
			}
		}
	}

	#region IPointerDownHandler implementation
	public void OnPointerDown(PointerEventData eventData) {
		timePressStarted = Time.time;
		isPointerDown = true;
		longPressTriggered = false;
		inputButton = eventData.button;
	}
	#endregion

	#region IPointerUpHandler implementation
	public void OnPointerUp(PointerEventData eventData) {
		if (isPointerDown && !longPressTriggered) {
			if (inputButton == PointerEventData.InputButton.Left) {
				onShortLeftPress.Invoke();
			} else if (inputButton == PointerEventData.InputButton.Right) {
				onShortRightPress.Invoke();
			}
		}
		isPointerDown = false;
	}
	#endregion

	#region IPointerExitHandler implementation
	public void OnPointerExit(PointerEventData eventData) {
		isPointerDown = false;
	}
	#endregion
}
