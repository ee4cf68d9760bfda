// The example that plays the engine's part: it starts the start menu, or the level named as its
// argument, then runs frames from commands read one a line (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Program {

	public static void Main (string[] args) {
		Host.Reset("playerprefs.txt");
		Host.Print = Console.WriteLine;
		Levels.Register();
		Host.Load(args.Length > 0 ? args[0] : Levels.StartMenu);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				Run(words);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("Cannot do: " + line.Trim() + " (" + e.Message + ")");
			}
		}
	}

	static void Run (string[] w) {
		switch (w[0]) {
			case "frames": Host.Frames(int.Parse(w[1])); break;
			case "seconds": Host.Seconds(Number(w[1])); break;
			case "press": Host.Press(w[1]); break;
			case "hold": Host.Hold(w[1]); break;
			case "release": Host.Release(w[1]); break;
			case "axis": Host.Axis(w[1], Number(w[2])); break;
			case "touch": Host.Touch(int.Parse(w[1]), Place(w, 2)); break;
			case "lift": Host.Lift(int.Parse(w[1])); break;
			case "tap": Host.Tap(Place(w, 1)); break;
			case "show":
				Console.WriteLine("Level: " + Application.loadedLevelName);
				foreach (TextMesh t in Host.Texts()) Console.WriteLine(t.name + ": " + t.text.Replace("\n", " | "));
				break;
			default: throw new ArgumentException("unknown command");
		}
	}

	static float Number (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The named object's place, moved by an optional offset in world units.</summary>
	static Vector3 Place (string[] w, int at) {
		GameObject target = GameObject.Find(w[at]);
		if (target == null) throw new ArgumentException("no active object named " + w[at]);
		Vector3 p = target.transform.position;
		return w.Length > at + 2 ? p + new Vector3(Number(w[at + 1]), Number(w[at + 2]), 0) : p;
	}
}
