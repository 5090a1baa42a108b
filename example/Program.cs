// The host's part: starts in scene 0, runs the frame loop at 60 frames a second and passes typed
// commands on as a player's input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	const float FrameTime = 1f / 60;

	public static int Main(string[] args) {
		if (args.Length != 1 || !Scenes.Modes.Contains(args[0])) {
			Console.WriteLine("usage: dotnet run --project example -- " + string.Join("|", Scenes.Modes));
			return 1;
		}
		Scenes.Register(args[0]);
		SceneManager.LoadScene(0);
		Engine.Frame(FrameTime);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				Run(words);
			} catch (Exception e) {
				Console.WriteLine("cannot do '" + line + "': " + (e.InnerException ?? e).Message);
			}
		}
		return 0;
	}

	static void Run(string[] words) {
		switch (words.FirstOrDefault()) {
			case null:
				return;
			case "load":
				// One frame loads the scene, the next starts it.
				SceneManager.LoadScene(int.Parse(words[1]));
				Engine.Frame(FrameTime);
				Engine.Frame(FrameTime);
				return;
			case "click":
				Click(words[1], words.ElementAtOrDefault(2));
				return;
			case "key":
				Input.SetKey(Key(words[1]), true);
				Engine.Frame(FrameTime);
				Input.SetKey(Key(words[1]), false);
				return;
			case "hold":
			case "release":
				Input.SetKey(Key(words[1]), words[0] == "hold");
				return;
			case "tilt":
				Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
				return;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) {
					Engine.Frame(FrameTime);
				}
				return;
			case "show":
				Show();
				return;
			default:
				throw new ArgumentException("unknown command; one of load, click, key, hold, release, tilt, wait, show");
		}
	}

	static KeyCode Key(string name) {
		return Enum.Parse<KeyCode>(name, true);
	}

	/// <summary>What a button does: the public method on the first active component of that type.</summary>
	static void Click(string target, string arg) {
		string[] parts = target.Split('.');
		Type type = typeof(GameController).Assembly.GetType(parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
		object component = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new ArgumentException("no active " + parts[0]);
		MethodInfo method = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance) ?? throw new ArgumentException("no public method " + target);
		object[] values = method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		method.Invoke(component, values);
	}

	static void Show() {
		Console.WriteLine("scene " + Application.loadedLevel);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text))) {
			Console.WriteLine("  text " + text.gameObject.name + ": " + text.text);
		}
		foreach (Slider slider in UnityEngine.Object.FindObjectsOfType(typeof(Slider))) {
			Console.WriteLine("  slider " + slider.gameObject.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		Console.WriteLine("  buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType(typeof(Button)).Select(b => ((Button)b).gameObject.name)));
		foreach (VehicleController vehicle in UnityEngine.Object.FindObjectsOfType(typeof(VehicleController))) {
			Vector3 position = vehicle.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  vehicle {0} [{1}] x={2:0.0} z={3:0.0} speed={4:0.0}",
				vehicle.gameObject.name, vehicle.tag, position.x, position.z, vehicle.GetCurrentSpeed()));
		}
		foreach (AudioSource audio in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))) {
			if (audio.isPlaying) {
				Console.WriteLine("  playing " + audio.gameObject.name + ": " + audio.clip?.name);
			}
		}
	}
}
