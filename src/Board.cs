/*
 * Generates, solves and grades a grid puzzle: animals on path cells must give each food or
 * annoyance cell its number of neighbouring animals and leave every empty path cell in some
 * animal's sight. NewGame seeds UnityEngine.Random; GenerateBoardLayout then lays walls, places
 * animals, derives food and annoyances from them, erases the animals and lets the recursive
 * GetBoardSolutionType try to recover them uniquely. CreateCells and CreateAnimals build scene
 * objects from the shared grids boardInfo and animalInfo. Once isBoardGenerated is true, the
 * neighbour and sight helpers read live Tile state instead, which CheckBoard uses to grade moves
 * and detect a win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
	// enums
	private enum BoardSolutionType
	{
		/// <summary>
		/// Invalid means the deductions hit a contradiction, stalled, or no guess worked. Unknown
		/// means the search reached maxRecursionDepth, a child guess came back Unknown, or two
		/// different guesses both solved the board, so uniqueness could not be shown.
		/// </summary>
		Invalid,
		Unknown,
		/// <summary>
		/// Easy is returned when forced deductions alone solve the board; a result that needed at
		/// least one guess is relabelled Hard by the guessing level.
		/// </summary>
		Easy,
		Normal,
		Hard
	}

	private enum BoardTypeResponse
	{
		/// <summary>
		/// Result of PutAnimalsAroundFood: True when it placed at least one forced animal, False
		/// when it placed none (it may still have marked cells impossible), Invalid when some food
		/// cell cannot be satisfied.
		/// </summary>
		True,
		False,
		Invalid
	}

	// types
	private class BoardSolution
	{
		/// <summary>
		/// A solver result. Only the five-argument constructor fills the grids, so a result built
		/// from a type alone carries null grids and zero counts.
		/// </summary>
		public BoardSolutionType type;
		public int recursionDepth;
		public int numAnnoyances;
		public int[,] boardInfo;
		public int[,] animalInfo;

		public BoardSolution(BoardSolutionType type = BoardSolutionType.Invalid)
		{
			this.type = type;
		}

		public BoardSolution(BoardSolutionType type, int recursionDepth, int numAnnoyances, int[,] boardInfo, int[,] animalInfo)
		{
			this.type = type;
			this.recursionDepth = recursionDepth;
			this.numAnnoyances = numAnnoyances;
			// The fields start null, so CopyArray allocates fresh arrays and the result stays
			// fixed while the solver keeps mutating the live grids.
			Board.CopyArray(boardInfo, ref this.boardInfo);
			Board.CopyArray(animalInfo, ref this.animalInfo);
		}
	}

	/// <summary>
	/// Mutable grid position; x indexes columns and y indexes rows of the board arrays.
	/// </summary>
	private class Coord
	{
		public int x;
		public int y;

		public Coord(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	// constants
	private const int ANIMAL_SEES_PATH = 1;
	/// <summary>
	/// solveInfo holds bit flags: ANIMAL_SEES_PATH (1) and ANNOYANCE_NEEDED_FOR_UNIQUENESS (2) are
	/// OR-ed in, so a cell can carry both.
	/// </summary>
	private const int ANNOYANCE_NEEDED_FOR_UNIQUENESS = 2;
	/// <summary>
	/// The grids reuse small integers. In boardInfo ANNOYANCE (0), PATH (-1) and WALL (-2) mark
	/// cell kinds, and a positive value is food needing that many neighbouring animals. In
	/// animalInfo 0 is an empty cell, TIRED_ANIMAL (-1) or a positive value is an animal, and
	/// IMPOSSIBLE (-2) is a cell ruled out for animals.
	/// </summary>
	private const int ANNOYANCE = 0;
	private const int PATH = -1;
	private const int WALL = -2;
	private const int TIRED_ANIMAL = -1;
	private const int IMPOSSIBLE = -2;
	
    // member variables
    private Vector2 size;
	/// <summary>
	/// Upper bound on annoyances left after solving; GenerateBoardLayout sets it per difficulty.
	/// </summary>
	private int maxAnnoyances;
	/// <summary>
	/// NewGame indexes this by the larger board side, clamped to 1..7, minus one.
	/// </summary>
	private Vector3[] boardCameraPositions = new []
	{
		new Vector3(0f, 9.78f, -3.3f),	// 1x1
		new Vector3(0f, 9.78f, -3.3f),	// 2x2
		new Vector3(0f, 9.78f, -3.3f),	// 3x3
		new Vector3(0f, 9.78f, -3.3f),	// 4x4
		new Vector3(0f, 9.78f, -3.3f),	// 5x5
		new Vector3(0f, 10.12f, -3.73f),	// 6x6
		new Vector3(0f, 11.77f, -4.24f),	// 7x7
    };
    [SerializeField]
    private GameObject tilePrefab;
    [SerializeField]
    private GameObject wallPrefab;
	[SerializeField]
	private GameObject annoyancePrefab;
    public GameObject introAnimalPrefab;
    public GameObject animalHungry1Prefab;
	[SerializeField]
	private GameObject animalHungry2Prefab;
	[SerializeField]
	private GameObject animalHungry3Prefab;
    [SerializeField]
	private GameObject animalHungry4Prefab;
	[SerializeField]
	private GameObject animalTiredPrefab;
    [SerializeField]
    private GameObject animalHungryOrTiredPrefab;
    /// <summary>
    /// Changed only through SelectAnimal.
    /// </summary>
    private Animal selectedAnimal;
    [SerializeField]
    private Transform animalsContainer;
    /// <summary>
    /// Animals in the order CreateAnimals scanned their cells, x outer and y inner; NewGame selects
    /// the first one.
    /// </summary>
    private List<Animal> animals = new List<Animal>();
    /// <summary>
    /// Per-cell bit flags, written only while isBoardGenerated is false.
    /// </summary>
    private int[,] solveInfo;
    /// <summary>
    /// Scene cells. CreateCells fills it; it is null before that and again after DestroyCells.
    /// </summary>
    private Cell[,] cells;
    private int[,] boardInfo;
    private int[,] animalInfo;
    /// <summary>
    /// Switches GetAnimalCount, CanSeeAnotherAnimal and GetNumThingsInCell between the integer
    /// grids (false) and live Tile state (true). NewGame sets it from GenerateBoardLayout before
    /// any cell exists.
    /// </summary>
    private bool isBoardGenerated;

    // functions

	public void ClearBoard()
	{
		// Any regeneration must see the flag false, so that the helpers read the grids instead of
		// the destroyed cells.
		DestroyCells();
		DestroyAnimals();
		isBoardGenerated = false;
	}

    public void NewGame(int gameID)
    {
		// A fresh indicator is instantiated on every new game and parked under the Game object. It
		// stays hidden until SelectAnimal shows it.
		Game.Instance.selectedIndicator = Instantiate(Game.Instance.selectedIndicatorPrefab);
		Game.Instance.selectedIndicator.transform.SetParent(Game.Instance.transform, true);
		Game.Instance.selectedIndicator.SetActive(false);

		ClearBoard();

		// Insane is seeded from the calendar day and other difficulties from gameID. The same seed
		// replays the same UnityEngine.Random draws, so the same day or the same gameID rebuilds
		// the same board, as long as nothing else draws in between.
		if (Game.Instance.difficulty == Game.Difficulty.Insane)
		{
			DateTime today = DateTime.Today;
			Game.Instance.gameIDLabel.text = "Today's Stumper " + today.ToShortDateString();
            // Whole days since the OLE Automation zero point, times hashSalt. The int product
            // wraps on overflow in C#'s default unchecked context.
            UnityEngine.Random.seed = ((int)(today - DateTime.FromOADate(0)).TotalDays) * Game.Instance.hashSalt;
        }
		else
		{
			// The custom format "########" prints only significant digits, so 42 gives "42" and 0
			// gives an empty string.
			Game.Instance.gameIDLabel.text = Game.Instance.difficulty.ToString() + " #" + gameID.ToString("########");
            UnityEngine.Random.seed = gameID * Game.Instance.hashSalt;
        }

        // Also picks the board size. On failure the board has already been cleared and the game
        // paused.
        isBoardGenerated = GenerateBoardLayout();

		if (isBoardGenerated)
		{
			CreateCells();
			CreateAnimals();
        	// Runs once before any move, so the state label and cell statuses reflect the fresh
        	// board.
        	CheckBoard();
        	// Requires at least one animal to exist. Selecting here also records the first undo
        	// state.
        	SelectAnimal(animals[0], true);
		}

		// Example: a 7 by 6 board gives max 7 and index 6; a 3 by 5 board gives index 4. The
		// camera moves even when generation failed, using the size drawn in that attempt.
		int boardCameraNum = (int)Mathf.Clamp(Mathf.Max(size.x, size.y), 1, 7) - 1;
		Game.Instance.mainCam.transform.position = boardCameraPositions[boardCameraNum];
	}

	private void ClearBoardInfo()
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// Every cell becomes PATH and GenerateWalls overwrites only wall cells, so this
				// reset is what clears the previous try.
				boardInfo[x, y] = PATH;
			}
		}
	}

	/// <summary>
	/// Restores tile states from an undo snapshot. Only Path cells are touched, matching
	/// GetCellStates, which fills only those entries; the snapshot must match the current board
	/// size.
	/// </summary>
	public void SetCellStates(UndoSystem.CellState[,] states)
	{
		for (int x = 0; x < size.x; x++)
		for (int y = 0; y < size.y; y++)
		{
			if (cells[x,y].type == Cell.Type.Path)
			{
				Tile tile = (Tile)cells[x,y];
				tile.SetState(states[x,y].state);
			}
		}
	}

	public UndoSystem.CellState[,] GetCellStates()
	{
		// Entries for non-path cells keep the element type's default.
		UndoSystem.CellState[,] states = new UndoSystem.CellState[(int)size.x, (int)size.y];
		for (int x = 0; x < size.x; x++)
		for (int y = 0; y < size.y; y++)
		{
			if (cells[x,y].type == Cell.Type.Path)
			{
				UndoSystem.CellState tempState = new UndoSystem.CellState();
				Tile tile = (Tile)cells[x,y];
				tempState.state = tile.state;
				states[x,y] = tempState;
			}
		}

		return states;
	}

	public void SetAnimalStates(UndoSystem.AnimalState[] states)
	{
		// Two passes. First, every animal whose snapshot has no tile but that currently sits on
		// one is sent home. Only then are animals attached to their recorded tiles. Animals
		// already on their recorded tile are skipped in both passes.
		foreach(UndoSystem.AnimalState state in states)
		{
			// The bare object tests use Unity's bool conversion, which is false for null or
			// destroyed objects.
			if (state.animal.targetTile != state.tile
				&& state.animal.targetTile
				&& !state.tile)
			{
				state.animal.targetTile.SendAnimalHome(false);
			}
		}

		foreach(UndoSystem.AnimalState state in states)
		{
			// Covers animals coming from home as well as animals moving from one tile to another.
			if (state.animal.targetTile != state.tile
				&& state.tile)
			{
				state.tile.AttachAnimal(state.animal, false);
			}
		}
	}

	public UndoSystem.AnimalState[] GetAnimalStates()
	{
		List<UndoSystem.AnimalState> states = new List<UndoSystem.AnimalState>();

		// One record per animal, in list order; tile is null for an animal not on the board.
		foreach(Animal animal in animals)
		{
			UndoSystem.AnimalState tempState = new UndoSystem.AnimalState();
			tempState.animal = animal;
			tempState.tile = animal.targetTile;
			states.Add(tempState);
		}

		return states.ToArray();
	}

	private void ClearAnimalInfo()
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// In animalInfo, ANNOYANCE (0) means an empty cell that holds no animal and is not
				// ruled out.
				animalInfo[x, y] = ANNOYANCE;
			}
		}
	}

	private void ClearSolveInfo()
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// Drops both bit flags for every cell.
				solveInfo[x, y] = ANNOYANCE;
			}
		}
	}

	/// <summary>
	/// Copies element by element. When to is null it allocates a matching array; otherwise it
	/// reuses to, which must be at least as large in both dimensions. Example: a 5 by 6 source has
	/// upper bounds 4 and 5 and allocates new int[5, 6].
	/// </summary>
	private static void CopyArray(int[,] from, ref int[,] to)
	{
		if (to == null)
		{
			to = new int[from.GetUpperBound(0) + 1, from.GetUpperBound(1) + 1];
		}

		for (int x = 0; x <= from.GetUpperBound(0); x++)
		{
			for (int y = 0; y <= from.GetUpperBound(1); y++)
			{
				to[x, y] = from[x, y];
			}
		}
	}

    /// <summary>
    /// Picks a size, then draws random layouts until the solver confirms one with a single solution
    /// that suits the difficulty, within maxNumTries attempts.
    /// </summary>
    private bool GenerateBoardLayout()
    {
		if (Game.Instance.difficulty == Game.Difficulty.Easy)
		{
			maxAnnoyances = Game.Instance.easyMaxAnnoyances;
			// Random.Range with int bounds excludes the maximum. Easy sides are 3 to 5, Normal 6
			// or 7, and Hard and Insane always 7.
			size.x = UnityEngine.Random.Range(3, 6);
			size.y = UnityEngine.Random.Range(3, 6);
		}
		else if (Game.Instance.difficulty == Game.Difficulty.Normal)
		{
			maxAnnoyances = Game.Instance.normalMaxAnnoyances;
			size.x = UnityEngine.Random.Range(6, 8);
			size.y = UnityEngine.Random.Range(6, 8);
		}
		else
		{
			maxAnnoyances = Game.Instance.hardMaxAnnoyances;
			size.x = UnityEngine.Random.Range(7, 8);
			size.y = UnityEngine.Random.Range(7, 8);
		}

        // Allocated once per layout and reused by every try.
        animalInfo = new int[(int)size.x, (int)size.y];
        boardInfo = new int[(int)size.x, (int)size.y];
        solveInfo = new int[(int)size.x, (int)size.y];

		int numTries = 0;
		BoardSolution onlyValidButTooEasy = null;
		while (numTries < Game.Instance.maxNumTries)
		{
			numTries++;

			// All three grids are reset on each try, because the previous try's solver left its
			// deductions in them.
			ClearBoardInfo();
			ClearAnimalInfo();
			ClearSolveInfo();

			GenerateWalls();
			GenerateAnimals();
			GenerateFoodAndAnnoyances();
			// The placed animals only served to derive food counts. They are erased here, so the
			// solver must rediscover them from food, annoyances and walls alone.
			ClearAnimalInfo();

			if (Game.Instance.debugging)
			{
				PrintBoard(boardInfo, animalInfo);
			}

			// GetBoardSolutionType mutates boardInfo and animalInfo; afterwards the grids that
			// matter are the snapshot held in the result.
			BoardSolution boardSolution = GetBoardSolutionType();

			// boards with too many annoyances count as bad solutions
			if ((boardSolution.type == BoardSolutionType.Easy
					|| boardSolution.type == BoardSolutionType.Normal
					|| boardSolution.type == BoardSolutionType.Hard)
					&& boardSolution.numAnnoyances <= maxAnnoyances)
			{
				// if we need a hard board, keep looping
				if ((Game.Instance.difficulty == Game.Difficulty.Hard || Game.Instance.difficulty == Game.Difficulty.Insane)
						&& boardSolution.type != BoardSolutionType.Hard)
				{
					// Keeps the latest solvable but too-easy board as a fallback; each later
					// reject overwrites the earlier one.
					onlyValidButTooEasy = boardSolution;
					if (Game.Instance.debugging)
					{
						Debug.Log("throwing out solution because we want hard, but it is not hard");
					}
					continue;
				}

				// if we need a board with a specific level of recursion, keep looping
				if (Game.Instance.difficulty == Game.Difficulty.Insane
						&& boardSolution.recursionDepth < Game.Instance.insaneMinRecursionDepth)
				{
					onlyValidButTooEasy = boardSolution;
					if (Game.Instance.debugging)
					{
						Debug.Log("throwing out solution because we want insane, but it is only had recursion depth of " + boardSolution.recursionDepth);
					}
					continue;
				}

				// print poc info
				Debug.Log(boardSolution.type + " solution at depth " + boardSolution.recursionDepth + " after " + numTries + " tries, with " + boardSolution.numAnnoyances + " annoyances");

				// found a board with exactly 1 valid solution, use it
				CopyArray(boardSolution.animalInfo, ref animalInfo);
				// The live grids can differ from the snapshot: after a guess, for example, they
				// were restored to the pre-guess state. That is why the snapshot is copied back.
				CopyArray(boardSolution.boardInfo, ref boardInfo);
				return true;
			}
            if (Game.Instance.debugging)
            {
                Debug.Log("Ignoring bad solution");
            }
		}

		// we didn't find a hard board, use an easier one
		if (onlyValidButTooEasy != null)
		{
            // Only reachable for Hard or Insane, because easier difficulties accept any solved
            // board within the annoyance limit.
            Debug.Log("Using an easier puzzle because we couldn't find one difficult enough after " + numTries + " tries, with " + onlyValidButTooEasy.numAnnoyances + " annoyances");
			CopyArray(onlyValidButTooEasy.animalInfo, ref animalInfo);
			CopyArray(onlyValidButTooEasy.boardInfo, ref boardInfo);
			return true;
        }

		// No acceptable board was found within maxNumTries, so the scene objects are removed and
		// the game is paused.
		Debug.LogWarning("Couldn't create a valid board");
		ClearBoard();
		Game.Instance.animator.SetTrigger("Pause Game");
		return false;
    }

	/// <summary>
	/// Starts with numCells zeros. For each of numWalls steps it moves the value at a random index
	/// into slot currWall and writes WALL at that index. Repeated picks can land on a cell that is
	/// already WALL, so the result holds at most numWalls walls. With numWalls 2, picking index 1
	/// and then 1 again leaves a single WALL. numWalls must not exceed numCells, since currWall
	/// indexes the array.
	/// </summary>
	public int[] CreateRandomWallArray(int numWalls, int numCells)
	{
		int[] wallArray = new int[numCells];
		for (int currWall = 0; currWall < numWalls; currWall++)
		{
			int indexToChange = UnityEngine.Random.Range(0, wallArray.Length);
			wallArray[currWall] = wallArray[indexToChange];
			wallArray[indexToChange] = WALL;
		}

		return wallArray;
	}

    /// <summary>
    /// Writes WALL cells into boardInfo according to Game.Instance.boardPattern. The symmetric
    /// patterns draw a random seed grid and copy each wall to its symmetric positions. currCell
    /// walks wallArray in the same x-then-y order the loops visit, so the array length and the loop
    /// count must match.
    /// </summary>
    private void GenerateWalls()
    {
        int numCells = (int)size.x * (int)size.y;
		int currCell = 0;
		// Example: 36 cells at wallProbability 0.3 give floor(10.8) = 10 walls, and the symmetric
		// patterns draw ceil(10 / 4) = 3 seed walls.
		int numWalls = Mathf.FloorToInt(numCells * Game.Instance.wallProbability);
        if (Game.Instance.boardPattern == Game.BoardPattern.Radial)
        {
				// The seed grid covers the lower-left quadrant, ceil(x/2) by ceil(y/2). The loops
				// use size / 2f, so odd sizes include the middle row and column, e.g. 0, 1, 2 for
				// size 5.
				int[] wallArray = CreateRandomWallArray(Mathf.CeilToInt(numWalls / 4f), Mathf.CeilToInt(size.x / 2f) * Mathf.CeilToInt(size.y / 2f));
				
                // mirror quadrents
				for (int x = 0; x < size.x / 2f; x++)
                {
                    for (int y = 0; y < size.y / 2f; y++)
					{
						// determine if we should keep this one
						if (wallArray[currCell++] == WALL)
                        {
                            boardInfo[x, y] = WALL;

							// Each seed wall is copied to its three quarter-turn rotations about
							// the centre. Example on 5 by 5: (0,1) also walls (1,4), (4,3) and
							// (3,0). On non-square boards the two quarter-turn copies are written
							// only when they land inside the grid.
							if (y < size.x && (int)size.y - 1 - x >= 0)
							{
								boardInfo[y, (int)size.y - 1 - x] = WALL;
							}
                            boardInfo[(int)size.x - 1 - x, (int)size.y - 1 - y] = WALL;
							if (x < size.y && (int)size.x - 1 - y >= 0)
							{
								boardInfo[(int)size.x - 1 - y, x] = WALL;
							}
						}
                    }
                }
        }
        else if (Game.Instance.boardPattern == Game.BoardPattern.Mirror)
        {
			// The seed grid is the left ceil(x/2) columns at full height. Each wall is mirrored
			// across the vertical centre line, with x mapping to size.x - 1 - x.
			int[] wallArray = CreateRandomWallArray(Mathf.CeilToInt(numWalls / 4f), Mathf.CeilToInt(size.x / 2f) * (int)size.y);
			
			// mirror left-right
			for (int x = 0; x < size.x / 2f; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
					// determine if we should keep this one
					if (wallArray[currCell++] == WALL)
                    {
                        boardInfo[x, y] = WALL;
						boardInfo[(int)size.x - x - 1, y] = WALL;
					}
                }
            }
        }
        else if (Game.Instance.boardPattern == Game.BoardPattern.Mirror2x)
        {
			// Uses the same quadrant seed as Radial, but walls are reflected across both centre
			// lines instead of rotated. These copies always stay inside the grid, even on
			// non-square boards.
			int[] wallArray = CreateRandomWallArray(Mathf.CeilToInt(numWalls / 4f), Mathf.CeilToInt(size.x / 2f) * Mathf.CeilToInt(size.y / 2f));
			
			
			// mirror quadrents
			for (int x = 0; x < size.x / 2f; x++)
		    {
		        for (int y = 0; y < size.y / 2f; y++)
				{
					// determine if we should keep this one
					if (wallArray[currCell++] == WALL)
			        {
			            boardInfo[x, y] = WALL;

			            boardInfo[x, (int)size.y - y - 1] = WALL;
			            boardInfo[(int)size.x - x - 1, (int)size.y - y - 1] = WALL;
			            boardInfo[(int)size.x - x - 1, y] = WALL;
					}
		        }
		    }
        }
        else
        {
			// No symmetry: the seed array maps one to one onto the whole board.
			int[] wallArray = CreateRandomWallArray(numWalls, numCells);

			for (int x = 0; x < size.x; x++)
			{
				for (int y = 0; y < size.y; y++)
				{
					if (wallArray[currCell++] == WALL)
			        {
			            boardInfo[x, y] = WALL;
			        }
				}
			}
		}
    }

	/// <summary>
	/// In generation mode (false), every path cell that no animal can yet see gets an animal placed
	/// at random somewhere along its row or column sight lines. In solver mode (true), an animal is
	/// placed only when exactly one candidate remains, which is a forced deduction. Returns whether
	/// any cell changed. Animals placed mid-scan are visible to the cells scanned after them.
	/// </summary>
	private bool GenerateAnimals(bool onlyPlaceWhenUnique = false)
	{
		bool changedBoard = false;

		// place animals on paths
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (boardInfo[x,y] != PATH)
				{
					// not a path
					continue;
				}

				// Cells already holding an animal are skipped; empty and impossible cells still
				// need to be seen by some animal.
				if (animalInfo[x,y] != ANNOYANCE && animalInfo[x,y] != IMPOSSIBLE)
				{
					// can't have animals here
					continue;
				}

				// While the board is not generated, this also sets ANIMAL_SEES_PATH on this cell
				// and on every path cell along its four sight lines.
				if (CanSeeAnotherAnimal(x, y))
				{
					// animals can see each other
					if (animalInfo[x,y] != IMPOSSIBLE)
					{
						animalInfo[x,y] = IMPOSSIBLE;
						changedBoard = true;
					}
					continue;
				}

				// check the 4 cells around each spot to make sure there is no other animals
				List<Coord> annoyancesThatLimitedCells = new List<Coord>();
				// Candidates include this cell itself plus the cells along its row and column up
				// to the first non-path cell.
				List<Coord> cellsThatCanHaveAnimals = GetCellsThatCanHaveAnimals(x, y, ref annoyancesThatLimitedCells);
				if (cellsThatCanHaveAnimals.Count > 0)
				{
					if (!onlyPlaceWhenUnique || cellsThatCanHaveAnimals.Count == 1)
					{
						changedBoard = true;

						// place animal here
						Coord cell = cellsThatCanHaveAnimals[UnityEngine.Random.Range(0, cellsThatCanHaveAnimals.Count)];
						// Placeholder value. In solver mode FixAnimalsAndTypes rewrites it; in
						// generation mode only its non-zero presence matters before
						// ClearAnimalInfo erases it.
						animalInfo[cell.x, cell.y] = 1;
			            if (Game.Instance.debugging)
			            {
                            if (onlyPlaceWhenUnique)
                            {
                                PrintBoard(boardInfo, animalInfo, true);
                                Debug.Log("for " + x + ", " + y + ", this cell " + cell.x + ", " + cell.y + " is an animal");
                            }
			            }

						// mark cells blocking us as needed for uniqueness
						foreach (Coord needAnnoyance in annoyancesThatLimitedCells)
						{
							// Annoyances that ruled out some candidate get bit 2 in solveInfo. The
							// list can name the same cell twice, which the OR absorbs.
							solveInfo[needAnnoyance.x, needAnnoyance.y] |= ANNOYANCE_NEEDED_FOR_UNIQUENESS;
			                if (Game.Instance.debugging)
			                {
			                    Debug.Log("for " + x + ", " + y + ", this cell " + needAnnoyance.x + ", " + needAnnoyance.y + " was needed for uniqueness");
							}
						}
					};
				}
				else if (!onlyPlaceWhenUnique)
				{
					// there should never be cells with annoyances, but no animals
					Debug.LogError("ERROR: " + x + ", " + y + " has no valid cells for animals");
				}
			}
		}

		return changedBoard;
	}

	/// <summary>
	/// Scans right starting from x itself, then left, up and down starting from the neighbouring
	/// cells. A cell qualifies when no animal is in its sight, it is not impossible, and no
	/// annoyance touches it. Example: scanning right over paths (1,0), (2,0), (3,0) and then a
	/// wall, with an annoyance at (2,1), skips (2,0), records (2,1), still takes (3,0) and stops at
	/// the wall.
	/// </summary>
	private List<Coord> GetCellsThatCanHaveAnimals(int x, int y, ref List<Coord> annoyancesThatLimitedCells)
    {
		List<Coord> cellsThatCanHaveAnimals = new List<Coord>();

		// right
		for (int checkX = x; checkX < size.x; checkX++)
		{
			if (boardInfo[checkX, y] != PATH)
			{
				// no animals or anything beyond walls
				break;
			}

			// Disqualified cells are skipped, but the sight line continues past them; only a
			// non-path cell ends it.
			if (CanSeeAnotherAnimal(checkX, y) || animalInfo[checkX, y] == IMPOSSIBLE)
			{
				continue;
			}

			
			// During generation no cell holds ANNOYANCE yet, so this check only restricts
			// candidates in solver mode.
			Coord[] annoyanceCells = GetThingsAroundCell(checkX, y, false, false, true);
			if (annoyanceCells.Length > 0)
			{
				annoyancesThatLimitedCells.AddRange(annoyanceCells);
				continue;
			}

			cellsThatCanHaveAnimals.Add(new Coord(checkX, y));
		}
		
		// left
		for (int checkX = x - 1; checkX >= 0; checkX--)
		{
			if (boardInfo[checkX, y] != PATH)
			{
				// no animals or anything beyond walls
				break;
			}

			if (CanSeeAnotherAnimal(checkX, y) || animalInfo[checkX, y] == IMPOSSIBLE)
			{
				continue;
			}

			
			Coord[] annoyanceCells = GetThingsAroundCell(checkX, y, false, false, true);
			if (annoyanceCells.Length > 0)
			{
				annoyancesThatLimitedCells.AddRange(annoyanceCells);
				continue;
			}

			cellsThatCanHaveAnimals.Add(new Coord(checkX, y));
		}

		// up
		for (int checkY = y + 1; checkY < size.y; checkY++)
		{
			if (boardInfo[x,checkY] != PATH)
			{
				// no animals or anything beyond walls
				break;
			}

			if (CanSeeAnotherAnimal(x, checkY) || animalInfo[x, checkY] == IMPOSSIBLE)
			{
				continue;
			}

			
			Coord[] annoyanceCells = GetThingsAroundCell(x, checkY, false, false, true);
			if (annoyanceCells.Length > 0)
			{
				annoyancesThatLimitedCells.AddRange(annoyanceCells);
				continue;
			}

			cellsThatCanHaveAnimals.Add(new Coord(x, checkY));
		}
		
		// down
		for (int checkY = y - 1; checkY >= 0; checkY--)
		{
			if (boardInfo[x,checkY] != PATH)
			{
				// no animals or anything beyond walls
				break;
			}

			if (CanSeeAnotherAnimal(x, checkY) || animalInfo[x, checkY] == IMPOSSIBLE)
			{
				continue;
			}

			
			Coord[] annoyanceCells = GetThingsAroundCell(x, checkY, false, false, true);
			if (annoyanceCells.Length > 0)
			{
				annoyancesThatLimitedCells.AddRange(annoyanceCells);
				continue;
			}

			cellsThatCanHaveAnimals.Add(new Coord(x, checkY));
		}

		return cellsThatCanHaveAnimals;
	}

	/// <summary>
	/// Turns walls into clues around the animals just placed. A wall touching at least one animal
	/// cell becomes food equal to that number of cells with probability foodProbability; otherwise
	/// it stays a wall. A wall touching no animal always becomes an annoyance. Example: a wall with
	/// animals to its left and above becomes food 2 when the roll succeeds.
	/// </summary>
	private void GenerateFoodAndAnnoyances()
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (boardInfo[x,y] != WALL)
				{
					continue;
				}
				
				// Counts adjacent animal cells, one per cell regardless of the animal's value.
				int numThings = GetNumThingsAroundCell(x, y, false, true);
				if (numThings > 0)
				{
                    // Random.Range with float bounds can return either end, so a foodProbability
                    // of 1 always makes food.
                    if (UnityEngine.Random.Range(0, 1f) <= Game.Instance.foodProbability)
                    {
                        boardInfo[x,y] = numThings;
                    }
                }
				else
				{
					boardInfo[x, y] = ANNOYANCE;
				}
			}
		}
	}

	/// <summary>
	/// Recomputes every animal's value from its surroundings: the number of adjacent food cells
	/// (cells, not food amounts), or TIRED_ANIMAL when none touch it. Example: an animal between
	/// food 3 and food 1 becomes 2. Run after each round that placed animals, so placeholder values
	/// get their real counts.
	/// </summary>
	private void FixAnimalsAndTypes()
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (animalInfo[x,y] != ANNOYANCE && animalInfo[x,y] != IMPOSSIBLE)
				{
					int numNearbyFood = GetNumThingsAroundCell(x, y, false, false, false, false, true);
                    if (numNearbyFood == 0)
					{
						animalInfo[x,y] = TIRED_ANIMAL;
					}
					else
					{
                        animalInfo[x,y] = numNearbyFood;
                    }
				}
			}
		}
	}

	/// <summary>
	/// Turns an annoyance back into a wall when all four neighbours are non-path cells, since only
	/// path cells hold animals. Returns how many annoyances remain. Off-board neighbours are not
	/// counted, so an annoyance on an edge or corner is never converted.
	/// </summary>
	private int RemoveAnnoyancesNotUsedInSolution()
	{
		int numRemaining = 0;
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (boardInfo[x, y] == ANNOYANCE)
				{
					if (GetNumThingsAroundCell(x, y, false, false, false, false, false, false, true) >= 4)
					{
						boardInfo[x, y] = WALL;
					}
					else
					{
						numRemaining++;
					}
				}
			}
		}

		return numRemaining;
	}

	/// <summary>
	/// Applies forced deductions around each food cell, with need = food value minus adjacent
	/// animal cells. Need 0 rules out every empty neighbour. A negative need, or more need than
	/// usable neighbours, makes the board Invalid. A need equal to the usable neighbours fills them
	/// all with animals, and a smaller need decides nothing. Changes made for one food cell are
	/// seen by the food cells scanned after it.
	/// </summary>
	private BoardTypeResponse PutAnimalsAroundFood()
	{
		BoardTypeResponse retVal = BoardTypeResponse.False;
		
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (boardInfo[x,y] <= 0)
				{
					continue;
				}
						
				Coord[] animalCellsAroundCell = GetThingsAroundCell(x, y, false, true);

				// includeEmpty picks neighbouring path cells without an animal, which includes
				// cells already marked impossible.
				Coord[] possibleCellsAroundCell = GetThingsAroundCell(x, y, false, false, false, false, false, false, false, true);

				// Example: food 3 with one adjacent animal gives need 2. With exactly two usable
				// neighbours both become animals; with three, none are placed yet.
				int animalCellsThatNeedToMove = boardInfo[x,y] - animalCellsAroundCell.Length;

				// if all of the animals on this cell can move, mark unused cells as impossible, and move on
				if (animalCellsThatNeedToMove == 0)
				{
					foreach (Coord possibleCellAroundCell in possibleCellsAroundCell)
					{
						animalInfo[possibleCellAroundCell.x, possibleCellAroundCell.y] = IMPOSSIBLE;
						if (Game.Instance.debugging)
						{
							Debug.Log("marking " + possibleCellAroundCell.x + ", " + possibleCellAroundCell.y + " as impossible because hit limit");
						}
					}
					continue;
				}

				// if an animal can't move, move on
				if (animalCellsThatNeedToMove < 0)
				{
					if (Game.Instance.debugging)
					{
						Debug.Log("can't have more animals " + animalCellsAroundCell.Length + " than food " + boardInfo[x, y] + " at " + x + ", " + y);
						PrintBoard(boardInfo, animalInfo);
					};
					return BoardTypeResponse.Invalid;
				}

				// if we cannot have an animal on a cell because of a nearby animal or impossible, remove it from possibilities
				List<Coord> cellsToUse = new List<Coord>(possibleCellsAroundCell);
				for (int cellToUseIndex = cellsToUse.Count - 1; cellToUseIndex >= 0; cellToUseIndex--)
				{
					// Walks backwards so that RemoveAt does not shift the indices still to be
					// visited.
					if (animalInfo[cellsToUse[cellToUseIndex].x, cellsToUse[cellToUseIndex].y] == IMPOSSIBLE)
					{
						// remove cells already marked as impossible
						cellsToUse.RemoveAt(cellToUseIndex);
					}
					else if (CanSeeAnotherAnimal(cellsToUse[cellToUseIndex].x, cellsToUse[cellToUseIndex].y))
					{
						// mark as impossible, then remove it
						animalInfo[cellsToUse[cellToUseIndex].x, cellsToUse[cellToUseIndex].y] = IMPOSSIBLE;
						cellsToUse.RemoveAt(cellToUseIndex);
					}
				}

				// if we don't have enough spots for animals, move on
				if (animalCellsThatNeedToMove > cellsToUse.Count)
				{
					if (Game.Instance.debugging)
					{
						Debug.Log("don't have spaces " + cellsToUse.Count + " to put " + animalCellsThatNeedToMove + " animals that we need at " + x + ", " + y);
					}
					return BoardTypeResponse.Invalid;
				}

				// if we have to use every spot, make them animals and continue trying for a solution
				if (animalCellsThatNeedToMove == cellsToUse.Count)
				{
					for (int cellToUseIndex = 0; cellToUseIndex < cellsToUse.Count; cellToUseIndex++)
					{
						// Placeholder 1; the caller corrects it with FixAnimalsAndTypes.
						animalInfo[cellsToUse[cellToUseIndex].x, cellsToUse[cellToUseIndex].y] = 1;
					}

					retVal = BoardTypeResponse.True;
				}
			}
		}

		return retVal;
	}
    
    /// <summary>
    /// Debug dump that prints the highest y row first, so y increases upward. Legend: - empty, X
    /// impossible (only with printImpossible), T tired animal, a digit for the animal value, A
    /// annoyance, W wall, F followed by the food amount.
    /// </summary>
    private void PrintBoard(int[,] inBoardInfo, int[,] inAnimalInfo, bool printImpossible = false)
    {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

        for (int row = inBoardInfo.GetUpperBound(1); row >= 0; row--)
		{
			for (int col = 0; col <= inBoardInfo.GetUpperBound(0); col++)
			{
				if (inBoardInfo[col,row] == PATH)
				{
					// path
					if (inAnimalInfo[col, row] == ANNOYANCE)
					{
						// empty
						sb.Append("- ");
					}
					else if (inAnimalInfo[col, row] == IMPOSSIBLE)
					{
						// impossible
						sb.Append(printImpossible ? "X " : "- ");
					}
					else if (inAnimalInfo[col, row] == TIRED_ANIMAL)
					{
						// tired animal
						sb.Append("T ");
					}
					else
					{
						// animal count
						sb.AppendFormat("{0} ", inAnimalInfo[col,row]);
					}
				}
				else if (inBoardInfo[col,row] == ANNOYANCE)
				{
					// annoyance
					sb.Append("A ");
				}
				else if(inBoardInfo[col,row] == WALL)
				{
					// wall
					sb.Append("W ");
				}
				else
				{
					// food
					sb.AppendFormat("F{0}", inBoardInfo[col,row]);
				}

				// Food tokens carry no trailing space of their own, so with this padding every
				// single-digit token takes four characters and the columns line up.
				sb.Append("  ");
			}

			sb.Append("\n");
		}

		Debug.Log(sb.ToString());
    }

	/// <summary>
	/// Recursive solver over the shared grids. It repeats forced deductions until the board is
	/// valid or nothing changes. When stuck on Hard or Insane, it tries an animal on each remaining
	/// candidate cell and recurses, backing up and restoring the grids around each guess. Exactly
	/// one successful guess yields Hard, carrying the child's recursionDepth and snapshot.
	/// </summary>
	private BoardSolution GetBoardSolutionType(int recursionDepth = 0)
	{
		if (recursionDepth >= Game.Instance.maxRecursionDepth)
		{
			// too many loops
			if (Game.Instance.debugging)
			{
				Debug.Log("invalidating board because we had to go too deep");
			}
			return new BoardSolution(BoardSolutionType.Unknown);
		}

		if (Game.Instance.debugging)
		{
			Debug.Log("Starting board at depth " + recursionDepth);
			PrintBoard(boardInfo, animalInfo, true);
		}

		// solveInfo starts empty at every level. ANIMAL_SEES_PATH is then rebuilt by this level's
		// deduction scans, which IsBoardValid relies on.
		ClearSolveInfo();
		bool foundSolution = false;
		bool changedBoardInfo;
		int numLoops = 0;
		do
		{
			numLoops++;
			// Hitting the cap leaves the loop with foundSolution false, so the result is Invalid.
			if (numLoops > 1000)
			{
				Debug.Log("break because of loop count");
				break;
			}

			// try to fix the board
			changedBoardInfo = false;

			if (GenerateAnimals(true))
			{
				changedBoardInfo = true;
			}

			BoardTypeResponse animalsResponse = PutAnimalsAroundFood();
			if (animalsResponse == BoardTypeResponse.Invalid)
			{
				// If board is invalid, negative
				if (Game.Instance.debugging)
				{
					Debug.Log("Invalid board at depth " + recursionDepth + " because couldn't put valid animals around food");
				}
				return new BoardSolution(BoardSolutionType.Invalid);
			}
			else if (animalsResponse == BoardTypeResponse.True)
			{
				changedBoardInfo = true;

			}
			if (changedBoardInfo)
			{
				// Counts are recomputed after a change, so placeholder animals have real values
				// before validity is checked.
				FixAnimalsAndTypes();
				if (Game.Instance.debugging)
				{
					Debug.Log("Made a change at depth " + recursionDepth);
					PrintBoard(boardInfo, animalInfo, true);
				}
			}

			// check if we have a solution
			foundSolution = IsBoardValid();
			// No progress and not solved. Easy and Normal fall out of the loop and report Invalid,
			// treating the board as having more than one solution.
			if (!foundSolution && !changedBoardInfo)
			{
				// try guessing on one of the animals
				if (Game.Instance.difficulty == Game.Difficulty.Hard || Game.Instance.difficulty == Game.Difficulty.Insane)
				{
					BoardSolution foundHardSolution = null;

					int[,] prevAnimalInfo = new int[(int)size.x, (int)size.y];
					int[,] prevBoardInfo = new int[(int)size.x, (int)size.y];
					for (int x = 0; x < size.x; x++)
					{
						for (int y = 0; y < size.y; y++)
						{
							// if there isn't already an animal
							if (boardInfo[x, y] == PATH && animalInfo[x, y] == ANNOYANCE)
							{
								// test animals
								// only try this if we were already trying to solve for animal locations (otherwise we will destroy information)
								if (!CanSeeAnotherAnimal(x, y) && GetNumThingsAroundCell(x, y, false, false, true) == 0)
								{
									// back up info so we can restore it when we fail
									CopyArray(animalInfo, ref prevAnimalInfo);
									// boardInfo is backed up as well, because a successful child
									// calls RemoveAnnoyancesNotUsedInSolution, which rewrites
									// annoyances as walls.
									CopyArray(boardInfo, ref prevBoardInfo);

									// put an animal here
									animalInfo[x, y] = 1;
									// The child works on the same fields. Its result carries its
									// own copy of the grids, so restoring them below does not
									// disturb it.
									BoardSolution foundBoardSolution = GetBoardSolutionType(recursionDepth + 1);

									// restore info, try again if we did not find valid answer
									if (foundBoardSolution.type == BoardSolutionType.Unknown)
									{
										// need to recurse more to find  solution, guess failed, but guess more
										if (Game.Instance.debugging)
										{
											Debug.Log("Unknown hard solution at depth " + recursionDepth);
										}
										// An Unknown child aborts the whole level, since
										// uniqueness can no longer be shown.
										return new BoardSolution(BoardSolutionType.Unknown);
									}
									else if (foundBoardSolution.type == BoardSolutionType.Easy
											|| foundBoardSolution.type == BoardSolutionType.Normal
											|| foundBoardSolution.type == BoardSolutionType.Hard)
									{
										// found solution, see if it is unique
										if (Game.Instance.debugging)
										{
											Debug.Log("Found hard solution");
											PrintBoard(foundBoardSolution.boardInfo, foundBoardSolution.animalInfo);
										}
										if (foundHardSolution != null)
										{
											// multiple solutions
											if (Game.Instance.debugging)
											{
												Debug.Log("Non-unique board");
											}
											// Two different guesses both solved the board, so the
											// board is not unique.
											return new BoardSolution(BoardSolutionType.Unknown);
										}

										foundHardSolution = foundBoardSolution;
										// Relabelled Hard because it needed a guess;
										// recursionDepth keeps the child's value, the depth where
										// deductions finished the board.
										foundHardSolution.type = BoardSolutionType.Hard;
									}

									CopyArray(prevAnimalInfo, ref animalInfo);
									CopyArray(prevBoardInfo, ref boardInfo);
									// After restoring, the guessed cell is ruled out, and that
									// mark stays in place for the remaining guesses at this level.
									animalInfo[x, y] = IMPOSSIBLE;
								}
							}
						}
					}
					if (foundHardSolution != null)
					{
						if (Game.Instance.debugging)
						{
							Debug.Log("Returning hard solution at depth " + recursionDepth);
						}
						return foundHardSolution;
					}
					else
					{
						if (Game.Instance.debugging)
						{
							Debug.Log("Got to end of hard check without solution at depth " + recursionDepth);
						}
						return new BoardSolution(BoardSolutionType.Invalid);
					}
				}
			}
		} while(changedBoardInfo && !foundSolution);

		if (foundSolution)
		{
			if (Game.Instance.debugging)
			{
				Debug.Log("Finished with easy solution at depth " + recursionDepth);
			}
			// The annoyance count is taken after walled-in annoyances become walls again, and that
			// change is part of the snapshot.
			int numAnnoyances = RemoveAnnoyancesNotUsedInSolution();
			return new BoardSolution(BoardSolutionType.Easy, recursionDepth, numAnnoyances, boardInfo, animalInfo);
		}
		else
		{
			if (Game.Instance.debugging)
			{
				Debug.Log("Board with more than 1 solution");
				PrintBoard(boardInfo, animalInfo, true);
			}
			return new BoardSolution(BoardSolutionType.Invalid);
		}
	}

	/// <summary>
	/// Checks the grids against every rule and returns at the first failure. Each food or annoyance
	/// cell must have exactly its value in adjacent animal cells, and no animal may see another.
	/// Hungry animals may not touch an annoyance, while tired animals may touch neither annoyances
	/// nor food. A positive animal may not touch more food cells than its value, and every empty
	/// path cell must see an animal.
	/// </summary>
	private bool IsBoardValid()
	{
		// check that we do not have any incorrect animals or annoyances around food and annoyances
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (boardInfo[x, y] >= 0)
				{
					// food or annoyance
					int numThings = GetNumThingsAroundCell(x, y, false, true);
					// An annoyance has value 0, so any adjacent animal fails it.
					if (numThings != boardInfo[x, y])
					{
						return false;
					}
				}
				else if(boardInfo[x, y] == PATH)
				{
					// single cell
					if (animalInfo[x, y] != ANNOYANCE && animalInfo[x, y] != IMPOSSIBLE)
					{
						// there can only be an animal
						if (animalInfo[x, y] == TIRED_ANIMAL)
						{
							// animal wants a clear path
							int numAnimalsAroundCell = GetNumThingsAroundCell(x, y, false, false, true, true);
							// The count adds adjacent annoyances and the amounts of adjacent food
							// cells, so either one fails a tired animal.
							if (numAnimalsAroundCell > 0)
							{
								// animal has an annoyance around it
								return false;
							}
						}
						else
						{
							// animal wants food
							int numAnnoyances = GetNumThingsAroundCell(x, y, false, false, true);
							if (numAnnoyances > 0)
							{
								// animal has an annoyance around it
								return false;
							}
						}

						// This scan also sets ANIMAL_SEES_PATH along the animal's sight lines.
						if (CanSeeAnotherAnimal(x, y))
						{
							// animals can see each other
							return false;
						}

						if (animalInfo[x, y] > 0)
						{
							Coord[] foodNearCell = GetThingsAroundCell(x, y, false, false, false, false, true);
							// Example: an animal of value 1 next to two food cells fails here.
							if (foodNearCell.Length > animalInfo[x, y])
							{
								// prevents this animal from being greedy
								return false;
							}
						}

					}
					else if (!CanSeeAnotherAnimal(x, y))
					{
						// animal cannot see other animals
						return false;
					}
				}
			}
		}

		// check that every path is seen by an animal
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// The flags come from this level's deduction scans and from the scans earlier in
				// this call.
				if (boardInfo[x, y] == PATH && (solveInfo[x, y] & ANIMAL_SEES_PATH) == 0)
				{
					return false;
				}
			}
		}

		return true;
	}

    /// <summary>
    /// Grades the player's placement on the live cells. It resets every status and sight marker,
    /// flags rule breaks, drives the eating and sleeping animations, then sets Bad, OK or Done.
    /// Because isBoardGenerated is true, the shared helpers read Tile state here, and
    /// CanSeeAnotherAnimal relights sight markers as it scans.
    /// </summary>
    public void CheckBoard()
    {
		bool hasError = false;
	    bool allCellsCovered = true;
		
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// Sight markers must be cleared first, because CanSeeAnotherAnimal only ever sets
				// them.
				cells[x,y].SetStatus(false);
				cells[x,y].AnimalCanSeeCell(false);
			}
		}

		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				cells[x,y].SetStatus(false);

				// check annoyances and food
				if (cells[x,y].type == Cell.Type.Annoyance || cells[x,y].type == Cell.Type.Food)
				{
					// check to make sure that an annoyance does not have an animal nearby
					Coord[] nearbyAnimalCells = GetThingsAroundCell(x, y, false, true);

					// Annoyances allow 0 animals and food allows its value. More is an error;
					// fewer only means the puzzle is unfinished.
					if (nearbyAnimalCells.Length > cells[x,y].maxAnimalsAllowed)
					{
						// annoyance/food that has too many animals
						hasError = true;
						allCellsCovered = false;
						cells[x,y].SetStatus(true);

						if (cells[x,y].type == Cell.Type.Annoyance)
						{
							Debug.Log("Cell (" + x + ", " + y + ") has " + nearbyAnimalCells.Length + " animals but is an annoyance");
						}
						else
						{
							Debug.Log("Cell (" + x + ", " + y + ") has " + nearbyAnimalCells.Length + " animals but only " + cells[x,y].maxAnimalsAllowed + " food");
						}

						foreach (Coord cell in nearbyAnimalCells)
						{
							Cell nearbyCell = cells[cell.x, cell.y];
							nearbyCell.SetStatus(true);
							((Tile)nearbyCell).animal.IsEating(false);
							((Tile)nearbyCell).animal.IsSleeping(false);
						}
					}
					else if (nearbyAnimalCells.Length < cells[x,y].maxAnimalsAllowed)
					{
						// food that doesn't have enough animals
						allCellsCovered = false;
					}
				}

				// check all other cells
				else if (cells[x,y].type == Cell.Type.Path)
				{
					bool isWarned = false;
					bool eatingCorrectly = false;
					Animal animal = GetAnimal(cells[x,y]);
					// GetAnimal returns null for a path tile that is not in the Animal state.
					if (animal)
					{
						// check to make sure we are adjacent to a warned cell
						isWarned = cells[x,y].IsWarned();

						// check tired animals
						if (animal.type == Animal.Type.Tired)
						{
							// check to make sure we don't have any warned cells around us (or next to us)
							int numWarnedCellsAround = GetNumThingsAroundCell(x, y, false, false, true, true);
							// Tired animals reject adjacent food as well as annoyances; food
							// counts by its amount here.
							if (numWarnedCellsAround > 0)
							{
								isWarned = true;
								hasError = true;
								allCellsCovered = false;
								cells[x,y].SetStatus(true);
								Debug.Log("Animal (" + x + ", " + y + ") has " + numWarnedCellsAround + " distracting stuff around");
							}
						}
						else
						{
							// check to make sure we don't have any warned cells around us
							int numWarnedCellsAround = GetNumThingsAroundCell(x, y, false, false, true);
							if (numWarnedCellsAround > 0)
							{
								isWarned = true;
								hasError = true;
								allCellsCovered = false;
								cells[x,y].SetStatus(true);
								Debug.Log("Animal (" + x + ", " + y + ") has " + numWarnedCellsAround + " annoyance around");
							}
						}

						// check that an animal can see another animal
						if (CanSeeAnotherAnimal(x, y))
						{
							isWarned = true;
							hasError = true;
							allCellsCovered = false;
							cells[x,y].SetStatus(true);
							Debug.Log("Animal (" + x + ", " + y + ") can see other animals");
						}

						// check animals with food
						if (animal.type == Animal.Type.Hungry || animal.type == Animal.Type.HungryOrTired)
						{
							Coord[] nearbyFoodCells = GetThingsAroundCell(x, y, false, false, false, false, true);
							// includeWarned counts neighbouring cells whose IsWarned is true. It
							// is checked only when no error was found above.
							if (!isWarned && GetNumThingsAroundCell(x, y, false, false, false, false, false, true) > 0)
							{
								// animal is adjacent to a warned cell
								animal.IsEating(false);
								isWarned = true;
								hasError = true;
								allCellsCovered = false;
								cells[x,y].SetStatus(true);
								Debug.Log("Animal (" + x + ", " + y + ") is next to a cell that is warned");
							}
							else if (!isWarned && nearbyFoodCells.Length == animal.count)
							{
								// make sure they are eating correctly
								eatingCorrectly = true;
								// Eating correctly means the number of adjacent food cells equals
								// animal.count; the matching Cells are handed to IsEating.
								Cell[] foodCellsInRange = new Cell[nearbyFoodCells.Length];
								for (int index = 0; index < foodCellsInRange.Length; index++)
								{
									foodCellsInRange[index] = cells[nearbyFoodCells[index].x, nearbyFoodCells[index].y];
								}

								animal.IsEating(true, foodCellsInRange);
							}
							else
							{
								// A HungryOrTired animal with fewer food cells than its count is
								// not an error; it just does not eat. A Hungry animal with any
								// mismatch, or either type with too much food, is an error.
								if (!isWarned && (animal.type == Animal.Type.Hungry || nearbyFoodCells.Length > animal.count))
								{
									// worng amount of food
									animal.IsEating(false);
									isWarned = true;
									hasError = true;
									allCellsCovered = false;
									cells[x,y].SetStatus(true);
									Debug.Log("Animal (" + x + ", " + y + ") has " + animal.count + " animals but " + nearbyFoodCells.Length + " food nearby");
								}
								else
								{
									animal.IsEating(false);
								}
							}
						}
						else
						{
							animal.IsEating(false);
						}

						// check tired animals
						if (animal.type == Animal.Type.Tired || animal.type == Animal.Type.HungryOrTired)
						{
							// Sleeps only when nothing went wrong and it is not eating, so a
							// HungryOrTired animal does one or the other.
							animal.IsSleeping(!isWarned && !eatingCorrectly);
						}
					}
				}
			}
		}

		// check that everything is covered in tiles
		if (allCellsCovered)
		{
			// Covering is only checked when no rule failed and no food is short.
			for (int x = 0; x < size.x; x++)
			{
				for (int y = 0; y < size.y; y++)
				{
					if (!cells[x,y].IsCovered())
					{
						// we missed a tile
						allCellsCovered = false;
						break;
					}
				}

				if (!allCellsCovered)
				{
					break;
				}
			}
		}

		// Any animal still off the board or still moving blocks the win, even with every cell
		// covered.
		foreach(Animal animal in animals)
		{
			if (animal.targetTile == null || animal.IsMoving())
			{
				// some animal isn't done moving
				allCellsCovered = false;
			}
		}

        // Adjust stateLabel based on animal status
        if (hasError)
        {
            Game.Instance.stateLabel.text = "Bad";
            Game.Instance.stateLabel.color = Color.red;
        }
        else if (allCellsCovered)
        {
            // The win trigger fires on every CheckBoard call that reaches this state.
            Game.Instance.animator.SetTrigger("Win Game");
            Game.Instance.stateLabel.text = "Done";
			Game.Instance.stateLabel.color = Color.green;
		}
        else
        {
            Game.Instance.stateLabel.text = "OK";
			Game.Instance.stateLabel.color = Color.white;
		}
	}

	/// <summary>
	/// Loops over the current size, so it must run before size changes; NewGame clears the board
	/// before GenerateBoardLayout picks a new size.
	/// </summary>
	private void DestroyCells()
	{
		if (cells == null)
		{
			return;
		}

		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				// Unity's bool conversion skips entries that are already destroyed.
				if (cells[x,y])
				{
					Destroy(cells[x,y].gameObject);
				}
			}
		}

		cells = null;
	}

    /// <summary>
    /// Builds one scene object per grid cell from boardInfo and places it at (x, 0, y) under this
    /// transform.
    /// </summary>
    private void CreateCells()
    {
		cells = new Cell[(int)size.x, (int)size.y];
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				Cell.Type cellType = Cell.Type.Path;
				int maxAnimalsAllowed = 0;
				string textForCell = string.Empty;
				GameObject prefab = tilePrefab;

				if (boardInfo[x,y] == WALL)
				{
					cellType = Cell.Type.Wall;
					prefab = wallPrefab;
				}
				else if (boardInfo[x,y] == ANNOYANCE)
				{
					cellType = Cell.Type.Annoyance;
					prefab = annoyancePrefab;
					// Annoyance cells are labelled "0", their allowed animal count.
					textForCell = boardInfo[x,y].ToString();

				}
				else if (boardInfo[x,y] > 0)
				{
					cellType = Cell.Type.Food;
					maxAnimalsAllowed = boardInfo[x,y];
					// Food cells reuse the wall prefab and are told apart by their type and label.
					prefab = wallPrefab;
					textForCell = boardInfo[x,y].ToString();
				}

				GameObject cell = Instantiate(prefab);
				cell.name = "Cell " + x + "," + y + " - " + cellType;
				cell.transform.SetParent(transform);
				cell.transform.localPosition = new Vector3(x, 0, y);
				Cell cellInfo = cell.GetComponent<Cell>();
				cellInfo.type = cellType;
				cellInfo.SetMaxAnimalsAllowed(maxAnimalsAllowed);
				cellInfo.SetLabel(textForCell);
				cells[x,y] = cellInfo;
			}
		}

		// Centres the board on the origin. A 5-wide board shifts by -2, putting cells at -2 to 2;
		// a 6-wide board shifts by -2.5, putting them at -2.5 to 2.5.
		transform.localPosition = new Vector3(-(size.x / 2f) + .5f, transform.localPosition.y, -(size.y / 2f) + .5f);
    }

	/// <summary>
	/// Destroys the animal objects and empties the list, keeping the list object itself.
	/// </summary>
	private void DestroyAnimals()
	{
		if (animals == null)
		{
			return;
		}

		for(int animalIndex = 0; animalIndex < animals.Count; animalIndex++)
		{
			if (animals[animalIndex])
			{
				Destroy(animals[animalIndex].gameObject);
			}
		}

		animals.Clear();
	}

    /// <summary>
    /// Spawns one animal per animal cell in animalInfo and records that cell as its solveTile. The
    /// animals start lined up in the container, not on the board. TIRED_ANIMAL and value 1 both
    /// become HungryOrTired with the same prefab. Values 2 to 4 become Hungry with matching
    /// prefabs, and any other value falls back to the first hungry prefab.
    /// </summary>
    private void CreateAnimals()
    {
		int numAnimals = 0;
		int maxAnimalsPerRow = (int)size.x;
		for (int x = 0; x < size.x; x++)
		{
			for (int y = 0; y < size.y; y++)
			{
				if (animalInfo[x,y] != ANNOYANCE && animalInfo[x,y] != IMPOSSIBLE)
				{
					// has an animal
					Animal.Type animalType = Animal.Type.Hungry;
					GameObject prefab = animalHungry1Prefab;
	                
					if (animalInfo[x, y] == TIRED_ANIMAL)
					{
						animalType = Animal.Type.HungryOrTired;
						prefab = animalHungryOrTiredPrefab;
					}
					else if (animalInfo[x, y] == 1)
					{
						animalType = Animal.Type.HungryOrTired;
						prefab = animalHungryOrTiredPrefab;
					}
	                else if (animalInfo[x, y] == 2)
	                {
	                    prefab = animalHungry2Prefab;
	                }
	                else if (animalInfo[x, y] == 3)
	                {
	                    prefab = animalHungry3Prefab;
	                }
	                else if (animalInfo[x, y] == 4)
	                {
	                    prefab = animalHungry4Prefab;
	                }

					GameObject animal = Instantiate(prefab);
					animal.name = "Animal " + x + "," + y + " - " + animalType;
					animal.transform.SetParent(animalsContainer);

					// Animals fill rows of size.x. On a 7-wide board the tenth animal (numAnimals
					// 9) goes to (2, 0, 1).
					int animalX = numAnimals % maxAnimalsPerRow;
					int animalY = Mathf.FloorToInt((float)numAnimals / (float)maxAnimalsPerRow);

					numAnimals++;
					animal.transform.localPosition = new Vector3(animalX, 0, animalY);
					Animal animalComponent = animal.GetComponent<Animal>();
					animalComponent.type = animalType;
					// solveTile is the cell this animal occupies in the generated solution; Solve
					// uses it.
					animalComponent.solveTile = (Tile)cells[x,y];
					animals.Add(animalComponent);
				}
			}
		}
		// The container sits half a cell beyond the board's far y edge, in local coordinates.
		animalsContainer.localPosition = new Vector3(0, animalsContainer.localPosition.y, size.y + .5f);
		animalsContainer.GetComponent<Home>().SetColliderSize(size.x, size.y);
	}

	/// <summary>
	/// Counts what one cell holds, adding up every selected kind. An individual flag takes
	/// precedence over its group flag. Individual animals add the animal's value, while groups add
	/// 1 per animal cell. Individual food adds the food amount, while groups add 1. Example: a food
	/// cell of 3 counts 3 with includeIndividualFood and 1 with includeFoodGroups.
	/// </summary>
	private int GetNumThingsInCell(int x, int y,
			bool includeIndividualAnimals = false, bool includeAnimalGroups = false, bool includeAnnoyances = false,
			bool includeIndividualFood = false, bool includeFoodGroups = false, bool includeWarned = false,
			bool includeNonPaths = false, bool includeEmpty = false)
	{
		int numThings = 0;

		if (boardInfo[x, y] == PATH)
		{
			if (includeIndividualAnimals)
			{
				numThings += GetAnimalCount(x, y);
			}
			else if (includeAnimalGroups)
			{
				numThings += GetAnimalCount(x, y) > 0 ? 1 : 0;
			}

			if (includeEmpty)
			{
				// Empty means a path cell with an animal count of 0, which in the grids includes
				// impossible cells.
				numThings += GetAnimalCount(x, y) == 0 ? 1 : 0;
			}
		}
		
		if (includeAnnoyances && boardInfo[x,y] == ANNOYANCE)
		{
			numThings++;
		}

		if (boardInfo[x,y] > 0)
		{
			if (includeIndividualFood)
			{
				numThings += boardInfo[x,y];
			}
			else if (includeFoodGroups)
			{
				numThings += boardInfo[x,y] > 0 ? 1 : 0;
			}
		}
		
		// Warned state exists only on live cells, so it is ignored while generating.
		if (isBoardGenerated)
		{
			if (includeWarned && cells[x,y].IsWarned())
			{
				numThings++;
			}
		}

		if (includeNonPaths && boardInfo[x,y] != PATH)
		{
			numThings++;
		}

		return numThings;
	}


	/// <summary>
	/// Sums GetNumThingsInCell over the orthogonal neighbours that lie on the board; off-board
	/// sides add nothing. Unlike its siblings it has no includeEmpty parameter.
	/// </summary>
	private int GetNumThingsAroundCell(int x, int y,
			bool includeIndividualAnimals = false, bool includeAnimalGroups = false, bool includeAnnoyances = false,
			bool includeIndividualFood = false, bool includeFoodGroups = false, bool includeWarned = false,
			bool includeNonPaths = false)
	{
		int numThings = 0;
		if (x > 0)
		{
			numThings += GetNumThingsInCell(x - 1, y, includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
					includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths);
		}
		if (x < size.x - 1)
		{
			numThings += GetNumThingsInCell(x + 1, y, includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
					includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths);
		}
		if (y > 0)
		{
			numThings += GetNumThingsInCell(x, y - 1, includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
					includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths);
		}
		if (y < size.y - 1)
		{
			numThings += GetNumThingsInCell(x, y + 1, includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
					includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths);
		}

		return numThings;
	}

	/// <summary>
	/// Returns the on-board neighbours with a non-zero count, in the order left, right, below (y -
	/// 1), above (y + 1).
	/// </summary>
	private Coord[] GetThingsAroundCell(int x, int y,
			bool includeIndividualAnimals = false, bool includeAnimalGroups = false, bool includeAnnoyances = false,
			bool includeIndividualFood = false, bool includeFoodGroups = false, bool includeWarned = false,
			bool includeNonPaths = false, bool includeEmpty = false)
	{
		List<Coord> cells = new List<Coord>();
		if (x > 0 && GetNumThingsInCell(x - 1, y,
				includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
				includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths,
				includeEmpty) > 0)
		{
			cells.Add(new Coord(x - 1, y));
		}
		if (x < size.x - 1 && GetNumThingsInCell(x + 1, y,
				includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
				includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths,
				includeEmpty) > 0)
		{
			cells.Add(new Coord(x + 1, y));
		}
		if (y > 0 && GetNumThingsInCell(x, y - 1,
				includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
				includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths,
				includeEmpty) > 0)
		{
			cells.Add(new Coord(x, y - 1));
		}
		if (y < size.y - 1 && GetNumThingsInCell(x, y + 1,
				includeIndividualAnimals, includeAnimalGroups, includeAnnoyances,
				includeIndividualFood, includeFoodGroups, includeWarned, includeNonPaths,
				includeEmpty) > 0)
		{
			cells.Add(new Coord(x, y + 1));
		}

		return cells.ToArray();
	}
	
	/// <summary>
	/// On live cells, returns the tile's animal.count when the tile is in the Animal state,
	/// otherwise 0. In the grids, IMPOSSIBLE counts 0 and TIRED_ANIMAL (-1) counts 1 through
	/// Mathf.Abs, so a tired animal still counts as one animal for sight and neighbour checks.
	/// </summary>
	private int GetAnimalCount(int x, int y)
	{
		if (isBoardGenerated)
		{
	        Tile cell = cells[x, y].GetComponent<Tile>();
	        if (cell == null)
	        {
				return 0;
	        }
	        else if (cell.state == Tile.State.Animal && cell.animal)
	        {
	            return cell.animal.count;
	        }
		}
		else
		{
			if (animalInfo[x, y] == IMPOSSIBLE)
			{
				return 0;
			}

			return Mathf.Abs(animalInfo[x, y]);
		}

		return 0;
	}

	/// <summary>
	/// Uses the same Tile lookup as GetAnimalCount but returns the Animal, or null for non-tiles
	/// and for tiles not in the Animal state.
	/// </summary>
	private Animal GetAnimal(Cell cell)
    {
        Tile tile = cell.GetComponent<Tile>();
        if (tile == null)
        {
            return null;
        }
        else if (tile.state == Tile.State.Animal && tile.animal)
        {
            return tile.animal;
        }

        return null;
    }

    /// <summary>
    /// Looks along the row and column from (x, y) to the first non-path cell in each direction.
    /// Returns true if any path cell passed holds an animal; the starting cell is not checked. It
    /// marks the start and every cell passed as seen and keeps scanning after a hit, so whole sight
    /// lines get marked.
    /// </summary>
    private bool CanSeeAnotherAnimal(int x, int y)
    {
		bool canSeeAnotherAnimal = false;

		if (isBoardGenerated)
		{
			cells[x,y].AnimalCanSeeCell(true);
		}
		else
		{
			solveInfo[x,y] |= ANIMAL_SEES_PATH;
		}

        // right
        for (int checkX = x + 1; checkX < size.x; checkX++)
        {
            if (boardInfo[checkX, y] != PATH)
            {
                // no animals or anything beyond walls
                break;
            }

			if (isBoardGenerated)
			{
				cells[checkX,y].AnimalCanSeeCell(true);
			}
			else
			{
				solveInfo[checkX,y] |= ANIMAL_SEES_PATH;
			}

			if (!canSeeAnotherAnimal && GetAnimalCount(checkX, y) > 0)
            {
                canSeeAnotherAnimal = true;
            }
        }

        // left
        for (int checkX = x - 1; checkX >= 0; checkX--)
        {
            if (boardInfo[checkX, y] != PATH)
            {
                // no animals or anything beyond walls
                break;
            }

			if (isBoardGenerated)
			{
				cells[checkX,y].AnimalCanSeeCell(true);
			}
			else
			{
				solveInfo[checkX,y] |= ANIMAL_SEES_PATH;
			}

			if (!canSeeAnotherAnimal && GetAnimalCount(checkX, y) > 0)
            {
                canSeeAnotherAnimal = true;
            }
        }

        // up
        for (int checkY = y + 1; checkY < size.y; checkY++)
        {
            if (boardInfo[x,checkY] != PATH)
            {
                // no animals or anything beyond walls
                break;
            }

			if (isBoardGenerated)
			{
				cells[x,checkY].AnimalCanSeeCell(true);
			}
			else
			{
				solveInfo[x,checkY] |= ANIMAL_SEES_PATH;
			}

			if (!canSeeAnotherAnimal && GetAnimalCount(x, checkY) > 0)
            {
                canSeeAnotherAnimal = true;
            }
        }

        // down
        for (int checkY = y - 1; checkY >= 0; checkY--)
        {
            if (boardInfo[x, checkY] != PATH)
            {
                // no animals or anything beyond walls
                break;
            }

			if (isBoardGenerated)
			{
				cells[x,checkY].AnimalCanSeeCell(true);
			}
			else
			{
				solveInfo[x,checkY] |= ANIMAL_SEES_PATH;
			}

			if (!canSeeAnotherAnimal && GetAnimalCount(x, checkY) > 0)
            {
                canSeeAnotherAnimal = true;
            }
        }

		return canSeeAnotherAnimal;
    }
    
	/// <summary>
	/// Reselecting the current animal returns early without an undo state. Otherwise the previous
	/// animal is deselected and the shared indicator moves onto the new one at its origin. The
	/// follow camera then targets it, and if requested an undo state is recorded after the change.
	/// </summary>
	public void SelectAnimal(Animal animal, bool includeInUndo = true)
	{
		if (selectedAnimal != null)
		{
	        if (selectedAnimal == animal)
	        {
	            return;
	        }

			selectedAnimal.IsSelected(false);
		}
		selectedAnimal = animal;
        selectedAnimal.IsSelected(true);
        Game.Instance.selectedIndicator.SetActive(true);
        Game.Instance.selectedIndicator.transform.SetParent(selectedAnimal.transform, true);
        Game.Instance.selectedIndicator.transform.localPosition = Vector3.zero;
        Game.Instance.cuteCam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().SetTarget(selectedAnimal.transform);

		if (includeInUndo)
		{
			UndoSystem.Instance.AddState();
		}
	}

	public Animal GetSelectedAnimal()
	{
		return selectedAnimal;
	}

	/// <summary>
	/// After Game.Instance.CreateNewGame returns, each animal in the list is selected without undo
	/// and attached to its solveTile, laying out the generated solution.
	/// </summary>
	public void Solve()
	{
		Game.Instance.CreateNewGame();
		foreach (Animal animal in animals)
		{
			SelectAnimal(animal, false);

            animal.solveTile.AttachAnimal(animal, false);
        }
    }
}
