// The game's start, part two: loads Main, then reads commands from standard input, one a line,
// and runs frames of 1/60 s between them, doing the engine's part (input, contacts, screen).
using System;
using System.Globalization;
using UnityEngine;

public static partial class GameHost {
	static void Main() {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Setup();
		string[] size = (Environment.GetEnvironmentVariable("SCREEN") ?? "800x480").Split('x');
		EngineHost.screenWidth = int.Parse(size[0]);
		EngineHost.screenHeight = int.Parse(size[1]);
		EngineHost.sceneLoaded = name => Console.WriteLine("scene " + name);
		EngineHost.LoadScene("Main");
		EngineHost.Frame();
		string line;
		while (!EngineHost.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
	}

	/// <summary>
	/// Runs one command, then a frame; a mistaken command prints one line saying so.
	/// </summary>
	public static void Command(string line) {
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		try {
			switch (words[0]) {
			case "click":
				GameObject button = Find(words);
				if (button.collider == null || !button.collider.enabled || Flat(button)) {
					Console.WriteLine(button.name + " takes no click");
				} else {
					button.SendMessage("OnClick");
				}
				break;
			case "key":
				EngineHost.Press(Key(words));
				EngineHost.Frame();
				EngineHost.Release(Key(words));
				break;
			case "hold":
				EngineHost.Press(Key(words));
				break;
			case "release":
				EngineHost.Release(Key(words));
				break;
			case "touch":
				EngineHost.Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "untouch":
				EngineHost.Untouch();
				break;
			case "hit":
				Contact(Find(words), "OnCollisionEnter", words[words.Length - 1]);
				break;
			case "enter":
				Contact(Find(words), "OnTriggerEnter", null);
				break;
			case "wait":
				EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				PrintScreen();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine(e.Message);
		}
		// A scene loaded at the end of the frame starts on the next one, before any input.
		string scene = EngineHost.sceneName;
		EngineHost.Frame();
		if (scene != EngineHost.sceneName) {
			EngineHost.Frame();
		}
	}

	/// <summary>
	/// The object named by words[1]; a number after the name picks the n-th in scene order.
	/// </summary>
	private static GameObject Find(string[] words) {
		int n = 1;
		if (words.Length > 2 && !int.TryParse(words[2], out n)) {
			n = 1;
		}
		foreach (GameObject go in EngineHost.objects) {
			if (go.name == words[1] && --n == 0) {
				return go;
			}
		}
		throw new ArgumentException("no object named " + words[1]);
	}

	private static KeyCode Key(string[] words) {
		KeyCode key;
		if (!Enum.TryParse(words[1], out key)) {
			throw new ArgumentException("no key named " + words[1]);
		}
		return key;
	}

	/// <summary>
	/// The physics' part: the player touches the object, on the given side for a collision, while
	/// both colliders are on.
	/// </summary>
	private static void Contact(GameObject target, string message, string side) {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (target.collider == null || !target.collider.enabled || !player.collider.enabled) {
			Console.WriteLine("no contact with " + target.name + ": a collider is off");
			return;
		}
		if (side == null) {
			target.SendMessage(message, player.collider);
			return;
		}
		float g = Physics.gravity.y < 0 ? 1 : -1;
		Vector3 normal;
		switch (side) {
		case "top": normal = new Vector3(0, -g, 0); break;
		case "bottom": normal = new Vector3(0, g, 0); break;
		case "left": normal = new Vector3(g, 0, 0); break;
		case "right": normal = new Vector3(-g, 0, 0); break;
		default: throw new ArgumentException("no side named " + side);
		}
		Collision collision = new Collision();
		collision.collider = player.collider;
		collision.contacts = new[] { new ContactPoint { point = target.transform.position, normal = normal } };
		target.SendMessage(message, collision);
	}

	/// <summary>
	/// Whether the object's world scale is 0, so it has no area to see or click.
	/// </summary>
	private static bool Flat(GameObject go) {
		return (go.transform.TransformPoint(Vector3.one) - go.transform.position).magnitude < 1e-4f;
	}

	/// <summary>
	/// One line per visible object: an enabled renderer, or a UI widget with alpha above 0, and a
	/// scale above 0.
	/// </summary>
	private static void PrintScreen() {
		foreach (GameObject go in EngineHost.objects) {
			UIWidget widget = go.GetComponent<UIWidget>();
			bool shown = (go.renderer != null && go.renderer.enabled) || (widget != null && widget.alpha > 0);
			if (!shown || Flat(go)) {
				continue;
			}
			string line = go.name + " " + go.transform.position;
			if (go.rigidbody != null) {
				line += " velocity " + go.rigidbody.velocity;
			}
			if (go.GetComponent<UILabel>() != null) {
				line += " \"" + go.GetComponent<UILabel>().text + "\"";
			}
			if (widget != null) {
				line += " alpha " + widget.alpha.ToString("0.00", CultureInfo.InvariantCulture);
			}
			Vector3 rotation = go.transform.eulerAngles;
			if (rotation.magnitude > 0.01f) {
				line += " rotation " + rotation;
			}
			if (go.renderer != null) {
				Material material = go.renderer.sharedMaterial;
				Color c = material.color;
				if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1) {
					line += string.Format(CultureInfo.InvariantCulture, " color ({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a);
				}
				if (material.mainTexture != null) {
					line += " texture " + material.mainTexture.name;
				}
			}
			Console.WriteLine(line);
		}
	}
}
