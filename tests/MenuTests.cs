using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {

	[Fact]
	public void DesktopMenuMovesWithinTheControllerCountAndStartsTheFirstGame () {
		Run.Level(Levels.StartMenu);
		MenuManager menu = Run.Find<MenuManager>();
		Host.Frame();
		GameSetupVars vars = Run.Find<GameSetupVars>();
		vars.isMobile = false;
		GameObject.Find("MobileMenu").SetActive(false);
		menu.gameObject.SetActive(true);
		Host.Joysticks("Pad");
		Host.Press("DownArrow");	// the first key only ends the splash wait
		for (int i = 0; i < 3; i++) Host.Press("DownArrow");
		Assert.Equal(menu.menuItems[2].position, menu.selection.position);
		Assert.Equal(0.5f, menu.menuItems[3].GetComponentInChildren<TextMesh>().color.a);
		// Three pads allow every entry, and the cursor stops at the last.
		Host.Joysticks("Pad", "Pad", "Pad");
		for (int i = 0; i < 3; i++) Host.Press("DownArrow");
		Assert.Equal(menu.menuItems[3].position, menu.selection.position);
		for (int i = 0; i < 3; i++) Host.Press("UpArrow");
		Host.Press("Return");
		Assert.True(GameObject.Find("Loading").activeSelf);
		Run.Until(() => Application.loadedLevelName == "TestScene", 1);
		Assert.Equal("TestScene", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayedGame"));
		Assert.True(vars.isKeyboard && vars.isSinglePlayer);
		Run.NoErrors();
	}

	[Fact]
	public void MobileStartScreenStartsASoloTouchGameOrTheGearScreenAndQuitsOnEscape () {
		Run.Level(Levels.StartMenu);
		Host.Seconds(3.5f);
		Run.Tap("TapToStart");
		Assert.True(GameObject.Find("Loading").activeSelf);
		Run.Until(() => Application.loadedLevelName == "TestScene", 1);
		Host.Frame();
		Assert.True(GM.isMobile && GM.isSinglePlayer && !GM.isKeyboardGame);

		Run.Level(Levels.StartMenu);
		PlayerPrefs.SetInt("PlayedGame", 1);
		Host.Seconds(3.5f);
		Run.Tap("TapToStart");
		Assert.Equal("GearScene", Application.loadedLevelName);

		Run.Level(Levels.StartMenu);
		Host.Press("Escape");
		Assert.True(Host.QuitRequested);
		Run.NoErrors();
	}

	[Fact]
	public void OneSetupSurvivesLoadsWithOneSplashAndItsDrumsPauseInTheArena () {
		Run.Level(Levels.StartMenu);
		Host.Frame();
		GameSetupVars vars = Run.Find<GameSetupVars>();
		AudioSource drums = vars.GetComponent<AudioSource>();
		Assert.True(drums.isPlaying);
		Host.Seconds(2.5f);
		Assert.Single(Object.FindObjectsOfType<FadeAfter>());	// shown for 3 s, then it fades
		Host.Seconds(1);
		Run.Tap("TapToStart");
		Run.Until(() => Application.loadedLevelName == "TestScene", 1);
		Assert.False(drums.isPlaying);
		Load("GearScene");
		Assert.True(drums.isPlaying);
		Load(Levels.StartMenu);
		Assert.Same(vars, Assert.Single(Object.FindObjectsOfType<GameSetupVars>()));
		Assert.Empty(Object.FindObjectsOfType<FadeAfter>());
		Run.NoErrors();
	}

	[Fact]
	public void GearScreenEquipsUnlockedGearPicksHardModeAndStartsWithThatGear () {
		Run.Level(Levels.StartMenu);
		PlayerPrefs.SetInt("PlayedGame", 1);
		PlayerPrefsX.SetIntArray("UnlockedSwords", Unlocked(1));
		PlayerPrefsX.SetIntArray("UnlockedShields", Unlocked(2));
		PlayerPrefsX.SetBool("HardmodeUnlocked", true);
		Host.Seconds(3.5f);
		Run.Tap("TapToStart");
		Assert.Equal("Rookie's Sword", Run.Text("DetailName"));
		Assert.False(GameObject.Find("DetailEquipped").GetComponent<Renderer>().enabled);	// the starter is shared

		Host.Press("RightArrow");
		Assert.Equal("+25% Attack Size", Run.Text("DetailDescription"));
		Host.Press("Return");
		Assert.Equal(1, PlayerPrefs.GetInt("P1Sword"));
		Assert.Same(StatManager.swords[1].spriteB, GameObject.Find("Player1Model").GetComponent<ItemModelView>().sword.sprite);
		Host.Press("DownArrow");
		Run.Tap("P1ShieldRight");
		Run.Tap("P1Shield");
		Assert.Equal(2, PlayerPrefs.GetInt("P1Shield"));

		Host.Press("DownArrow");
		Host.Press("DownArrow");
		Host.Press("RightArrow");
		Assert.Equal("Currently Equipped by Player", Run.Text("DetailEquipped"));
		Assert.True(GameObject.Find("DetailEquipped").GetComponent<Renderer>().enabled);

		Run.Tap("PlayRight");
		Assert.Equal("Hard Mode", Run.Text("DetailName"));
		Assert.False(GameObject.Find("DetailEquipped").GetComponent<Renderer>().enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentModeIndex"));
		Host.Press("Return");
		Host.Frame();
		Assert.Equal("TestScene", Application.loadedLevelName);
		Assert.True(GM.hardMode);
		Assert.Equal(1.05f, GM.player1.weapon.transform.localScale.y, 3);
		Assert.Equal(0.2f, GM.player1.dodgeChance, 3);
		Run.NoErrors();
	}

	/// <summary>The ally's item is refused, except the starter; a saved id that is locked falls back to the starter.</summary>
	[Fact]
	public void ItemSelectionRefusesTheAllysItemButSharesTheStarter () {
		Run.Level(Levels.StartMenu);
		PlayerPrefsX.SetIntArray("UnlockedHelms", Unlocked(3));
		PlayerPrefs.SetInt("P1Helm", 3);
		PlayerPrefs.SetInt("P2Helm", 7);
		Host.Frame();
		Load("GearScene");
		ItemSelection p1 = GameObject.Find("P1Helm").GetComponent<ItemSelection>();
		ItemSelection p2 = GameObject.Find("P2Helm").GetComponent<ItemSelection>();
		Assert.Equal(3, p1.GetTargetItem().id);
		Assert.Equal(0, p2.GetTargetItem().id);
		Assert.True(p2.SelectCurrentItem());
		p2.MoveRight();
		Assert.False(p2.SelectCurrentItem());
		Assert.Equal(0, PlayerPrefs.GetInt("P2Helm"));
		p1.MoveLeft();
		Assert.True(p1.SelectCurrentItem());
		Assert.Same(p1.GetTargetItem(), p2.CurrentAllyItem());
		Run.NoErrors();
	}

	static void Load (string level) {
		Application.LoadLevel(level);
		Host.Frames(2);
	}

	/// <summary>An unlock array with the starter and the given id.</summary>
	static int[] Unlocked (int id) {
		int[] unlocked = new int[16];
		unlocked[0] = unlocked[id] = 1;
		return unlocked;
	}
}
