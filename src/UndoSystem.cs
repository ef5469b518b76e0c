/*
 * Undo and redo for board snapshots. AddState snapshots the selection, cell states and animal
 * placements, pushes the previous snapshot onto the undo stack and clears redo. Undo and Redo move
 * currentItem between the two stacks and reapply the snapshot they land on. The undo button is
 * interactable only while the undo stack has items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UndoSystem : MonoBehaviour
{
	public class CellState
	{
		public Tile.State state;
	}

	public class AnimalState
	{
		public Animal animal;
		public Tile tile;
	}

	private class UndoItem
	{
		public Animal selectedAnimal;
		public CellState[,] cells;
		public AnimalState[] animals;

		/// <summary>
		/// The selection is restored first, then the animals, then the cells, and the board is
		/// checked last.
		/// </summary>
		public void Execute()
		{
			if (selectedAnimal)
			{
				Game.Instance.board.SelectAnimal(selectedAnimal, false);
			}
			Game.Instance.board.SetAnimalStates(animals);
			Game.Instance.board.SetCellStates(cells);
			Game.Instance.board.CheckBoard();
		}
	}

    private static UndoSystem _undo;

	private Stack<UndoItem> undoItems = new Stack<UndoItem>();
	private Stack<UndoItem> redoItems = new Stack<UndoItem>();
	private UndoItem currentItem;

	public Button undoButton;

    private UndoSystem()
    {
    }

    public static UndoSystem Instance
    {
        get 
        {
            if ( _undo == null )
            {
                // Looked up once by the GameObject name "Undo System" and cached; that object must
                // exist and carry this component.
                _undo = GameObject.Find( "Undo System" ).GetComponent<UndoSystem>();
            }
            return _undo;
       }
    }

	public void AddState()
	{
		// currentItem is the present board's snapshot, so it is what gets pushed. After AddState
		// A, B, C the undo stack holds A and B and the current item is C; Undo then pushes C onto
		// redo and reapplies B.
		if (currentItem != null)
		{
			undoItems.Push(currentItem);
		}

		redoItems.Clear();
		currentItem = new UndoItem();
		currentItem.selectedAnimal = Game.Instance.board.GetSelectedAnimal();
		currentItem.cells = Game.Instance.board.GetCellStates();
		currentItem.animals = Game.Instance.board.GetAnimalStates();

		undoButton.interactable = undoItems.Count > 0;
	}

	public void Undo()
	{
		if (undoItems.Count > 0)		
		{
			if (currentItem != null)
			{
				redoItems.Push(currentItem);
			}

			currentItem = undoItems.Pop();
			currentItem.Execute();
		}

		undoButton.interactable = undoItems.Count > 0;
	}

	public void Redo()
	{
		if (redoItems.Count > 0)
		{
			if (currentItem != null)
			{
				undoItems.Push(currentItem);	
			}

			currentItem = redoItems.Pop();
			currentItem.Execute();
		}

		undoButton.interactable = undoItems.Count > 0;
	}

	public void Clear()
	{
		undoItems.Clear();
		redoItems.Clear();
		// With currentItem cleared, the next AddState starts a fresh history with nothing to undo.
		currentItem = null;
		undoButton.interactable = undoItems.Count > 0;
	}
}
