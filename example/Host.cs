// The host's part: loads the scene, runs frames, turns typed commands into presses and keys, and
// prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host {
	// Frames each command runs after its input, so the menus' state machine settles.
	private const int SettleFrames = 5;
	private static bool portal;
	private static Action pageAnswer;
	private static StringBuilder output;

	public static bool Quit { get; private set; }

	static Host() {
		Application.quitting += () => Quit = true;
		Application.pageCalled += AnswerPage;
	}

	/// <summary>
	/// Loads the scene; with kongregate the portal's page answers the game's calls.
	/// </summary>
	public static void Start(bool kongregate) {
		portal = kongregate;
		Quit = false;
		pageAnswer = null;
		Player.LoadScene(Scene.Build);
		Rect view = Game.Instance.mainCam.pixelRect;
		Player.MovePointer(new Vector2(view.x + view.width / 2f, view.y + view.height / 2f));
	}

	/// <summary>
	/// Runs one command line and returns what it printed.
	/// </summary>
	public static string Run(string line) {
		output = new StringBuilder();
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		int cut = argument.LastIndexOf(' ');
		string name = cut < 0 ? argument : argument.Substring(0, cut);
		string last = argument.Substring(cut + 1);
		switch (words[0]) {
			case "click":
				Press(argument, PointerEventData.InputButton.Left, 0f);
				break;
			case "rclick":
				Press(argument, PointerEventData.InputButton.Right, 0f);
				break;
			case "hold":
				Press(name, PointerEventData.InputButton.Left, Number(last));
				break;
			case "animal":
				Animal[] animals = Animals();
				int number = (int) Number(argument);
				if (number >= 1 && number <= animals.Length) {
					Press(animals[number - 1].GetComponentInChildren<ColliderReceiver>().gameObject, PointerEventData.InputButton.Left, 0f);
				} else {
					Fail("no animal " + argument);
				}
				break;
			case "key":
				if (Enum.TryParse(argument, out KeyCode key)) {
					Player.PressKey(key);
					Frames(SettleFrames);
				} else {
					Fail("no key " + argument);
				}
				break;
			case "slider":
				GameObject target = Find(name);
				if (target && target.GetComponent<Slider>()) {
					target.GetComponent<Slider>().value = Number(last);
					Press(target, PointerEventData.InputButton.Left, 0f);
				} else {
					Fail("no slider " + name);
				}
				break;
			case "mouse":
				string[] xy = argument.Split(',');
				Player.MovePointer(new Vector2(Number(xy[0]), Number(xy[xy.Length - 1])));
				Frames(SettleFrames);
				break;
			case "wait":
				Frames(FramesIn(Number(argument)));
				break;
			case "show":
				Frames(1);
				Show();
				break;
			case "quit":
				Quit = true;
				break;
			default:
				Fail("unknown command " + words[0]);
				break;
		}

		return output.ToString();
	}

	/// <summary>
	/// The clips of the one-shot sounds still playing.
	/// </summary>
	public static string[] Sounds() {
		return Player.ActiveObjects().Where(go => go.name == "One shot audio" && go.GetComponent<AudioSource>().isPlaying).Select(go => go.GetComponent<AudioSource>().clip.name).ToArray();
	}

	public static Animal[] Animals() {
		Board board = Game.Instance.board;
		return board ? board.GetComponentsInChildren<Animal>() : new Animal[0];
	}

	/// <summary>
	/// The active object with this name, button caption, or name start up to " - ";
	/// "Parent/Child" picks the one under that parent.
	/// </summary>
	public static GameObject Find(string name) {
		string[] path = name.Split('/');
		return Player.ActiveObjects().FirstOrDefault(go => Matches(go, path[path.Length - 1]) && (path.Length == 1 || (go.transform.parent && Matches(go.transform.parent.gameObject, path[path.Length - 2]))));
	}

	private static bool Matches(GameObject go, string name) {
		return go.name == name || go.name.StartsWith(name + " - ") || (go.GetComponent<Button>() && Caption(go) == name);
	}

	private static string Caption(GameObject button) {
		Text caption = button.GetComponentInChildren<Text>();
		return caption ? caption.text : string.Empty;
	}

	private static void Press(string name, PointerEventData.InputButton button, float seconds) {
		GameObject target = name.Length == 0 ? null : Find(name);
		if (name.Length > 0 && !target) {
			Fail("no active object " + name);
		} else {
			Press(target, button, seconds);
		}
	}

	private static void Press(GameObject target, PointerEventData.InputButton button, float seconds) {
		// Released a frame or more later, as a hand would: a button clicks on release.
		Player.PointerDown(target, button);
		Frames(FramesIn(seconds));

		Player.PointerUp();
		Frames(SettleFrames);
	}

	private static void Fail(string message) {
		output.AppendLine(message);
		Frames(1);
	}

	private static float Number(string text) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : float.NaN;
	}

	/// <summary>
	/// Frames in that many seconds, at least one.
	/// </summary>
	private static int FramesIn(float seconds) {
		return Math.Max(1, (int) Math.Round(seconds * 60f));
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			pageAnswer?.Invoke();
			pageAnswer = null;
			Player.Frame();
		}
	}

	/// <summary>
	/// The portal's page answers initAPI by calling back the named method on the named object.
	/// </summary>
	private static void AnswerPage(string script) {
		Match init = Regex.Match(script, @"initAPI\('([^']*)', '([^']*)'\)");
		if (portal && init.Success) {
			pageAnswer = () => GameObject.Find(init.Groups[1].Value).SendMessage(init.Groups[2].Value, "{}", SendMessageOptions.DontRequireReceiver);
		}
	}

	private static void Show() {
		Game game = Game.Instance;
		Print("state: " + StateName(game.animator, Scene.GameStates));
		if (game.introCam.isActiveAndEnabled) {
			Print("intro: " + string.Join(" ", Describe(game.introContainer.transform)) + "; animals " + (game.introAnimal ? string.Join(", ", game.introAnimal.GetComponentsInChildren<Animator>().Select(a => StateName(a, Scene.AnimalStates))) : "none"));
		}

		foreach (Transform menu in GameObject.Find("Canvas").transform) {
			if (menu.gameObject.activeInHierarchy) {
				Print(menu.name + ": " + string.Join(" ", Describe(menu)));
			}
		}

		Print("sounds: " + string.Join(", ", Sounds()));
		Light light = GameObject.Find("Directional Light").GetComponent<Light>();
		Print(string.Format("light: intensity {0:0.000}, shadows {1:0.000}; environment: {2} vertices combined", light.intensity, light.shadowStrength, GameObject.Find("Environment").GetComponent<MeshFilter>().mesh.vertexCount));
		Cell[] cells = game.board ? game.board.GetComponentsInChildren<Cell>() : new Cell[0];
		if (cells.Length > 0) {
			ShowBoard(cells);
		}
	}

	private static IEnumerable<string> Describe(Transform parent) {
		foreach (Transform child in parent) {
			GameObject go = child.gameObject;
			if (!go.activeSelf) {
				continue;
			}

			Text text = go.GetComponent<Text>();
			if (go.GetComponent<Button>()) {
				yield return "[" + Caption(go) + "]" + (go.GetComponent<Button>().interactable ? string.Empty : "(greyed)");
			} else if (go.GetComponent<Slider>()) {
				yield return go.name + "=" + go.GetComponent<Slider>().value.ToString("0.00", CultureInfo.InvariantCulture);
			} else {
				if (text && text.enabled && text.text.Length > 0) {
					yield return "\"" + text.text + "\"";
				}

				foreach (string item in Describe(child)) {
					yield return item;
				}
			}
		}
	}

	/// <summary>
	/// Rows from the top: # wall, A annoyance, Fn food for n, . unseen tile, o seen tile, x mark,
	/// a number an animal, ! warned.
	/// </summary>
	private static void ShowBoard(Cell[] cells) {
		Animal[] animals = Animals();
		int width = cells.Max(cell => X(cell)) + 1;
		int height = cells.Max(cell => Y(cell)) + 1;
		Print("board " + width + "x" + height + ", rows from the top:");
		Print("      " + string.Concat(Enumerable.Range(0, width).Select(x => x.ToString().PadRight(4))));
		for (int y = height - 1; y >= 0; y--) {
			StringBuilder row = new StringBuilder("  " + y.ToString().PadLeft(2) + "  ");
			for (int x = 0; x < width; x++) {
				Cell cell = cells.First(c => X(c) == x && Y(c) == y);
				Tile tile = cell as Tile;
				string code = cell.type == Cell.Type.Wall ? "#" : cell.type == Cell.Type.Annoyance ? "A" : cell.type == Cell.Type.Food ? "F" + cell.maxAnimalsAllowed : tile.animal ? (Array.IndexOf(animals, tile.animal) + 1).ToString() : tile.state == Tile.State.Ignore ? "x" : tile.IsCovered() ? "o" : ".";
				row.Append((code + (cell.IsWarned() ? "!" : string.Empty)).PadRight(4));
			}

			Print(row.ToString());
		}

		Print("status: " + Game.Instance.stateLabel.text);
		for (int i = 0; i < animals.Length; i++) {
			Animal animal = animals[i];
			Animator model = animal.GetComponentInChildren<Animator>();
			Print(string.Format("  {0} {1} {2} {3}{4}{5}{6}{7}; {8}, facing {9:0}, offset {10}", i + 1, animal.type, animal.count, animal.targetTile ? "on " + X(animal.targetTile) + "," + Y(animal.targetTile) : "at home", animal.IsMoving() ? ", walking" : string.Empty, Game.Instance.board.GetSelectedAnimal() == animal ? ", selected" : string.Empty, model.GetBool("Eating") ? ", eating" : string.Empty, model.GetBool("Sleeping") ? ", sleeping" : string.Empty, StateName(model, Scene.AnimalStates), Facing(model.transform.rotation), model.transform.localPosition));
		}

		foreach (Cell cell in cells.Where(c => c.type == Cell.Type.Food)) {
			foreach (Renderer bowl in cell.GetComponentsInChildren<Renderer>().Where(r => r.material.name == "Bowl Used")) {
				Print("  bowl at " + X(cell) + "," + Y(cell) + " moved to " + bowl.transform.localPosition);
			}
		}

		IEnumerable<string> bottles = cells.Where(c => c.type == Cell.Type.Annoyance).Select(c => {
			Transform bottle = c.transform.Cast<Transform>().First(t => t.name == "Spray Bottle");
			return string.Format("{0},{1} facing {2:0}{3}", X(c), Y(c), Facing(bottle.rotation), bottle.GetComponentInChildren<ParticleSystem>().enableEmission ? " spraying" : string.Empty);
		});
		Print("  bottles: " + string.Join("; ", bottles));
	}

	/// <summary>
	/// Degrees about the vertical from the z axis, as the engine's yaw reads.
	/// </summary>
	private static double Facing(Quaternion rotation) {
		Vector3 forward = rotation * Vector3.forward;
		return Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
	}

	private static int X(Component cell) {
		return (int) Math.Round(cell.transform.localPosition.x);
	}

	private static int Y(Component cell) {
		return (int) Math.Round(cell.transform.localPosition.z);
	}

	public static string StateName(Animator animator, string[] names) {
		return names.FirstOrDefault(name => animator.GetCurrentAnimatorStateInfo(0).IsName(name));
	}

	private static void Print(string line) {
		output.AppendLine(line);
	}
}
