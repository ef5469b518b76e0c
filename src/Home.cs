/*
 * A clickable home area. In the "In Game" animator state, a left press sends the selected animal
 * home through its target tile and rechecks the board.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Home : MonoBehaviour, IPointerDownHandler {
	public void SetColliderSize(float width, float height) {
		BoxCollider col = GetComponent<BoxCollider>();
		// The collider is offset by half a cell: width 3 gives center x 1, so it spans -0.5 to
		// 2.5.
		col.center = new Vector3(width / 2f - 0.5f, 0f, height / 2f - 0.5f);
		col.size = new Vector3(width, 0.1f, height);
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (!Game.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("In Game")) {
			return;
		}

		if (eventData.button == PointerEventData.InputButton.Left) {
			Animal animal = Game.Instance.board.GetSelectedAnimal();
			if (animal && animal.targetTile) {
				animal.targetTile.SendAnimalHome(true);
				Game.Instance.board.CheckBoard();
			}
		}
	}
}
