/*
 * Runs the puzzle scene: it swaps board prefabs, lays out the split-screen cameras, changes menus
 * by firing Animator triggers, and keeps progress and counters in PlayerPrefs. Starting a puzzle
 * takes two steps: PlayGame, NextGame or ResetGame set nextGameID and fire "New Game", then
 * CreateNewGame copies that id into gameID and builds the board. MarkPuzzleAsWon, GetNumUniqueWins
 * and ShowPuzzleSelect share one win array per difficulty, keyed by difficulty name. Stats reach
 * the hosting page only after its API calls OnKongregateAPILoaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {
	public enum Difficulty {
		Easy,
		Normal,
		Hard,
		Insane
	}
	public enum BoardPattern {
		Radial,
		Mirror,
		Mirror2x,
		Random
	}

	/// <summary>
	/// The instance is cached on first use. The scene must contain an object named "Game" that
	/// carries this component.
	/// </summary>
	private static Game _game;
	public static Game Instance {
		get {
			if (_game == null) {
				_game = GameObject.Find("Game").GetComponent<Game>();
			}
			return _game;
		}
	}

	private bool tryKongregate = true;
	private bool isKongregate;

	// CATwistory
	[SerializeField]
	private GameObject[] boardPrefabs;
	/// <summary>
	/// Index into boardPrefabs. Awake restores it from the "BoardIndex" preference, and NextBoard
	/// and PreviousBoard wrap it at both ends.
	/// </summary>
	[SerializeField]
	private int boardIndex;
	public Board board;
	public Camera mainCam;
	public Camera cuteCam;
	public Camera dividerCam;
	public Camera introCam;
	public Camera splashCam;
	public GameObject introContainer;
	public GameObject introAnimalContainer;
	public IntroAnimal introAnimal;
	public Text introAnimalLabel;
	public GameObject introCatTitle;
	private bool isPortrait;

	// Score
	[SerializeField]
	private int startGameID = 1;
	/// <summary>
	/// Puzzle ids start at 1: MarkPuzzleAsWon stores a win for id n in slot n-1.
	/// </summary>
	public int gameID;
	private int nextGameID;
	public Text gameIDLabel;
	public Text[] bonesLabels;
	public Text winMenuBones;
	public int bones;
	public Text stateLabel;

	// Puzzle Counts
	public int easyWinAmount;
	public int normalWinAmount;
	public int hardWinAmount;
	public int insaneWinAmount;

	// Menus
	public Animator animator;
	public GameObject mainMenu;
	public GridLayoutGroup difficultyLayoutGroup;
	public GameObject pauseMenu;
	public GameObject pauseMenuNextGameButton;
	public GameObject howToPlayMenu;
	public GameObject hintsMenu;
	public GameObject inGameHUD;
	public GameObject inGameHelp;
	public GameObject musicMenu;
	public GameObject puzzleSelectMenu;
	public GameObject winMenu;
	public GameObject winMenuNextGameButton;
	public GameObject upsellMessage;
	public GridLayoutGroup winLayoutGroup;

	// Misc
	public GameObject selectedIndicatorPrefab;
	public GameObject selectedIndicator;
	public Music music;
	public Audio menuButtonClickAudio;
	public Audio menuChangeAudio;
	public Audio markOnAudio;
	public Audio markOffAudio;
	public Difficulty difficulty = Difficulty.Normal;
	public BoardPattern boardPattern;
	public int insaneMinRecursionDepth = 5;
	public int hashSalt = 39056;
	public float wallProbability = 0.3f;
	public float foodProbability = 0.5f;
	public int puzzlesPerDifficulty = 4;
	public int maxNumTries = 200;
	public int maxRecursionDepth = 5;
	public int easyMaxAnnoyances = 5;
	public int normalMaxAnnoyances = 10;
	public int hardMaxAnnoyances = 50;
	public bool debugging;

	private Game() {
	}

	void Awake() {
		if (tryKongregate) {
			// If the page's support script exists, this asks it to initialise its API and call
			// OnKongregateAPILoaded on 'Game'. Until that call arrives, isKongregate stays false
			// and no stats are sent.
			Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('Game', 'OnKongregateAPILoaded');};");
		}

		boardIndex = PlayerPrefs.GetInt("BoardIndex", 0);
		Input.multiTouchEnabled = false;
		difficultyLayoutGroup.startAxis = GridLayoutGroup.Axis.Vertical;
		winLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
		CheckOrientation();

		nextGameID = startGameID;
		bones = 0;
		// Only refreshes the bones labels, which then show 0.
		AddBones(0);
	}

	void Start () {
	}

	public void OnKongregateAPILoaded(string userInfoString) {
		isKongregate = true;
	}

	/// <summary>
	/// The board is created first because the intro animal prefab comes from it. The label text and
	/// the cat-title toggle then follow the new animal's fields.
	/// </summary>
	public void CreateBoard() {
		if (board) {
			Destroy(board.gameObject);
		}

		if (introAnimal) {
			Destroy(introAnimal.gameObject);
		}

		GameObject tmpObj = Instantiate(boardPrefabs[boardIndex]);
		tmpObj.transform.SetParent(transform);
		tmpObj.transform.localPosition = new Vector3(0f, 0.01f, 0f);
		board = tmpObj.GetComponent<Board>();

		GameObject tmpIntroObj = Instantiate(board.introAnimalPrefab);
		tmpIntroObj.transform.SetParent(introAnimalContainer.transform);
		tmpIntroObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		tmpIntroObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		introAnimal = tmpIntroObj.GetComponent<IntroAnimal>();
		introAnimalLabel.text = introAnimal.title;
		introCatTitle.SetActive(introAnimal.isCat);
	}

	public void NextBoard() {
		// Wraps forward: with 3 prefabs, index 2 becomes 0.
		boardIndex = (boardIndex + 1) % boardPrefabs.Length;
		CreateBoard();
		// Saved after the new board exists, so Awake later restores the board now on screen.
		PlayerPrefs.SetInt("BoardIndex", boardIndex);
		// Targets the new intro animal, because CreateBoard destroyed the old one.
		introAnimal.SetTrigger("Skip Intro");
		menuChangeAudio.Play();
	}

	public void PreviousBoard() {
		boardIndex -= 1;
		if (boardIndex < 0) {
			boardIndex = boardPrefabs.Length - 1;
		}

		CreateBoard();
		PlayerPrefs.SetInt("BoardIndex", boardIndex);
		introAnimal.SetTrigger("Skip Intro");
		menuChangeAudio.Play();
	}

	void Update() {
		// Called every frame, so the landscape layout is reapplied continuously.
		CheckOrientation();
	}

	void CheckOrientation() {
		// The screen stays landscape-left, and isPortrait is cleared before OnOrientationChange
		// reads it.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		isPortrait = false;
		OnOrientationChange();
	}

	void OnOrientationChange() {
		if (isPortrait) {
			dividerCam.rect = new Rect(0f, 0.8f, 1f, 0.01f);
			mainCam.rect = new Rect(0f, 0f, 1f, 0.8f);
			cuteCam.rect = new Rect(0f, 0.81f, 1f, 0.2f);
			cuteCam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().offset = new Vector3(-1.44f, 1.01f, -2.16f);
			cuteCam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().lookAtOffset = new Vector3(0f, 0.34f, 0f);

			// The overview shot needs to be wider on less wide screens
			float ratio = (float) Screen.width / (float) Screen.height;
			introCam.fieldOfView = (ratio <= 0.625f) ? 110 : 100;
			difficultyLayoutGroup.startAxis = GridLayoutGroup.Axis.Horizontal;
			winLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		} else {
			// Landscape split: the main view takes the left 49.5% of the width, a 1% divider strip
			// sits in the middle, and the close-up camera takes the right 49.5%.
			dividerCam.rect = new Rect(0.495f, 0f, 0.01f, 1f);
			mainCam.rect = new Rect(0f, 0f, 0.495f, 1f);
			cuteCam.rect = new Rect(0.505f, 0f, 0.495f, 1f);
			cuteCam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().offset = new Vector3(-4.07f, 1.78f, -5.69f);
			cuteCam.GetComponent<UnityStandardAssets.Cameras.AutoCam>().lookAtOffset = new Vector3(0f, 0.24f, 0f);

			introCam.fieldOfView = 60f;
			difficultyLayoutGroup.startAxis = GridLayoutGroup.Axis.Vertical;
			winLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		}
	}

	/// <summary>
	/// Mouse position is in screen pixels. Anywhere outside the main camera's rect, including the
	/// divider strip, counts as cuteCam.
	/// </summary>
	public Camera GetSelectedCamera() {
		if (mainCam.pixelRect.Contains(Input.mousePosition)) {
			return mainCam;
		} else {
			return cuteCam;
		}
	}

	public void SetDifficulty(int newDifficulty) {
		difficulty = (Difficulty) newDifficulty;
	}

	public void PlayGame(int id) {
		animator.SetTrigger("New Game");
		nextGameID = id;
		menuButtonClickAudio.Play();
	}

	public void NextGame() {
		animator.SetTrigger("New Game");
		nextGameID = gameID + 1;
		menuButtonClickAudio.Play();
	}

	/// <summary>
	/// Leaves nextGameID unchanged, so CreateNewGame rebuilds the same puzzle id.
	/// </summary>
	public void ResetGame() {
		animator.SetTrigger("New Game");
		menuButtonClickAudio.Play();
	}

	public void CreateNewGame() {
		UndoSystem.Instance.Clear();
		gameID = nextGameID;
		board.NewGame(gameID);
		int totalNonUniqueWins = PlayerPrefs.GetInt("TotalNonUniqueWins", 0);
		// Help stays visible while lifetime wins are at most 3, so it is hidden from the game
		// started after the fourth win.
		inGameHelp.SetActive(totalNonUniqueWins <= 3);
	}

	public void ResumeGame() {
		animator.SetTrigger("Resume Game");
		menuButtonClickAudio.Play();
	}

	public void PauseGame() {
		animator.SetTrigger("Pause Game");
		menuButtonClickAudio.Play();
	}

	public void ShowHowToPlay() {
		animator.SetTrigger("Show How To Play");
		menuButtonClickAudio.Play();
	}

	public void CloseHowToPlay() {
		animator.SetTrigger("Close How To Play");
		menuButtonClickAudio.Play();
	}

	public void ShowHints() {
		animator.SetTrigger("Show Hints");
		menuButtonClickAudio.Play();
	}

	public void CloseHints() {
		animator.SetTrigger("Close Hints");
		menuButtonClickAudio.Play();
	}

	public void SolveGame() {
		UndoSystem.Instance.Clear();
		animator.SetTrigger("Resume Game");
		board.Solve();
		menuButtonClickAudio.Play();
	}

	public void ShowMainMenu() {
		CreateBoard();
		animator.SetTrigger("Show Main Menu");
		menuButtonClickAudio.Play();
	}

	public void ShowPuzzleSelect() {
		PuzzleSelect ps = puzzleSelectMenu.GetComponent<PuzzleSelect>();
		string prefName = string.Empty;
		string difficultyName = difficulty.ToString();

		// Maps the difficulty to a display name and to its win-array key. Any value outside the
		// four enum members falls through to Easy.
		if (difficulty == Difficulty.Insane) {
			difficultyName = "Daily Stumper";
			prefName = "InsanePuzzles";
		} else if (difficulty == Difficulty.Hard) {
			difficultyName = "Hard";
			prefName = "HardPuzzles";
		} else if (difficulty == Difficulty.Normal) {
			difficultyName = "Normal";
			prefName = "NormalPuzzles";
		} else {
			difficultyName = "Easy";
			prefName = "EasyPuzzles";
		}

		bool[] wins = PlayerPrefsX.GetBoolArray(prefName, false, puzzlesPerDifficulty);
		ps.SetInfo(difficultyName, wins);

		animator.SetTrigger("Show Puzzle Select");
		menuButtonClickAudio.Play();
	}

	/// <summary>
	/// Records the win in two ways: as a per-puzzle flag, which counts each puzzle once, and in
	/// running counters, which also count repeats. Stats are sent to the page only when
	/// isKongregate is set.
	/// </summary>
	public void MarkPuzzleAsWon() {
		// API Stuff
		// Perma stuff
		string prefName = string.Empty;
		string nonUniqueKey = string.Empty;
		string kongregateKeyName = string.Empty;
		string kongregateAchievementName = string.Empty;
		bool isInsane = false;

		if (difficulty == Difficulty.Insane) {
			// Insane keeps no per-puzzle array. Instead it sets a flag keyed by today's date in
			// the current culture's short date format.
			PlayerPrefsX.SetBool("Daily_" + System.DateTime.Today.ToShortDateString(), true);
			nonUniqueKey = "TotalNonUniqueDailyStumperWins";
			isInsane = true;
		} else if (difficulty == Difficulty.Hard) {
			prefName = "HardPuzzles";
			nonUniqueKey = "TotalNonUniqueHardWins";
			kongregateKeyName = "TotalHardWins";
			kongregateAchievementName = "GameCompleteHard";
		} else if (difficulty == Difficulty.Normal) {
			prefName = "NormalPuzzles";
			nonUniqueKey = "TotalNonUniqueNormalWins";
			kongregateKeyName = "TotalNormalWins";
			kongregateAchievementName = "GameCompleteNormal";
		} else {
			prefName = "EasyPuzzles";
			nonUniqueKey = "TotalNonUniqueEasyWins";
			kongregateKeyName = "TotalEasyWins";
			kongregateAchievementName = "GameCompleteEasy";
		}

		if (!isInsane) {
			bool[] wins = PlayerPrefsX.GetBoolArray(prefName, false, puzzlesPerDifficulty);
			wins[gameID - 1] = true;
			PlayerPrefsX.SetBoolArray(prefName, wins);

			if (isKongregate) {
				int numUniqueWins = GetNumUniqueWins(difficulty);
				Application.ExternalCall("kongregate.stats.submit", kongregateKeyName, numUniqueWins);
				// Sent once every puzzle of this difficulty is won (4 of 4 by default), and sent
				// again on each later win at that difficulty.
				if (numUniqueWins >= puzzlesPerDifficulty) {
					Application.ExternalCall("kongregate.stats.submit", kongregateAchievementName, 1);
				}

				// Only Easy, Normal and Hard count here. With 4 puzzles each, overall completion
				// needs 12 wins.
				int numTotalWins = GetNumUniqueWins(Difficulty.Easy) + GetNumUniqueWins(Difficulty.Normal) + GetNumUniqueWins(Difficulty.Hard);
				Application.ExternalCall("kongregate.stats.submit", "TotalWins", numTotalWins);
				if (numTotalWins >= puzzlesPerDifficulty * 3) {
					Application.ExternalCall("kongregate.stats.submit", "GameComplete", 1);
				}
			}
		}

		// Counts every win, including repeats and Insane. CreateNewGame reads this count to decide
		// whether to show help.
		int totalWins = PlayerPrefs.GetInt("TotalNonUniqueWins", 0);
		totalWins++;
		PlayerPrefs.SetInt("TotalNonUniqueWins", totalWins);
		if (isKongregate) {
			Application.ExternalCall("kongregate.stats.submit", "TotalNonUniqueWins", totalWins);
		}

		int totalNonUniqueWins = PlayerPrefs.GetInt(nonUniqueKey, 0);
		totalNonUniqueWins++;
		PlayerPrefs.SetInt(nonUniqueKey, totalNonUniqueWins);
		if (isKongregate) {
			Application.ExternalCall("kongregate.stats.submit", nonUniqueKey, totalNonUniqueWins);
		}
	}

	/// <summary>
	/// Counts the true flags for the difficulty passed in; the parameter shadows the field. Insane
	/// has no array and always gives 0.
	/// </summary>
	public int GetNumUniqueWins(Difficulty difficulty) {
		string prefName = string.Empty;

		if (difficulty == Difficulty.Insane) {
			return 0;
		} else if (difficulty == Difficulty.Hard) {
			prefName = "HardPuzzles";
		} else if (difficulty == Difficulty.Normal) {
			prefName = "NormalPuzzles";
		} else {
			prefName = "EasyPuzzles";
		}

		bool[] wins = PlayerPrefsX.GetBoolArray(prefName, false, puzzlesPerDifficulty);
		int count = 0;
		for (int i = 0; i < wins.Length; i++) {
			count += (wins[i]) ? 1 : 0;
		}

		return count;
	}

	public void AddBones(int amount) {
		bones += amount;

		foreach (Text label in bonesLabels) {
			// Zero is handled separately because the all-'#' format prints nothing for 0. For
			// example, 1234567 prints as 1,234,567 with the culture's group separator.
			if (bones == 0) {
				label.text = "0";
			} else {
				label.text = bones.ToString("###,###,###,###,###");
			}
		}
	}

	public void GoToURL(string url) {
		PlayerPrefsX.SetBool("ClickedOnAnyLink", true);

		int linksClicked = PlayerPrefs.GetInt("LinksClicked", 0);
		linksClicked++;
		PlayerPrefs.SetInt("LinksClicked", linksClicked);
		if (isKongregate) {
			Application.ExternalCall("kongregate.stats.submit", "LinksClicked", linksClicked);
		}

		// Escapes the url for a double-quoted JavaScript string. Backslashes go first so the
		// backslashes added next are not doubled, then quotes and line breaks. For example, a"b
		// becomes a\"b, and null becomes an empty string.
		string safeUrl = (url ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
		Application.ExternalEval("window.open(\"" + safeUrl + "\", \"_blank\")");
	}
}
