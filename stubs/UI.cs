// Stand-in for the Unity engine: events, UI components and the event system that routes pointer
// presses. Not Unity's code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction listener in listeners.ToArray()) {
				listener();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : UIBehaviour {
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
	}

	/// <summary>
	/// onClick runs when a press is released on the button while it is interactable and active.
	/// </summary>
	public class Button : UIBehaviour {
		public bool interactable { get; set; } = true;
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	/// <summary>
	/// Values run from 0 to 1; onValueChanged runs when the value changes.
	/// </summary>
	public class Slider : UIBehaviour {
		private float current;

		public UnityEvent onValueChanged { get; } = new UnityEvent();

		public float value {
			get { return current; }
			set {
				float clamped = Mathf.Clamp01(value);
				if (clamped != current) {
					current = clamped;
					onValueChanged.Invoke();
				}
			}
		}
	}

	public class GridLayoutGroup : UIBehaviour {
		public enum Axis {
			Horizontal,
			Vertical
		}

		public enum Constraint {
			Flexible,
			FixedColumnCount,
			FixedRowCount
		}

		public Axis startAxis { get; set; }
		public Constraint constraint { get; set; }
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public enum InputButton {
			Left,
			Right,
			Middle
		}

		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		internal GameObject pressed;
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerExitHandler {
		void OnPointerExit(PointerEventData eventData);
	}

	public class UIBehaviour : MonoBehaviour {
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}

	/// <summary>
	/// Stands in for physics: it reports the object the host pressed.
	/// </summary>
	public class PhysicsRaycaster : MonoBehaviour {
		public virtual Camera eventCamera {
			get { return GetComponent<Camera>(); }
		}

		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
			resultAppendList.Add(new RaycastResult { gameObject = eventData.pressed });
		}
	}

	/// <summary>
	/// Routes the host's presses. A press on a button or slider goes straight to it; a press on a
	/// scene object reaches it only when an active raycaster reports it. Down goes to the nearest
	/// object up the hierarchy that handles it; up goes to that object, and a move of the pointer
	/// sends it an exit.
	/// </summary>
	internal static class Pointer {
		private static PointerEventData data;
		private static GameObject pressed;
		private static GameObject over;

		internal static void Reset() {
			pressed = null;
			over = null;
		}

		internal static void Down(GameObject target, PointerEventData.InputButton button) {
			Input.buttonsDown[(int) button] = true;
			data = new PointerEventData { position = Input.mousePosition, button = button, pressed = target };
			pressed = null;
			if (!target) {
				return;
			}

			if (target.GetComponent<Button>() == null && target.GetComponent<Slider>() == null) {
				List<RaycastResult> results = new List<RaycastResult>();
				foreach (PhysicsRaycaster raycaster in Player.Active<PhysicsRaycaster>()) {
					if (raycaster.isActiveAndEnabled) {
						raycaster.Raycast(data, results);
					}
				}

				if (results.Count == 0) {
					return;
				}

				over = results[0].gameObject;
			}

			pressed = Handler<IPointerDownHandler>(target) ?? target;
			foreach (IPointerDownHandler handler in pressed.GetComponents<IPointerDownHandler>()) {
				handler.OnPointerDown(data);
			}
		}

		internal static void Up() {
			if (pressed) {
				foreach (IPointerUpHandler handler in pressed.GetComponents<IPointerUpHandler>()) {
					handler.OnPointerUp(data);
				}

				Button button = pressed.GetComponent<Button>();
				if (button && button.interactable && button.isActiveAndEnabled) {
					button.onClick.Invoke();
				}
			}

			pressed = null;
		}

		internal static void Move(Vector2 position) {
			Input.mousePosition = position;
			GameObject exited = Handler<IPointerExitHandler>(over);
			if (exited) {
				foreach (IPointerExitHandler handler in exited.GetComponents<IPointerExitHandler>()) {
					handler.OnPointerExit(data);
				}
			}

			over = null;
		}

		private static GameObject Handler<T>(GameObject target) {
			for (Transform t = target ? target.transform : null; t != null; t = t.parent) {
				if (t.gameObject.GetComponents<T>().Length > 0) {
					return t.gameObject;
				}
			}

			return null;
		}
	}
}
