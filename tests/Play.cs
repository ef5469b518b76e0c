/*
 * Base class for the game facts: the constructor clears preferences and starts collecting every
 * script sent to the page into page, Dispose detaches that collector, and the static helpers
 * restart the scene, reach the main menu or a puzzle, and read cells, animals, texts and sounds
 * back for assertions. Engine state is static, so the assembly attribute runs the facts one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene with no saved preferences and plays it through the
/// example's commands.
/// </summary>
public abstract class Play : IDisposable {
	protected readonly List<string> page = new List<string>();

	protected Play() {
		PlayerPrefs.DeleteAll();
		// The page event is static, so Dispose must detach this handler or later tests would keep
		// filling an old list.
		Application.pageCalled += page.Add;
	}

	public void Dispose() {
		Application.pageCalled -= page.Add;
	}

	protected static Game game {
		get { return Game.Instance; }
	}

	protected static string State {
		get { return Host.StateName(game.animator, Scene.GameStates); }
	}

	protected static string Run(params string[] lines) {
		return string.Concat(lines.Select(Host.Run));
	}

	protected static void Start(bool kongregate = false) {
		Host.Start(kongregate);
		Host.Frames(1);
	}

	protected static void MainMenu() {
		Start();
		// The two clicks pass the splash and the intro.
		Run("click", "click");
	}

	/// <summary>
	/// Plays puzzle id of the difficulty from the main menu; the puzzles before it count as won.
	/// </summary>
	protected static void Puzzle(string difficulty, int id, bool kongregate = false) {
		// Puzzle("Normal", 3) saves true, true, false, false under NormalPuzzles; the Daily
		// Stumper's progress goes under InsanePuzzles.
		PlayerPrefsX.SetBoolArray(difficulty == "Daily Stumper" ? "InsanePuzzles" : difficulty + "Puzzles", Enumerable.Range(1, 4).Select(i => i < id).ToArray());
		Start(kongregate);
		Run("click", "click", "click " + difficulty, "click Play #" + id);
	}

	protected static Animal[] Animals {
		get { return Host.Animals(); }
	}

	protected static Cell[] Cells {
		get { return game.board.GetComponentsInChildren<Cell>(); }
	}

	protected static Cell At(int x, int y) {
		return Cells.First(cell => cell.name.StartsWith("Cell " + x + "," + y + " "));
	}

	protected static bool Adjacent(Component a, Component b) {
		// Cells one unit apart count as adjacent; the 1.01 bound absorbs float error and excludes
		// diagonals at about 1.41, and a cell is never adjacent to itself.
		return (a.transform.position - b.transform.position).magnitude < 1.01f && a != b;
	}

	protected static bool Near(Cell cell, Cell.Type type) {
		return Cells.Any(other => other.type == type && Adjacent(other, cell));
	}

	protected static Tile[] Empty {
		get { return Cells.OfType<Tile>().Where(tile => !tile.animal && tile.state == Tile.State.Empty).ToArray(); }
	}

	protected static string Board {
		// A fingerprint of the puzzle: each cell's name and capacity, then each animal's count and
		// solution tile.
		get { return string.Join(" ", Cells.Select(cell => cell.name + cell.maxAnimalsAllowed).Concat(Animals.Select(animal => animal.count + Name(animal.solveTile)))); }
	}

	protected static Animator Model(Animal animal) {
		return animal.GetComponentInChildren<Animator>();
	}

	protected static string Name(Cell cell) {
		// The part before " - " is the name the click commands use.
		return cell.name.Substring(0, cell.name.IndexOf(" - "));
	}

	protected static string Text(string name) {
		return Host.Find(name).GetComponent<Text>().text;
	}

	protected static bool Shown(string name) {
		return Host.Find(name) != null;
	}

	protected static string[] Sounds {
		get { return Host.Sounds(); }
	}

	/// <summary>
	/// Sends every animal to its solution tile through the example's commands, then waits.
	/// </summary>
	protected static void PlaceAll(string wait = "wait 4") {
		for (int i = 0; i < Animals.Length; i++) {
			Run("animal " + (i + 1), "click " + Name(Animals[i].solveTile));
		}
		Run(wait);
	}
}
