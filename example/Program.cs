// The host that plays the engine's part: it builds the logo and game scenes, runs frames and takes
// typed commands from standard input, one a line (see README). The end of input quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static void Main(string[] args)
	{
		// Both the default for new threads and the current thread use the invariant culture, so
		// numbers joined into output strings print with a dot as decimal separator whatever the
		// machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The first argument is the data folder, "data" under the working directory when absent.
		Application.persistentDataPath = args.Length > 0 ? args[0] : "data";
		// The second argument is the cloud folder; without it the cloud folder sits inside the
		// data folder, e.g. no arguments give data/cloud.
		PlayGamesPlatform.cloudFolder = args.Length > 1 ? args[1] : Path.Combine(Application.persistentDataPath, "cloud");
		Engine.addScene("logo", Scenes.logo);
		Engine.addScene("default", Scenes.game);
		// Both scenes are registered by name before the first load, and the logo scene loads
		// first.
		Engine.loadScene("logo");
		string line;
		// Quitting is checked before reading, so no line is consumed after a quit; a null from
		// ReadLine means end of input.
		while (!Engine.quitting && (line = Console.ReadLine()) != null) {
			// The # test is on the untrimmed line, so an indented # line runs as a command.
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// Only bad numbers, missing words and unknown objects or enum names are reported and
			// skipped; any other exception ends the program.
			try {
				// Empty entries are dropped, so runs of spaces and leading spaces are ignored;
				// tabs are not separators.
				run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("Command not understood: " + e.Message);
			}
		}
		// End of input without a quit command still quits, exactly once.
		if (!Engine.quitting) Engine.quit();
	}

	/// <summary>
	/// The parse is invariant: "0.5" works, while "0,5" raises a FormatException, which Main
	/// reports.
	/// </summary>
	static float number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static void frames(int count)
	{
		// Stops early once Engine.quitting turns true, so "frames 100" may run fewer frames.
		for (int i = 0; i < count && !Engine.quitting; i++) Engine.frame();
	}

	static void run(string[] words)
	{
		// words has at least one entry, since Main skips blank lines.
		switch (words[0]) {
		case "frames": frames(int.Parse(words[1])); break;
		// call OBJECT METHOD [ARG]: a fourth word makes it look for a one-parameter method; words
		// after it are ignored.
		case "call": call(find(words[1]), words[2], words.Length > 3 ? words[3] : null); break;
		case "toggle": find(words[1]).GetComponent<Toggle>().isOn ^= true; break;
		case "touch":
			// A touch frame lasts its real 1/60 s, as the game times a swipe by the clock.
			System.Threading.Thread.Sleep(16);
			// The phase name is matched ignoring case, e.g. "touch moved 100 200"; the coordinates
			// go through number.
			Input.addTouch((TouchPhase)Enum.Parse(typeof(TouchPhase), words[1], true), new Vector2(number(words[2]), number(words[3])));
			frames(1);
			break;
		// Only x is set, y and z become zero, and no frame runs.
		case "tilt": Input.acceleration = new Vector3(number(words[1]), 0, 0); break;
		// Escape is pressed and one frame is run, so key checks made in Update, such as
		// AndroidBackButtonListener's, can see it.
		case "back": Input.pressKey(KeyCode.Escape); frames(1); break;
		case "trigger": contact(words, "OnTriggerEnter"); break;
		case "exit": contact(words, "OnTriggerExit"); break;
		case "collide": contact(words, "OnCollisionEnter"); break;
		case "visible": Engine.send(find(words[1]), "OnBecameVisible"); break;
		case "invisible": Engine.send(find(words[1]), "OnBecameInvisible"); break;
		case "state": state(); break;
		case "show": show(find(words[1])); break;
		case "quit": Engine.quit(); break;
		default: Console.WriteLine("Unknown command: " + words[0]); break;
		}
	}

	// NAME or Parent/Child: the first active match in scene order, else the first match.
	static GameObject find(string path)
	{
		// A path matches by its tail: "Lane1" matches any object of that name, while
		// "LaneAssist/Lane1" also needs a parent named LaneAssist; no match raises
		// ArgumentException.
		string[] names = path.Split('/');
		List<GameObject> matches = Engine.allObjects.Where(gameObject => matchesPath(gameObject, names)).ToList();
		GameObject found = matches.FirstOrDefault(gameObject => gameObject.activeInHierarchy) ?? matches.FirstOrDefault();
		if (found == null) throw new ArgumentException("no object " + path);
		return found;
	}

	static bool matchesPath(GameObject gameObject, string[] names)
	{
		Transform current = gameObject.transform;
		// Walks upward from the object; a path deeper than the object's ancestry fails on a null
		// parent, and the root need not be named.
		for (int i = names.Length - 1; i >= 0; i--, current = current.parent) {
			if (current == null || current.name != names[i]) return false;
		}
		return true;
	}

	static void call(GameObject target, string methodName, string argument)
	{
		foreach (Component component in target.GetComponents<Component>()) {
			MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
			if (method == null) continue;
			object[] parameters = argument == null ? null : new[] { convert(argument, method.GetParameters()[0].ParameterType) };
			try {
				object result = method.Invoke(component, parameters);
				if (method.ReturnType != typeof(void)) Console.WriteLine(methodName + " returned " + result);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			// Returns after the first component with a match even when it threw, so later
			// components are never tried.
			return;
		}
		Console.WriteLine("No method " + methodName + " on " + target.name);
	}

	static object convert(string argument, Type type)
	{
		if (type == typeof(bool)) return bool.Parse(argument);
		if (type.IsPrimitive) return Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
		// Any non-primitive parameter takes the argument as an object path and passes that
		// object's component of the parameter type.
		return find(argument).GetComponent(type);
	}

	// A contact only between active objects whose colliders are enabled.
	static void contact(string[] words, string message)
	{
		GameObject target = find(words[1]), other = find(words[2]);
		Collider targetCollider = target.GetComponent<Collider>(), otherCollider = other.GetComponent<Collider>();
		if (!target.activeInHierarchy || !other.activeInHierarchy || targetCollider == null || otherCollider == null || !targetCollider.enabled || !otherCollider.enabled) {
			Console.WriteLine("No contact between " + words[1] + " and " + words[2]);
			return;
		}
		// Only the target receives the message: a Collision holding the other collider for
		// collisions, and the bare Collider for triggers.
		Engine.send(target, message, message == "OnCollisionEnter" ? (object)new Collision { collider = otherCollider } : otherCollider);
	}

	static void state()
	{
		foreach (PlayerStatKey key in Enum.GetValues(typeof(PlayerStatKey))) {
			if (key != PlayerStatKey.PLAYER_GRAVITY) Console.WriteLine("stat " + key + " = " + PlayerStat.getPlayerStat(key).getValue());
		}
		if (DataStore.instance) Console.WriteLine("high score = " + DataStore.instance.getPlayerHighScore());
		if (GameEndManager.instance) Console.WriteLine("score = " + GameEndManager.instance.getTotalScore());
		foreach (GameObject gameObject in Engine.allObjects) {
			Text text = gameObject.GetComponent<Text>();
			if (text != null && gameObject.activeInHierarchy) Console.WriteLine("text " + gameObject.name + " = " + text.text);
		}
		GameObject world = Engine.allObjects.FirstOrDefault(gameObject => gameObject.name == "World");
		if (world != null) {
			List<string> scenes = new List<string>();
			foreach (Transform scene in world.transform) {
				if (scene.gameObject.activeSelf) scenes.Add(scene.name);
			}
			Console.WriteLine("scenes = " + string.Join(" ", scenes));
		}
		GameObject ship = Engine.allObjects.FirstOrDefault(gameObject => gameObject.name == "Ship");
		if (ship != null) Console.WriteLine("ship position = " + ship.transform.position + " velocity = " + ship.GetComponent<Rigidbody>().velocity);
		Console.WriteLine("timeScale = " + Time.timeScale);
	}

	static void show(GameObject target)
	{
		Console.WriteLine(target.name + ": active " + target.activeSelf + " (in hierarchy " + target.activeInHierarchy + "), position " + target.transform.position + ", local " + target.transform.localPosition + ", scale " + target.transform.localScale + ", rotation " + target.transform.rotation.eulerAngles);
		foreach (Component component in target.GetComponents<Component>()) {
			string value = component is Image ? "color " + ((Image)component).color + ", enabled " + ((Image)component).enabled
				: component is Text ? "text " + ((Text)component).text
				: component is Toggle ? "isOn " + ((Toggle)component).isOn
				: component is Light ? "enabled " + ((Light)component).enabled
				: component is ParticleSystem ? "startSize " + ((ParticleSystem)component).startSize + ", playbackSpeed " + ((ParticleSystem)component).playbackSpeed
				: component is Rigidbody ? "velocity " + ((Rigidbody)component).velocity
				: component is AudioSource ? ((AudioSource)component).clip + " playing " + ((AudioSource)component).isPlaying
				: component is Renderer && ((Renderer)component).material != null ? "material " + ((Renderer)component).material.name
				: null;
			if (value != null) Console.WriteLine("  " + component.GetType().Name + ": " + value);
		}
	}
}
