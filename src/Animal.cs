using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A piece that walks between its home spot and the board's tiles; the animator on its model
/// (animal, pivot, model) shows it eating, sleeping or selected.
/// </summary>
public class Animal : MonoBehaviour, IPointerDownHandler {
	public enum Type {
		Hungry,
		Tired,
		HungryOrTired
	}

	public Type type;
	// How much food it needs; a tired animal counts as one.
	public int count = 1;
	public Vector3 additionalEatingOffset;
	public Tile targetTile;
	public Tile solveTile;
	[SerializeField]
	private float walkSpeed = 4f;
	private Animator animator;
	private Vector3 homePosition;
	private bool isMoving;
	private Cell[] foodCells = new Cell[0];

	void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	void Start() {
		// Where the board first put it, in its container's space.
		homePosition = transform.localPosition;
	}

	void Update() {
		if (!isMoving) {
			return;
		}

		Vector3 target = targetTile ? transform.parent.InverseTransformPoint(targetTile.transform.position) : homePosition;
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, walkSpeed * Time.deltaTime);
		if (transform.localPosition == target) {
			// The board counts a walking animal as not done, so the last arrival can finish it.
			isMoving = false;
			Game.Instance.board.CheckBoard();
		}
	}

	public void GoToTile(Tile tile) {
		targetTile = tile;
		isMoving = true;
	}

	public void GoHome() {
		targetTile = null;
		isMoving = true;
		IsEating(false);
		IsSleeping(false);
	}

	public bool IsMoving() {
		return isMoving;
	}

	/// <summary>
	/// Eating turns it toward its food cells; cells it ate from before are released whenever they
	/// change, so each food cell is claimed once.
	/// </summary>
	public void IsEating(bool eating, Cell[] cells = null) {
		Cell[] newFoodCells = (eating && cells != null) ? cells : new Cell[0];
		if (!newFoodCells.SequenceEqual(foodCells)) {
			foreach (Cell cell in foodCells) {
				cell.AnimalIsInteractingWithCell(false, this, animator);
			}

			foodCells = newFoodCells;
			foreach (Cell cell in foodCells) {
				cell.AnimalIsInteractingWithCell(true, this, animator);
			}
		}

		if (foodCells.Length > 0) {
			Vector3 toFood = Vector3.zero;
			foreach (Cell cell in foodCells) {
				toFood += cell.transform.position - targetTile.transform.position;
			}

			animator.SetFloat("RotationY", Mathf.Atan2(toFood.x, toFood.z) * Mathf.Rad2Deg);
		}

		animator.SetBool("Eating", eating);
	}

	public void IsSleeping(bool sleeping) {
		animator.SetBool("Sleeping", sleeping);
	}

	public void IsSelected(bool selected) {
		animator.SetBool("Selected", selected);
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (!Game.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("In Game")) {
			return;
		}

		if (eventData.button == PointerEventData.InputButton.Left) {
			Game.Instance.board.SelectAnimal(this);
		}
	}
}
