// The start's engine part: starts the scene, runs frames and passes typed commands to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using TMPro;

public class Runner {
	public Scene scene;
	public bool ended;

	/// <summary>
	/// Engine.Reset runs before anything is built. PlayerPrefs and the cloud folder point at
	/// dataDir before Scene.Build, and without --cloud the cloud folder is dataDir/cloud. A seed
	/// makes UnityEngine.Random repeat from run to run. The closing Step runs one frame before the
	/// first command arrives.
	/// </summary>
	public Runner(string dataDir, string cloudDir = null, int? seed = null) {
		Engine.Reset();
		Directory.CreateDirectory(dataDir);
		PlayerPrefs.Open(dataDir);
		iCloudManager.folder = cloudDir ?? Path.Combine(dataDir, "cloud");
		Directory.CreateDirectory(iCloudManager.folder);
		if (seed.HasValue) {
			UnityEngine.Random.InitState(seed.Value);
		}
		scene = Scene.Build();
		Engine.Step();
	}

	// Runs one command line and returns what it prints.
	public string Do(string line) {
		// Only the first space splits, so the command is the first word and rest keeps its inner
		// spaces, as in object names like Pile 3.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		string output = "";
		switch (words[0]) {
			case "": return "";
			case "tap":
				Engine.Tap(Find(rest));
				break;
			case "drag":
				// The last two words are the numbers and everything before them is the name: "drag
				// Pile 3 1.5 -2" gives the name Pile 3, 1.5 and -2.
				string[] parts = rest.Split(' ');
				string name = string.Join(" ", parts.Take(parts.Length - 2));
				Engine.Drag(Find(name), Number(parts[parts.Length - 2]), Number(parts[parts.Length - 1]));
				break;
			case "wait":
				Engine.Run(Number(rest));
				break;
			case "key":
				if (rest != "escape") {
					throw new ArgumentException("unknown key: " + rest);
				}
				Engine.PressKey(KeyCode.Escape);
				break;
			case "pause":
				Engine.ApplicationPause(true);
				break;
			case "resume":
				Engine.ApplicationPause(false);
				break;
			case "alert":
				if (!Prime31.EtceteraAndroid.pressAlertButton(rest)) {
					output = "no alert is open\n";
				}
				break;
			case "show":
				return Show();
			case "quit":
				Quit();
				return "";
			default:
				throw new ArgumentException("unknown command: " + words[0]);
		}
		// Each command that reaches here runs one frame after it. Empty lines, show and quit
		// return earlier and run none. A quit the scripts asked for during that frame ends the
		// runner.
		Engine.Step();
		if (Engine.quitRequested) {
			Quit();
		}
		return output;
	}

	public void Quit() {
		if (!ended) {
			ended = true;
			Engine.ApplicationQuit();
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static GameObject Find(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			throw new ArgumentException("no active object named " + name);
		}
		// A finger taps what lies on top: of the active siblings of that name, the last made
		// (Double Deck's twin cards in one pile).
		return Engine.objects.Last(g => g.name == go.name && g.transform.parent == go.transform.parent && g.activeInHierarchy);
	}

	// The screen as text: what the camera sees of the texts, the piles and the buttons.
	public string Show() {
		StringBuilder sb = new StringBuilder();
		foreach (TextMeshPro t in Visible<TextMeshPro>()) {
			if (!string.IsNullOrEmpty(t.text)) {
				sb.Append(t.name).Append(": ").Append(t.text.Replace("\n", " | ")).Append('\n');
			}
		}
		SiegeManager m = scene.manager;
		// The piles are printed only while pile 4's position is on screen, which leaves them out
		// while the camera shows the menus.
		if (OnScreen(m.piles[4].transform.position)) {
			foreach (HandManager pile in m.piles.Concat(new[] { m.bonusCard, m.trashPile })) {
				sb.Append(pile.name).Append(':');
				foreach (CardInfo card in pile.cards) {
					sb.Append(' ').Append(FaceDown(card) ? "[##]" : card.name);
				}
				sb.Append('\n');
			}
			sb.Append("Selected:").Append(string.Concat(m.scoringHand.cards.Select(c => " " + c.name))).Append('\n');
		}
		sb.Append("Buttons: ").Append(string.Join(", ", Visible<MonoBehaviour>().Where(b => b is Button button ? button.enabled : b is MovableButton && b.enabled).Select(b => b.name).Distinct())).Append('\n');
		return sb.ToString();
	}

	static bool FaceDown(CardInfo card) {
		// Folds the angle into 0 to 360 even when it is negative: -180 gives 180 and counts as
		// face down, while 450 gives 90 and counts as face up.
		float y = (card.transform.eulerAngles.y % 360 + 360) % 360;
		return y > 90 && y < 270;
	}

	static IEnumerable<T> Visible<T>() where T : Component {
		return Engine.objects.Where(g => g.activeInHierarchy && OnScreen(g.transform.position))
			.SelectMany(g => g.GetComponents<T>());
	}

	static bool OnScreen(Vector3 p) {
		Camera cam = Camera.main;
		Vector3 c = cam.transform.position;
		// Half-height is the orthographic size and half-width follows the screen's aspect, each
		// with half a unit of margin: size 9 on a 1920×1080 screen allows 16.5 units either side
		// in x and 9.5 in y.
		float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
		return Mathf.Abs(p.x - c.x) <= w + 0.5f && Mathf.Abs(p.y - c.y) <= h + 0.5f;
	}
}
