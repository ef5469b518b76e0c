/*
 * Drives the game through the Play base class to test its rules and error paths. Puzzle and
 * MainMenu load a board, Run feeds scripted input such as click, rclick, animal and wait, and the
 * asserts read State, the state label, Cells, Tiles and Animals. Several tests write PlayerPrefs
 * before starting a game, or read them after calling game methods directly, so saved progress is
 * part of what is checked.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths the jobs rest on.
/// </summary>
public class RuleTests : Play {
	[Theory]
	[InlineData("Easy", 4)]
	[InlineData("Normal", 2)]
	[InlineData("Hard", 1)]
	public void EachGeneratedBoardIsWonBySolveAndComesBackForItsId(string difficulty, int puzzles) {
		// Ids run from 1 up to the count given for each difficulty, so Easy checks boards 1 to 4
		// and Hard only board 1.
		for (int id = 1; id <= puzzles; id++) {
			Puzzle(difficulty, id);
			// The layout is saved before solving so that the board Replay rebuilds for the same id
			// can be compared with it.
			string board = Board;
			Run("click Pause Game", "click Solve", "wait 5");
			Assert.Equal("Win", State);
			Assert.Equal("Done", game.stateLabel.text);
			Run("click Replay");
			Assert.Equal(board, Board);
		}
	}

	[Fact]
	public void CheckBoardWarnsAnimalsThatSeeEachOtherAndOverfullFood() {
		Puzzle("Easy", 1);
		// Quiet tiles are kept away from annoyances and food, so any warning can only come from
		// the two animals seeing each other.
		Tile[] quiet = Empty.Where(tile => !Near(tile, Cell.Type.Annoyance) && !Near(tile, Cell.Type.Food)).ToArray();
		// The first quiet tile with a quiet neighbour is chosen, and second is that neighbour.
		Tile first = quiet.First(a => quiet.Any(b => Adjacent(a, b)));
		Tile second = quiet.First(b => Adjacent(first, b));
		Run("animal 1", "click " + Name(first), "animal 2", "click " + Name(second));
		Assert.Equal("Bad", game.stateLabel.text);
		Assert.True(first.IsWarned() && second.IsWarned());
		// Walls and food must stay unwarned, so only path cells may carry the warning.
		Assert.DoesNotContain(Cells, cell => cell.type != Cell.Type.Path && cell.IsWarned());
		Puzzle("Easy", 4);
		// The test needs food with more adjacent tiles than it allows, for example a limit of 2
		// with 3 tiles around it.
		Cell food = Cells.First(cell => cell.type == Cell.Type.Food && Cells.OfType<Tile>().Count(tile => Adjacent(tile, cell)) > cell.maxAnimalsAllowed);
		// Taking one more tile than the limit overfills the food by exactly one animal.
		Tile[] around = Cells.OfType<Tile>().Where(tile => Adjacent(tile, food)).Take(food.maxAnimalsAllowed + 1).ToArray();
		for (int i = 0; i < around.Length; i++) {
			Run("animal " + (i + 1), "click " + Name(around[i]));
		}
		Assert.Equal("Bad", game.stateLabel.text);
		Assert.True(food.IsWarned());
	}

	[Fact]
	public void CheckBoardIsDoneOnlyWhenTheLastAnimalArrives() {
		Puzzle("Easy", 1);
		PlaceAll("show");
		Assert.Equal("OK", game.stateLabel.text);
		Assert.Equal("In Game", State);
		Assert.Contains(Animals, animal => animal.IsMoving());
		Run("wait 3");
		Assert.Equal("Done", game.stateLabel.text);
		Assert.Equal("Win", State);
	}

	[Theory]
	[InlineData(Game.BoardPattern.Radial)]
	[InlineData(Game.BoardPattern.Mirror)]
	[InlineData(Game.BoardPattern.Mirror2x)]
	[InlineData(Game.BoardPattern.Random)]
	public void WallPatternsHaveTheSymmetryTheirNamesSay(Game.BoardPattern pattern) {
		MainMenu();
		game.boardPattern = pattern;
		Run("click Hard", "click Play #1");
		// Cells are indexed by their rounded local x and z, so the Hard board is expected to fit
		// in 0 to 6.
		bool[,] wall = new bool[7, 7];
		foreach (Cell cell in Cells) {
			wall[(int) Math.Round(cell.transform.localPosition.x), (int) Math.Round(cell.transform.localPosition.z)] = cell.type != Cell.Type.Path;
		}

		// The rule is true when every wall maps to a wall; for example, i = 10 gives x = 3 and y =
		// 1.
		Func<Func<int, int, bool>, bool> all = rule => Enumerable.Range(0, 49).All(i => !wall[i % 7, i / 7] || rule(i % 7, i / 7));
		bool mirrored = all((x, y) => wall[6 - x, y]);
		// The map from (x, y) to (y, 6 - x) is a quarter turn, which only Radial boards must keep.
		Assert.Equal(pattern == Game.BoardPattern.Radial, all((x, y) => wall[y, 6 - x]));
		Assert.Equal(pattern == Game.BoardPattern.Mirror || pattern == Game.BoardPattern.Mirror2x, mirrored);
		// Mirror2x must also mirror top to bottom, and plain Mirror must fail that second check.
		Assert.Equal(pattern == Game.BoardPattern.Mirror2x, mirrored && all((x, y) => wall[x, 6 - y]));
	}

	[Fact]
	public void ABoardThatCannotBeMadePausesTheGame() {
		// Hard puzzle 1 is stored as won and the others as not won before the menu loads.
		PlayerPrefsX.SetBoolArray("HardPuzzles", new[] { true, false, false, false });
		MainMenu();
		game.boardPattern = Game.BoardPattern.Mirror;
		Run("click Hard", "click Play #2");
		Assert.Equal("Pause", State);
		Assert.Empty(Cells);
	}

	[Fact]
	public void WinsAreKeptUnderEachDifficultysKeys() {
		MainMenu();
		foreach (Game.Difficulty difficulty in new[] { Game.Difficulty.Normal, Game.Difficulty.Hard, Game.Difficulty.Insane }) {
			game.difficulty = difficulty;
			game.gameID = 3;
			// With gameID 3, the win lands at index 2 of each four-entry array.
			game.MarkPuzzleAsWon();
		}
		Assert.Equal(new[] { false, false, true, false }, PlayerPrefsX.GetBoolArray("NormalPuzzles", false, 4));
		Assert.Equal(new[] { false, false, true, false }, PlayerPrefsX.GetBoolArray("HardPuzzles", false, 4));
		// Insane stores no puzzle array, but its win still counts as a daily stumper win.
		Assert.False(PlayerPrefs.HasKey("InsanePuzzles"));
		Assert.True(PlayerPrefsX.GetBool("Daily_" + DateTime.Today.ToShortDateString(), false));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalNonUniqueNormalWins"));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalNonUniqueHardWins"));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalNonUniqueDailyStumperWins"));
		Assert.Equal(3, PlayerPrefs.GetInt("TotalNonUniqueWins"));
		Assert.Equal(2, game.GetNumUniqueWins(Game.Difficulty.Easy) + game.GetNumUniqueWins(Game.Difficulty.Normal) + game.GetNumUniqueWins(Game.Difficulty.Hard));
	}

	[Fact]
	public void BonesGetThousandsSeparators() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Invariant culture makes the separator a comma, and the old culture is restored once the
		// labels are set.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		MainMenu();
		game.AddBones(1234567);
		CultureInfo.CurrentCulture = culture;
		Assert.All(game.bonesLabels, label => Assert.Equal("1,234,567", label.text));
	}

	[Fact]
	public void ANewStepDropsTheRedoHistory() {
		Puzzle("Easy", 1);
		Animal animal = Animals[1];
		// The right click after Undo is a new step, so the Redo that follows must not bring back
		// the animal's target.
		Run("animal 2", "click " + Name(animal.solveTile), "click Undo", "rclick " + Name(Empty[0]), "click Redo");
		Assert.Null(animal.targetTile);
		Assert.Contains(Cells.OfType<Tile>(), tile => tile.state == Tile.State.Ignore);
	}

	[Fact]
	public void TheUpsellShowsAtItsWinCountsOnly() {
		Puzzle("Easy", 1);
		foreach (int wins in new[] { 10, 30, 50, 100, 200, 300, 11 }) {
			// The count is set one below the target so that the triggered win reaches it, while 11
			// checks that other counts show no upsell.
			PlayerPrefs.SetInt("TotalNonUniqueWins", wins - 1);
			game.animator.SetTrigger("Win Game");
			Run("wait 0.1");
			Assert.Equal("Win", State);
			Assert.Equal(wins != 11, game.upsellMessage.activeSelf);
			Run("click Replay");
		}
	}
}
