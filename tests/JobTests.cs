/*
 * Plays the game through the text commands passed to Run (click, rclick, key, animal, mouse, hold,
 * wait, slider, show) and checks the results on scene objects, saved preferences, sound names and
 * the scripts sent to the page. Each fact restarts the scene through Start, MainMenu or Puzzle
 * from Play, so none depends on another's saved progress. Preferences, input and the page event
 * are static and shared, which is why the facts run one at a time. A few facts call Player or Host
 * directly where a single frame or a held press must be observed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.Cameras;
using Xunit;

/// <summary>
/// One test a job, played through the example's commands.
/// </summary>
public class JobTests : Play {
	/// <summary>
	/// Index 1 is the dog board. The loop restarts three times and presses Escape after zero, one
	/// and then two clicks, so quitting is checked on the splash, the intro and the main menu.
	/// </summary>
	[Fact]
	public void StartGoesFromSplashToIntroToMainMenu() {
		PlayerPrefs.SetInt("BoardIndex", 1);
		Start();
		Assert.Equal("Splash", State);
		Run("click");
		Assert.Equal("Intro", State);
		Assert.Equal("Dogs", game.introAnimalLabel.text);
		Assert.False(game.introCatTitle.activeSelf);
		Assert.True(game.introAnimal && game.board);
		Run("click");
		Assert.Equal("Main Menu", State);
		Assert.True(game.musicMenu.activeSelf);
		// With preferences cleared nothing has been won, so every bones count shows 0.
		Assert.All(game.bonesLabels, label => Assert.Equal("0", label.text));
		for (int clicks = 0; clicks < 3; clicks++) {
			Start();
			Run(Enumerable.Repeat("click", clicks).Append("key Escape").ToArray());
			Assert.True(Host.Quit);
		}
	}

	/// <summary>
	/// Boards run Cats 0, Dogs 1, Rabbits 2 and wrap: from the unsaved default 0, Previous gives 2,
	/// Next wraps back to 0, and Next again saves 1, which a restart then shows as Dogs.
	/// </summary>
	[Fact]
	public void BoardButtonsWrapAndAreSaved() {
		MainMenu();
		Run("click Previous Board");
		Assert.Equal("Rabbits", game.introAnimalLabel.text);
		Assert.False(game.introCatTitle.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("BoardIndex"));
		Assert.Contains("Menu Change", Sounds);
		Run("click Next Board");
		Assert.Equal("Cats", game.introAnimalLabel.text);
		Assert.True(game.introCatTitle.activeSelf);
		Run("click Next Board");
		Assert.Equal(1, PlayerPrefs.GetInt("BoardIndex"));
		Start();
		Run("click");
		Assert.Equal("Dogs", game.introAnimalLabel.text);
	}

	/// <summary>
	/// Only row 1 is saved as won, so row 1 offers Replay, row 2 is the next to Play, and rows 3
	/// and 4 are greyed; clicking a greyed row leaves the menu as it is.
	/// </summary>
	[Fact]
	public void PuzzleSelectListsWonNextAndLockedRows() {
		PlayerPrefsX.SetBoolArray("NormalPuzzles", new[] { true, false, false, false });
		MainMenu();
		// Run joins the output of each command, so the show listing can be searched in the
		// returned text.
		Assert.Contains("Puzzle Select: \"Normal\" [Replay #1] [Play #2] [Puzzle #3](greyed) [Puzzle #4](greyed)", Run("click Normal", "show"));
		Run("click Puzzle #3");
		Assert.Equal("Puzzle Select", State);
		Run("key Escape");
		Assert.Equal("Main Menu", State);
		Assert.False(game.puzzleSelectMenu.activeSelf);
		// The Daily Stumper list has the single row #1.
		Assert.Contains("Puzzle Select: \"Daily Stumper\" [Play #1]", Run("click Daily Stumper", "show"));
	}

	/// <summary>
	/// The Play button is pressed and released through Player directly; a press on a button skips
	/// the raycasters and fires onClick on release. Stepping one frame at a time then shows the
	/// three start-up states in order.
	/// </summary>
	[Fact]
	public void PlayingAPuzzleBuildsItsBoard() {
		MainMenu();
		Run("click Easy");
		Player.PointerDown(Host.Find("Play #1"), PointerEventData.InputButton.Left);
		Player.PointerUp();
		foreach (string state in new[] { "Set Up Game", "Start Game", "In Game" }) {
			Host.Frames(1);
			Assert.Equal(state, State);
		}
		Assert.Equal("Easy #1", game.gameIDLabel.text);
		// Board sizes by difficulty: Easy 9 to 25 cells, Normal 36 to 49, Hard exactly 49.
		Assert.InRange(Cells.Length, 9, 25);
		Assert.All(Animals, animal => Assert.Null(animal.targetTile));
		Assert.Same(Animals[0], game.board.GetSelectedAnimal());
		Assert.True(game.inGameHUD.activeSelf && game.inGameHelp.activeSelf);
		// Board lists every cell's name and capacity and every animal's count and solution tile,
		// so equal strings mean the same puzzle. The win count is changed before Reset, so the
		// rebuilt board must not depend on it.
		string board = Board;
		PlayerPrefs.SetInt("TotalNonUniqueWins", 4);
		Run("click Pause Game", "click Reset");
		Assert.Equal(board, Board);
		// Reset hides the help panel that the first start showed.
		Assert.False(game.inGameHelp.activeSelf);
		Puzzle("Normal", 1);
		Assert.InRange(Cells.Length, 36, 49);
		Puzzle("Hard", 1);
		Assert.Equal(49, Cells.Length);
	}

	/// <summary>
	/// The label carries today's short date, and coming back through the menus to Replay #1 gives
	/// game 1 with the same board string, so the puzzle follows the date.
	/// </summary>
	[Fact]
	public void DailyStumperDependsOnTheDateOnly() {
		Puzzle("Daily Stumper", 2);
		Assert.Equal("Today's Stumper " + DateTime.Today.ToShortDateString(), game.gameIDLabel.text);
		string board = Board;
		Run("click Pause Game", "click Main Menu", "click", "click Daily Stumper", "click Replay #1");
		Assert.Equal(1, game.gameID);
		Assert.Equal(board, Board);
	}

	[Fact]
	public void SelectedAnimalWalksToTheTileAndTheStatusFollows() {
		Puzzle("Easy", 1);
		// The eater's solution tile touches a food cell and the sleeper's does not, which decides
		// whether a placed animal eats or sleeps.
		Animal eater = Animals.First(animal => Near(animal.solveTile, Cell.Type.Food));
		Animal sleeper = Animals.First(animal => !Near(animal.solveTile, Cell.Type.Food));
		Tile tile = eater.solveTile;
		// animal N selects the Nth entry of Animals, counting from 1, hence the +1.
		Run("animal " + (Array.IndexOf(Animals, eater) + 1));
		Assert.Same(eater, game.board.GetSelectedAnimal());
		Run("click " + Name(tile));
		// The target and the tile's occupant are set at once, before the walk ends; two seconds
		// later the animal has arrived and the status reads OK.
		Assert.True(eater.IsMoving());
		Assert.Same(tile, eater.targetTile);
		Assert.Same(eater, tile.animal);
		Run("wait 2");
		Assert.False(eater.IsMoving());
		Assert.Equal("OK", game.stateLabel.text);
		Assert.True(Model(eater).GetBool("Eating"));
		Run("animal " + (Array.IndexOf(Animals, sleeper) + 1), "click " + Name(sleeper.solveTile));
		Assert.True(Model(sleeper).GetBool("Sleeping"));
		// Moving the selected sleeper next to an annoyance makes the status Bad and warns both the
		// tile and an annoyance cell.
		Tile beside = Empty.First(t => Near(t, Cell.Type.Annoyance));
		Run("click " + Name(beside));
		Assert.Equal("Bad", game.stateLabel.text);
		Assert.True(beside.IsWarned());
		Assert.Contains(Cells, cell => cell.type == Cell.Type.Annoyance && cell.IsWarned());
		// Clicking a tile that holds an animal selects that animal instead of moving another
		// there.
		Run("click " + Name(tile));
		Assert.Same(eater, game.board.GetSelectedAnimal());
		Assert.Same(eater, tile.animal);
		Tile empty = Empty[0];
		// While paused, a right-click on the board changes no mark.
		Run("key Escape", "click " + Name(empty), "rclick " + Name(empty));
		Assert.Equal("Pause", State);
		Assert.Equal(Tile.State.Empty, empty.state);
	}

	[Fact]
	public void MarksToggleAndAnimalsGoHome() {
		Puzzle("Easy", 1);
		Tile empty = Empty[0];
		// Each right-click on an empty tile toggles it between Ignore and Empty, with a sound for
		// each direction.
		Run("rclick " + Name(empty));
		Assert.Equal(Tile.State.Ignore, empty.state);
		Assert.Contains("Mark On", Sounds);
		Run("rclick " + Name(empty));
		Assert.Equal(Tile.State.Empty, empty.state);
		Assert.Contains("Mark Off", Sounds);
		Animal animal = Animals[1];
		Tile tile = animal.solveTile;
		// Right-clicking the tile animal 2 stands on, with animal 1 selected, takes animal 2 off
		// the board and selects it.
		Run("animal 2", "click " + Name(tile), "animal 1", "rclick " + Name(tile));
		Assert.Null(animal.targetTile);
		Assert.Null(tile.animal);
		Assert.Same(animal, game.board.GetSelectedAnimal());
		// Home clears the target at once, while the animal is still walking back.
		Run("click " + Name(tile), "wait 1", "click Home");
		Assert.Null(animal.targetTile);
		Assert.True(animal.IsMoving());
	}

	/// <summary>
	/// Selection, placement and mark are three separate undo steps, undone newest first; the Undo
	/// button is disabled whenever nothing is left to undo.
	/// </summary>
	[Fact]
	public void UndoAndRedoRestoreEachStep() {
		Puzzle("Easy", 1);
		Assert.False(UndoSystem.Instance.undoButton.interactable);
		Animal animal = Animals[1];
		Tile tile = animal.solveTile;
		Tile marked = Empty.First(t => t != tile);
		Run("animal 2", "click " + Name(tile), "rclick " + Name(marked));
		Run("click Undo");
		Assert.Equal(Tile.State.Empty, marked.state);
		Assert.Same(tile, animal.targetTile);
		Run("click Undo");
		Assert.Null(animal.targetTile);
		Assert.Same(animal, game.board.GetSelectedAnimal());
		Run("click Undo");
		Assert.Same(Animals[0], game.board.GetSelectedAnimal());
		Assert.False(UndoSystem.Instance.undoButton.interactable);
		Run("click Redo", "click Redo", "click Redo");
		Assert.Same(tile, animal.targetTile);
		Assert.Equal(Tile.State.Ignore, marked.state);
		// After the redos animal 2 is still selected, so the right-click removes it from its tile
		// and Undo puts it back.
		Run("rclick " + Name(tile), "click Undo");
		Assert.Same(tile, animal.targetTile);
	}

	[Fact]
	public void TheLastPlacementWinsAndIsRecorded() {
		Puzzle("Easy", 1);
		// PlaceAll sends every animal to its solution tile and waits four seconds, enough for the
		// win.
		PlaceAll();
		Assert.Equal("Win", State);
		Assert.Equal("Done", game.stateLabel.text);
		Assert.True(game.winMenu.activeSelf && game.winMenuNextGameButton.activeSelf);
		// After the first win the upsell stays hidden.
		Assert.False(game.upsellMessage.activeSelf);
		// The win marks puzzle 1 in the Easy record and raises both win counters from 0 to 1.
		Assert.Equal(new[] { true, false, false, false }, PlayerPrefsX.GetBoolArray("EasyPuzzles", false, 4));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalNonUniqueWins"));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalNonUniqueEasyWins"));
		// Back in the list, row 1 now offers Replay and row 2 Play.
		Assert.Contains("[Replay #1] [Play #2]", Run("click Main Menu", "click", "click Easy", "show"));
		Puzzle("Easy", 4);
		PlaceAll();
		// Puzzle 4 is the last Easy row, so the win menu offers no next game; the Daily Stumper
		// offers none either and records its win under the day's date.
		Assert.False(game.winMenuNextGameButton.activeSelf);
		Puzzle("Daily Stumper", 1);
		PlaceAll();
		Assert.Equal("Win", State);
		Assert.False(game.winMenuNextGameButton.activeSelf);
		Assert.True(PlayerPrefsX.GetBool("Daily_" + DateTime.Today.ToShortDateString(), false));
	}

	/// <summary>
	/// Reset keeps the same board and sends every placed animal home; Next Game moves from Easy #1
	/// to #2; Solve stays in game while the animals walk, and the win follows within four seconds
	/// with every animal on its solution tile.
	/// </summary>
	[Fact]
	public void PauseMenuButtonsDoWhatGameSays() {
		Puzzle("Easy", 1);
		Run("key Escape");
		Assert.Equal("Pause", State);
		Run("click Resume");
		Assert.Equal("In Game", State);
		string board = Board;
		Run("animal 2", "click " + Name(Animals[1].solveTile), "click Pause Game", "click Reset");
		Assert.Equal("In Game", State);
		Assert.Equal(board, Board);
		Assert.All(Animals, animal => Assert.Null(animal.targetTile));
		Run("click Pause Game");
		Assert.True(game.pauseMenuNextGameButton.activeSelf);
		Run("click Next Game");
		Assert.Equal("Easy #2", game.gameIDLabel.text);
		Run("click Pause Game", "click Solve");
		Assert.Equal("In Game", State);
		Run("wait 4");
		Assert.Equal("Win", State);
		Assert.All(Animals, animal => Assert.Same(animal.solveTile, animal.targetTile));
		// Main Menu from the win screen goes back through the intro.
		Run("click Main Menu");
		Assert.Equal("Intro", State);
		Assert.True(game.introAnimal);
		Puzzle("Easy", 4);
		Run("click Pause Game");
		// On the last Easy puzzle the pause menu hides Next Game.
		Assert.False(game.pauseMenuNextGameButton.activeSelf);
	}

	/// <summary>
	/// Close and Escape each close How To Play back to the main menu and Hints back to the game.
	/// </summary>
	[Fact]
	public void HowToPlayAndHintsOpenAndClose() {
		MainMenu();
		Run("click How To Play");
		Assert.Equal("How To Play", State);
		Assert.True(game.howToPlayMenu.activeSelf);
		Run("click Close");
		Assert.Equal("Main Menu", State);
		Assert.False(game.howToPlayMenu.activeSelf);
		Run("click How To Play", "key Escape");
		Assert.Equal("Main Menu", State);
		Puzzle("Easy", 1);
		Run("click Hints");
		Assert.Equal("Hints", State);
		Assert.True(game.hintsMenu.activeSelf);
		Run("click Close");
		Assert.Equal("In Game", State);
		Run("click Hints", "key Escape");
		Assert.Equal("In Game", State);
		Assert.False(game.hintsMenu.activeSelf);
	}

	/// <summary>
	/// Tracks run Morning Walk, Garden Nap, Supper Time and wrap, so Previous from the first gives
	/// the last.
	/// </summary>
	[Fact]
	public void MusicPlayerWrapsPausesAndMovesOn() {
		MainMenu();
		string title = "Music Menu/Now Playing";
		Assert.StartsWith("Now Playing", Text(title));
		Assert.Contains("Morning Walk", Text(title));
		Run("click Music Menu/Previous");
		Assert.Contains("Supper Time", Text(title));
		Run("click Music Menu/Next");
		Assert.Contains("Morning Walk", Text(title));
		Run("click Music Menu/Pause");
		Assert.StartsWith("Paused", Text(title));
		// Twenty-one seconds paused do not advance the track, while twenty seconds of playing
		// reach the next one.
		Run("wait 21");
		Assert.Contains("Morning Walk", Text(title));
		Run("click Music Menu/Play", "wait 20");
		Assert.StartsWith("Now Playing", Text(title));
		Assert.Contains("Garden Nap", Text(title));
		// Next or Previous while paused starts the new track playing.
		Run("click Music Menu/Pause", "click Music Menu/Next", "wait 1");
		Assert.StartsWith("Now Playing", Text(title));
		Assert.Contains("Supper Time", Text(title));
		Run("click Music Menu/Pause", "click Music Menu/Previous", "wait 1");
		Assert.Contains("Garden Nap", Text(title));
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
		// The slider value is saved as MusicVolume and applied to the Music source; Slider clamps
		// any value to the range 0 to 1.
		Run("slider Music Volume 0.3");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0.3f, GameObject.Find("Music").GetComponent<AudioSource>().volume);
	}

	/// <summary>
	/// Moving the slider plays a Click; after 0.2 seconds only the Menu Change of the next click is
	/// expected in Sounds, and every one-shot audio object plays at the saved 0.25.
	/// </summary>
	[Fact]
	public void SoundEffectsPlayAtTheSliderVolume() {
		MainMenu();
		Run("slider SFX Volume 0.25");
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFXVolume"));
		Assert.Equal(new[] { "Click" }, Sounds);
		Run("wait 0.2", "click Next Board");
		Assert.Equal(new[] { "Menu Change" }, Sounds);
		Assert.All(Player.ActiveObjects().Where(go => go.name == "One shot audio"), sound => Assert.Equal(0.25f, sound.GetComponent<AudioSource>().volume));
	}

	/// <summary>
	/// With the portal enabled by Puzzle's third argument, the first win submits four counters and
	/// a link click a fifth. The expected strings follow Application.ExternalCall: quoted name,
	/// number in invariant culture, closing semicolon. Without the portal none are sent.
	/// </summary>
	[Fact]
	public void ThePortalGetsTheWinStats() {
		Puzzle("Easy", 1, true);
		PlaceAll();
		Assert.Contains("kongregate.stats.submit(\"TotalEasyWins\", 1);", page);
		Assert.Contains("kongregate.stats.submit(\"TotalWins\", 1);", page);
		Assert.Contains("kongregate.stats.submit(\"TotalNonUniqueWins\", 1);", page);
		Assert.Contains("kongregate.stats.submit(\"TotalNonUniqueEasyWins\", 1);", page);
		Run("click Main Menu", "click", "click More Games");
		Assert.Contains("kongregate.stats.submit(\"LinksClicked\", 1);", page);
		page.Clear();
		Puzzle("Easy", 1);
		PlaceAll();
		Run("click Main Menu", "click", "click More Games");
		Assert.DoesNotContain(page, call => call.StartsWith("kongregate"));
	}

	[Fact]
	public void LinksOpenAndHideTheUpsell() {
		MainMenu();
		Run("click More Games");
		// Links go through ExternalEval, so the script has no trailing semicolon.
		Assert.Equal("window.open(\"" + Scene.MoreGamesUrl + "\", \"_blank\")", page.Last());
		Assert.Equal(1, PlayerPrefs.GetInt("LinksClicked"));
		game.GoToURL("a\\b\"c\nd\re");
		// GoToURL is expected to escape the backslash and the quote and to turn the newline and
		// carriage return into \n and \r inside the quoted argument.
		Assert.Equal("window.open(\"a\\\\b\\\"c\\nd\\re\", \"_blank\")", page.Last());
		Run("click Easy", "click Play #1");
		// With a link clicked, the upsell stays hidden even as this win takes the count from 9 to
		// 10.
		PlayerPrefs.SetInt("TotalNonUniqueWins", 9);
		PlaceAll();
		Assert.Equal("Win", State);
		Assert.False(game.upsellMessage.activeSelf);
	}

	/// <summary>
	/// The main camera takes the left 0.495 of the screen, the cute camera the right 0.495 from
	/// 0.505, and the divider the 0.01 strip between them.
	/// </summary>
	[Fact]
	public void SplitViewRoutesPressesByViewport() {
		Puzzle("Easy", 1);
		Assert.Equal(new Rect(0f, 0f, 0.495f, 1f), game.mainCam.rect);
		Assert.Equal(new Rect(0.505f, 0f, 0.495f, 1f), game.cuteCam.rect);
		Assert.Equal(new Rect(0.495f, 0f, 0.01f, 1f), game.dividerCam.rect);
		AutoCam autoCam = game.cuteCam.GetComponent<AutoCam>();
		Assert.True(new Vector3(-4.07f, 1.78f, -5.69f) == autoCam.offset);
		Assert.Same(game.mainCam, game.GetSelectedCamera());
		Tile tile = Animals[0].solveTile;
		// At x 640 on the 1280-pixel screen the pointer sits at 0.5, inside the divider strip, and
		// the click there places nothing.
		Run("mouse 640,360", "click " + Name(tile), "animal 2");
		Assert.Same(game.cuteCam, game.GetSelectedCamera());
		Assert.Null(Animals[0].targetTile);
		Assert.Same(Animals[0], game.board.GetSelectedAnimal());
		// At 900, about 0.70, the pointer is in the cute camera's viewport and the click places
		// Animals[0]; two seconds later the cute camera sits at that animal's position plus its
		// AutoCam offset.
		Run("mouse 900,360", "click " + Name(tile), "wait 2");
		Assert.Same(tile, Animals[0].targetTile);
		Assert.True(Animals[0].transform.position + autoCam.offset == game.cuteCam.transform.position);
	}

	[Fact]
	public void AnimalsEatSleepAndIdleThroughTheirStates() {
		Puzzle("Easy", 1);
		// Only a food cell next to the eater's solution tile counts, as Adjacent means one unit
		// apart.
		Animal eater = Animals.First(animal => Near(animal.solveTile, Cell.Type.Food));
		Cell food = Cells.First(cell => cell.type == Cell.Type.Food && Adjacent(cell, eater.solveTile));
		Animator model = Model(eater);
		Vector3[] bowls = food.GetComponentsInChildren<Renderer>().Select(r => r.transform.localPosition).ToArray();
		Run("animal " + (Array.IndexOf(Animals, eater) + 1), "click " + Name(eater.solveTile));
		// The Eat state is set as soon as the tile is clicked, before any eating sound.
		Assert.True(model.GetCurrentAnimatorStateInfo(0).IsName("Eat"));
		Assert.DoesNotContain("Cat Eat", Sounds);
		Run("wait 2");
		Vector3 toFood = food.transform.position - eater.transform.position;
		// Adjacent cells are one unit apart, so toFood is about a unit vector and can be compared
		// directly with the model's forward direction and its normalised offset.
		Assert.True(Vector3.SqrMagnitude(model.transform.rotation * Vector3.forward - toFood) < 0.01f);
		Vector3 offset = model.transform.localPosition;
		Assert.True(Vector3.SqrMagnitude(offset / offset.magnitude - toFood) < 0.01f);
		Assert.NotEmpty(model.GetComponent<ParticleLocation>().location.Cast<Transform>());
		Run("rclick " + Name(Empty[0]));
		Transform bowl = food.GetComponentsInChildren<Renderer>().Single(r => r.material.name == "Bowl Used").transform;
		// The used bowl sits at -0.3 times toFood.
		Assert.True(toFood * -0.3f == bowl.localPosition);
		Run("rclick " + Name(eater.solveTile), "wait 1");
		// Taking the eater off its tile switches to Cry, recentres the model, clears the particle
		// anchors and restores the bowls' material and positions.
		Assert.True(model.GetCurrentAnimatorStateInfo(0).IsName("Cry"));
		Assert.True(Vector3.zero == model.transform.localPosition);
		Assert.Empty(model.GetComponent<ParticleLocation>().location.Cast<Transform>());
		Assert.Equal("Bowl", bowl.GetComponent<Renderer>().material.name);
		Assert.True(food.GetComponentsInChildren<Renderer>().Select(r => r.transform.localPosition).SequenceEqual(bowls));
		Animal sleeper = Animals.First(animal => !Near(animal.solveTile, Cell.Type.Food));
		Run("animal " + (Array.IndexOf(Animals, sleeper) + 1), "click " + Name(sleeper.solveTile), "wait 1.1");
		Assert.True(Model(sleeper).GetCurrentAnimatorStateInfo(0).IsName("Sleep"));
		Assert.Contains("Cat Sleep", Sounds);
		Run("rclick " + Name(sleeper.solveTile));
		Assert.True(Model(sleeper).GetCurrentAnimatorStateInfo(0).IsName("Whine"));
		// Six hundred frames at a fixed sixtieth of a second give the whining animal ten seconds
		// to play a scratch.
		Assert.Contains(true, Enumerable.Range(0, 600).Select(i => {
			Host.Frames(1);
			return Sounds.Contains("Cat Scratch");
		}));
	}

	/// <summary>
	/// The environment is moved and scaled before the first frame, so its merged mesh of 12
	/// vertices must land on the parts' world vertices within 0.001 while the parts themselves are
	/// hidden.
	/// </summary>
	[Fact]
	public void SceneEffectsRun() {
		Host.Start(false);
		Transform environment = GameObject.Find("Environment").transform;
		environment.position = new Vector3(5f, 0f, 3f);
		environment.localScale = new Vector3(2f, 2f, 2f);
		Host.Frames(1);
		Run("click", "click");
		// Clicking the intro model plays the Play animation on every model and three cat cries.
		Run("click Model", "wait 0.3");
		Assert.All(game.introAnimal.GetComponentsInChildren<Animator>(), model => Assert.True(model.GetCurrentAnimatorStateInfo(0).IsName("Play")));
		Assert.Equal(3, Sounds.Count(sound => sound == "Cat Cry"));
		Light light = GameObject.Find("Directional Light").GetComponent<Light>();
		float intensity = light.intensity;
		Run("wait 1");
		Assert.NotEqual(intensity, light.intensity);
		Vector3[] drawn = environment.GetComponent<MeshFilter>().mesh.vertices.Select(environment.localToWorldMatrix.MultiplyPoint3x4).ToArray();
		Vector3[] parts = environment.Cast<Transform>().SelectMany(part => part.GetComponent<MeshFilter>().mesh.vertices.Select(part.localToWorldMatrix.MultiplyPoint3x4)).ToArray();
		Assert.Equal(12, drawn.Length);
		Assert.All(drawn.Zip(parts, (a, b) => (a - b).magnitude), distance => Assert.True(distance < 0.001f));
		Assert.All(environment.Cast<Transform>(), part => Assert.False(part.gameObject.activeSelf));
		Run("click How To Play", "wait 1.2");
		UnityEngine.UI.Text rule = Host.Find("Rule 1").GetComponent<UnityEngine.UI.Text>();
		Assert.True(rule.enabled);
		// xUnit's StartsWith takes the expected start first, so the shown text must be a beginning
		// of the full rule, as text typed out so far would be.
		Assert.StartsWith(rule.text, "Every animal needs its food");
		Assert.NotEqual(string.Empty, rule.text);
		Assert.Contains("Typing", Sounds);
		Puzzle("Easy", 1);
		Transform bottle = Cells.First(cell => cell.type == Cell.Type.Annoyance).transform.Cast<Transform>().First(t => t.name == "Spray Bottle");
		Run("wait 1");
		Assert.True(bottle.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Spray"));
		Assert.True(bottle.GetComponentInChildren<Renderer>().enabled && bottle.GetComponentInChildren<ParticleSystem>().enableEmission);
		// The spray bottle sprays after a second and faces +x.
		Assert.True(new Vector3(1f, 0f, 0f) == bottle.localRotation * Vector3.forward);
	}

	/// <summary>
	/// A 1.5-second hold marks the tile without placing the selected animal. Empty is read again,
	/// so other is a fresh tile; moving the pointer during that press cancels it, and the tile
	/// stays unmarked.
	/// </summary>
	[Fact]
	public void ALongPressMarksOnceAndLeavingCancels() {
		Puzzle("Easy", 1);
		Tile tile = Empty[0];
		Run("hold " + Name(tile) + " 1.5");
		Assert.Equal(Tile.State.Ignore, tile.state);
		Assert.Null(Animals[0].targetTile);
		Tile other = Empty[0];
		// A press on a scene object reaches it only through an active raycaster; Pointer.Move then
		// sends the exit to the nearest handler above it.
		Player.PointerDown(other.gameObject, PointerEventData.InputButton.Left);
		Run("mouse 300,300", "wait 1.5");
		Player.PointerUp();
		Run("wait 0.1");
		Assert.Equal(Tile.State.Empty, other.state);
		Assert.Null(Animals[0].targetTile);
	}
}
