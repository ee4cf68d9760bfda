using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's levels afresh for a test, drives them and reads what a player would see.
/// </summary>
static class Run {

	/// <summary>The level as the editor plays it: GM keeps its desktop defaults, keyboard and solo.</summary>
	public static void Level (string level) {
		Host.Reset();
		GM.isMobile = false;
		GM.isKeyboardGame = true;
		GM.isSinglePlayer = true;
		GM.gamePaused = false;
		InventoryManager.forceUnlock = false;
		UnityEngine.Random.seed = 7;
		Levels.Register();
		Host.Load(level);
	}

	/// <summary>The arena after its first frame, with the round loop held back unless a test starts it.</summary>
	public static void Arena (bool rounds = false) {
		Level("TestScene");
		Host.Frame();
		if (!rounds) Quiet();
	}

	/// <summary>Holds the round loop back, so that only the test's own enemies come.</summary>
	public static void Quiet () { Find<LevelManager>().gameObject.SetActive(false); }

	/// <summary>The start screen tapped after its splash: the first time, a solo touch game.</summary>
	public static void TapStart () {
		Host.Seconds(3.5f);
		Tap("TapToStart");
		Until(() => Application.loadedLevelName != Levels.StartMenu, 1);
		Host.Frame();
	}

	public static T Find<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static string Text (string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	public static void Tap (string name) { Host.Tap(GameObject.Find(name).transform.position); }

	/// <summary>An enemy of the type brought in as a gate does, already at its entry point.</summary>
	public static Player Enemy (int type, Vector3 at) {
		Player enemy = (Player)UnityEngine.Object.Instantiate(Find<Gate>().playerPrefab, at, Quaternion.identity);
		GM.enemies.AddLast(enemy);
		enemy.SetupAI(type, at);
		Host.Frame();
		return enemy;
	}

	/// <summary>Runs frames until the condition holds, for at most the given game seconds.</summary>
	public static bool Until (Func<bool> condition, float seconds) {
		for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frame();
		return condition();
	}

	public static void NoErrors () { Assert.Empty(Host.Exceptions); }
}
