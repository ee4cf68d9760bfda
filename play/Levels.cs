// The example's levels, built in code as the editor would save them: only the objects and fields
// that the scripts look up, with blank placeholders for art and sound. Objects are created in the
// order their Start methods need (see DESIGN of the project in README.md).
using System.Reflection;
using UnityEngine;

public static class Levels {

	/// <summary>
	/// Program loads this level when it is started with no argument.
	/// </summary>
	public const string StartMenu = "MainMenu";

	/// <summary>
	/// Pairs each level name with its builder. GearMenuManager's play row loads "TestScene", so
	/// that string must stay the name given to Arena here.
	/// </summary>
	public static void Register () {
		Host.Level(StartMenu, Menu);
		Host.Level("GearScene", Gear);
		Host.Level("TestScene", Arena);
	}

	static void Menu () {
		MainCamera(null);
		// The splashes are created under this inactive holder, so they stay inactive in the
		// hierarchy while their fields are read.
		GameObject prefabs = Prefabs();
		GameSetupVars vars = Add<GameSetupVars>("GameSetupVars");
		vars.gameObject.AddComponent<AudioSource>();
		vars.companySplash = Add<FadeAfter>("CompanySplash", prefabs).transform;
		vars.controllerSplash = Add<FadeAfter>("ControllerSplash", prefabs).transform;
		// Each splash fades after 3 and gets a SpriteRenderer and a text child named after it,
		// e.g. CompanySplashText reading "CompanySplash".
		foreach (Transform splash in new[] { vars.companySplash, vars.controllerSplash }) {
			splash.GetComponent<FadeAfter>().fadeAfter = 3;
			splash.gameObject.AddComponent<SpriteRenderer>();
			Text(splash.name + "Text", splash.gameObject, 0, 0, splash.name);
		}
		// The loading text starts hidden; MenuManager and MobileMenuSetup both hold this same
		// object.
		GameObject loading = Text("Loading", null, 0, -4, "Loading...").gameObject;
		loading.SetActive(false);

		MenuManager menu = Add<MenuManager>("MenuManager");
		menu.loadingOverlay = loading;
		menu.selection = Sprite("Selection", menu.gameObject).transform;
		// The menuItems array is sized from this list, so adding an entry adds a row, a text and
		// an index.
		string[] entries = { "Keyboard solo", "Controller solo", "Keyboard co-op", "Controller co-op" };
		menu.menuItems = new Transform[entries.Length];
		for (int i = 0; i < entries.Length; i++) {
			// Rows sit at y 1.5, 0.5, -0.5 and -1.5, one unit apart; the size argument 4 becomes
			// the width, and the next line shrinks the height.
			TouchButton item = Button("MenuItem" + (i + 1), menu.gameObject, 0, 1.5f - i, 4);
			item.height = 1;	// one row, so the entries' areas do not overlap
			menu.menuItems[i] = item.transform;
			// Each label is a child of its row, named MenuText1 to MenuText4, so it moves with the
			// row's transform.
			Text("MenuText" + (i + 1), menu.menuItems[i].gameObject, 0, 0, entries[i]);
		}

		Add<MobileMenuSetup>("MobileMenu").loadingOverlay = loading;
		// TapToStart gets killNormal true and MenuHelp false, so the two texts sit on opposite
		// sides of that flag; both are handed the same GameSetupVars.
		MenuMobileOnly(Text("TapToStart", null, 0, -2, "Tap to start"), true).vars = vars;
		MenuMobileOnly(Text("MenuHelp", null, 0, -3, "Arrows choose, Return plays, Escape quits"), false).vars = vars;
	}

	static void Gear () {
		MainCamera(null);
		Stores();
		// Seven rows top to bottom; index 6 is the play row, the only one marked playButton below.
		string[] names = { "P1Sword", "P1Shield", "P1Helm", "P2Sword", "P2Shield", "P2Helm", "Play" };
		ItemType[] types = { ItemType.sword, ItemType.shield, ItemType.helm };
		MenuOption previous = null;
		MenuOption first = null;
		for (int i = 0; i < names.Length; i++) {
			// Rows stack at x -4 with y = 3 - i, from 3 for P1Sword down to -3 for Play.
			ItemSelection row = Button(names[i], null, -4, 3 - i, 1).gameObject.AddComponent<ItemSelection>();
			row.playButton = i == 6;
			// Worked case: i = 4 gives types[4 % 3] = shield and player 1 + 4 / 3 = 2; i = 6 gives
			// mode and player 0.
			row.itemType = row.playButton ? ItemType.mode : types[i % 3];
			row.playerNumber = row.playButton ? 0 : 1 + i / 3;
			row.player1Colour = new Color(0.6f, 0.2f, 1);
			row.player2Colour = new Color(0.2f, 1, 0.2f);
			// The row object itself has no SpriteRenderer, so this finds the icon child that
			// Button created.
			row.icon = row.GetComponentInChildren<SpriteRenderer>();
			row.equippedGlow = Sprite("Glow", row.gameObject);
			row.leftArrow = Sprite("LeftArrow", row.gameObject);
			row.rightArrow = Sprite("RightArrow", row.gameObject);
			// The arrow buttons sit 1.5 units left and right of the row, in the row's local space.
			row.leftButton = Button(names[i] + "Left", row.gameObject, -1.5f, 0, 1);
			row.rightButton = Button(names[i] + "Right", row.gameObject, 1.5f, 0, 1);
			// The rows are linked as a list: the first has no up and the last no down, and
			// GearMenuManager ignores a null neighbour, so the cursor stops at both ends.
			MenuOption option = row.gameObject.AddComponent<MenuOption>();
			if (previous != null) {
				previous.down = option;
				option.up = previous;
			} else {
				first = option;
			}
			previous = option;
		}
		ItemDetailView detail = Detail("Detail", null, 4, 2);
		for (int player = 1; player <= 2; player++) {
			// Models land at x = player * 3 - 1, so 2 and 5; ShowModel picks them by playerNumber.
			ItemModelView model = Add<ItemModelView>("Player" + player + "Model", null, player * 3 - 1, -2);
			model.playerNumber = player;
			model.sword = Sprite("Sword", model.gameObject);
			model.shield = Sprite("Shield", model.gameObject);
			model.helm = Sprite("Helm", model.gameObject);
		}
		GearMenuManager gear = Add<GearMenuManager>("GearMenu");
		// GearMenuManager.Start calls ShowDetail, which reads current, so it must point at a row
		// before that; first is the P1Sword row.
		gear.current = first;
		gear.detailView = detail;
		Add<GearBackingSize>("Backing").gameObject.AddComponent<SpriteRenderer>();
	}

	static void Arena () {
		GameObject prefabs = Prefabs();
		Stores();
		Add<TimeManager>("TimeManager");
		Add<SoundManager>("SoundManager");
		GM gm = Add<GM>("GM");
		// The camera is made a child of this rig, so the HUD parented to the camera moves with the
		// rig.
		CameraManager rig = Add<CameraManager>("CameraRig");
		rig.lerpRate = 0.1f;
		// Every HUD item below is parented to the camera object this returns.
		GameObject hud = MainCamera(rig.gameObject);
		hud.AddComponent<CameraSize>();
		// Score and timer sit in the top corners at x -7 and 7; the timer starts hidden.
		gm.scoreText = Text("Score", hud, -7, 4.5f, "");
		gm.timerText = Text("Timer", hud, 7, 4.5f, "");
		gm.timerText.gameObject.SetActive(false);
		// The warning's sprite starts disabled, so nothing shows until a script enables it.
		gm.warningAnimator = Add<Animator>("DownWarning", hud, 0, 3.5f);
		gm.warningSpriteRenderer = gm.warningAnimator.gameObject.AddComponent<SpriteRenderer>();
		gm.warningSpriteRenderer.enabled = false;

		// The sword lives under the inactive holder as the object each fighter's weaponPrefab
		// points to.
		ThrownWeapon sword = Add<ThrownWeapon>("ThrownSword", prefabs);
		sword.gameObject.AddComponent<Rigidbody2D>();
		sword.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
		sword.gameObject.AddComponent<ZOrder>();
		sword.graphic = Sprite("Graphic", sword.gameObject);
		Transform blood = Add<Splat>("BloodSplat", prefabs).transform;
		blood.gameObject.AddComponent<SpriteRenderer>();
		// The enemy is built under the inactive holder with isPlayer false; the two players are
		// live at x -1 and 1 with numbers 1 and 2.
		Player enemy = Fighter("Enemy", prefabs, 0, -1, false, sword, blood);
		Player player1 = Fighter("Player1", null, -1, 1, true, sword, blood);
		Player player2 = Fighter("Player2", null, 1, 2, true, sword, blood);
		// Partners point at each other, so both links have to be set.
		player1.partner = player2;
		player2.partner = player1;

		// The touch controls hang from the HUD, so their offsets are relative to the camera; all
		// four are wired to player 1 only.
		GameObject controls = Obj("TouchControls", hud, 0, 0);
		MobileOnly(controls, true);
		controls.AddComponent<ScaleTablet>();
		player1.joystick = Add<CNJoystick>("Joystick", controls, -6, -2.5f);
		player1.attackButton = Button("AttackButton", controls, 6.5f, -3.5f, 1.5f);
		player1.executeButton = Button("ExecuteButton", controls, 4.5f, -3.5f, 1.5f);
		player1.throwButton = Button("ThrowButton", controls, 6.5f, -1.5f, 1.5f);
		MobileOnly(Text("KeyboardHelp", hud, 0, -4.5f, "Arrows move, Fire swings, Throw throws, Execute executes, Run gets up").gameObject, false);

		ChainManager chain = Add<ChainManager>("ChainManager");
		// Both chain ends are created at the origin, without a parent.
		chain.chainStart = Obj("ChainStart", null, 0, 0);
		chain.chainStart.AddComponent<HingeJoint2D>();
		chain.chainEnd = Obj("ChainEnd", null, 0, 0);
		chain.chainEnd.AddComponent<Rigidbody2D>();
		// The blockers sit 4 units either side of the chain manager as its children.
		chain.blocker1 = Obj("Blocker1", chain.gameObject, -4, 0).transform;
		chain.blocker2 = Obj("Blocker2", chain.gameObject, 4, 0).transform;
		// Joints are not simulated, so the links wait off the arena.
		chain.chain1Prefab = Obj("ChainLink", prefabs, 0, -20);
		chain.chain1Prefab.AddComponent<ChainLink>();
		chain.chain1Prefab.AddComponent<HingeJoint2D>();
		chain.chain1Prefab.AddComponent<Rigidbody2D>();
		chain.chain1Prefab.AddComponent<CircleCollider2D>().radius = 0.15f;
		Sprite("LinkSprite", chain.chain1Prefab);
		// The camera rig follows the chain manager's transform.
		rig.cameraTarget = chain.transform;
		ParallaxFollow crowd = Add<ParallaxFollow>("Crowd");
		crowd.target = rig.transform;
		// The crowd tracks the rig at half ratio on both axes.
		crowd.ratio = new Vector2(0.5f, 0.5f);

		LevelManager lm = Add<LevelManager>("LevelManager");
		lm.roundText = Text("RoundText", hud, 0, 2, "");
		lm.roundText.renderer.enabled = false;
		lm.missionsPanel = Missions("MissionsPanel", hud, 1).gameObject;
		Text("PressAnyKey", lm.missionsPanel, 0, -2, "Press any key");
		Add<SetupSprite>("KeyPrompt", lm.missionsPanel, 0, -3).gameObject.AddComponent<SpriteRenderer>();
		// Each row is start x, start y, target x, target y; every start lies 3 units beyond its
		// target on one axis, e.g. gate 3 from (0, 7) to (0, 4).
		float[,] gates = { { -10, 0, -7, 0 }, { 10, 0, 7, 0 }, { 0, 7, 0, 4 }, { 0, -7, 0, -4 } };
		Gate[] gate = new Gate[4];
		for (int i = 0; i < 4; i++) {
			gate[i] = Add<Gate>("Gate" + (i + 1));
			gate[i].lm = lm;
			// All four gates share the one enemy built above as their playerPrefab.
			gate[i].playerPrefab = enemy;
			gate[i].enemyStart = Obj("EnemyStart", gate[i].gameObject, gates[i, 0], gates[i, 1]).transform;
			gate[i].enemyTarget = Obj("EnemyTarget", gate[i].gameObject, gates[i, 2], gates[i, 3]).transform;
		}
		lm.gateOne = gate[0];
		lm.gateTwo = gate[1];
		lm.gateThree = gate[2];
		lm.gateFour = gate[3];

		// The results panel sits under a plain "Results" holder on the HUD.
		ResultsPanel results = Add<ResultsPanel>("ResultsPanel", Obj("Results", hud, 0, 0));
		results.gameObject.AddComponent<Animator>();
		results.scoreText = Text("ResultsScore", results.gameObject, 0, 2.5f, "");
		results.highScoreText = Text("ResultsBest", results.gameObject, 0, 2, "");
		results.hintText = Text("ResultsHint", results.gameObject, 0, -1, "");
		results.questText = Missions("ResultsMissions", results.gameObject, 1);
		results.retryButton = Button("RetryButton", results.gameObject, -3, -2.5f, 1.5f).gameObject;
		results.gearMenuButton = Button("GearButton", results.gameObject, 0, -2.5f, 1.5f).gameObject;
		results.tweetButton = Button("TweetButton", results.gameObject, 3, -2.5f, 1.5f).gameObject;
		results.mobileOptions = Obj("ResultsMobileOptions", results.gameObject, 0, 0);
		results.retryMobileButton = Button("RetryMobileButton", results.mobileOptions, -3, -2, 1.5f);
		results.gearMobileButton = Button("GearMobileButton", results.mobileOptions, 0, -2, 1.5f);
		// The reward panel is built under the inactive holder, not under the results.
		results.missionRewardPanel = RewardPanel(prefabs);
		lm.resultsPanel = results;
		// Its fields are all set first, and it is handed to LevelManager before it is hidden.
		results.gameObject.SetActive(false);

		MissionCompleteNotification banner = Add<MissionCompleteNotification>("MissionBanner", hud);
		banner.gameObject.AddComponent<TextMesh>();
		banner.gameObject.AddComponent<Renderer>();

		// PauseButton is added to a button object, so it carries TouchButton, Animator and icon
		// too.
		PauseButton pause = Button("PauseButton", hud, 0, 0, 1).gameObject.AddComponent<PauseButton>();
		PauseScreen screen = Add<PauseScreen>("PauseScreen", hud);
		Text("Paused", screen.gameObject, 0, 3, "Paused");
		screen.options = Obj("PauseOptions", screen.gameObject, 0, -2);
		screen.resumeSprite = Sprite("ResumeIcon", screen.options);
		screen.quitSprite = Sprite("QuitIcon", screen.options);
		Text("PauseHelp", screen.options, 0, -1, "Return resumes, Q ends the run");
		screen.mobileOptions = Obj("PauseMobileOptions", screen.gameObject, 0, -2);
		pause.resumeButton = Button("ResumeButton", screen.mobileOptions, -2, 0, 1.5f);
		pause.mainMenuButton = Button("MainMenuButton", screen.mobileOptions, 2, 0, 1.5f);
		pause.missionsPanel = Missions("PauseMissions", screen.gameObject, 1);
		pause.pauseScreen = screen.gameObject;
		pause.resultsPanel = results;
		// The pause button holds the very joystick player 1 uses.
		pause.joystick = player1.joystick;
		// Results and pause each point at the other.
		results.pauseButton = pause.gameObject;
		screen.gameObject.SetActive(false);
	}

	/// <summary>ItemPool, then the two StatManagers, then InventoryManager, as their Starts need.</summary>
	static void Stores () {
		Add<ItemPool>("ItemPool");
		Add<StatManager>("Player1Stats");
		Add<StatManager>("Player2Stats");
		Add<InventoryManager>("InventoryManager");
	}

	/// <summary>One builder for the players and the enemy prefab.</summary>
	static Player Fighter (string name, GameObject parent, float x, int number, bool isPlayer, ThrownWeapon sword, Transform blood) {
		// Fighters start at y 0; only x differs between them.
		Player p = Add<Player>(name, parent, x, 0);
		p.playerNumber = number;
		p.isPlayer = isPlayer;
		p.weaponPrefab = sword;
		p.bloodSplat = blood;
		p.gameObject.AddComponent<Rigidbody2D>();
		p.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
		// animator and bodyAnimator are one Animator on the Graphics child, and head, shield and
		// sword hang under it.
		p.animator = p.bodyAnimator = Add<Animator>("Graphics", p.gameObject);
		p.head = Sprite("Head", p.animator.gameObject);
		p.shield = Sprite("Shield", p.animator.gameObject);
		// The mountain shield is a disabled child of the shield sprite.
		Sprite("MountainShield", p.shield.gameObject).enabled = false;
		p.sword = p.weaponSprite = Sprite("Sword", p.animator.gameObject);
		p.weapon = Add<Weapon>("Weapon", p.gameObject);
		// The hitbox child has radius 0.5, wider than the body's 0.4, and Hitbox passes its
		// trigger contacts up to this Player.
		Add<Hitbox>("Hitbox", p.gameObject).gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
		p.downSprite = Sprite("Down", p.gameObject);
		p.executeSprite = Sprite("Executing", p.gameObject);
		p.buttonPrompt = Sprite("Prompt", p.gameObject);
		p.pinnedAlert = Sprite("PinnedAlert", p.gameObject);
		p.overlay = Sprite("Overlay", p.gameObject).transform;
		// These five sprites start hidden; the overlay is a Transform, so its renderer is fetched
		// from it.
		foreach (SpriteRenderer s in new[] { p.downSprite, p.executeSprite, p.buttonPrompt, p.pinnedAlert, p.overlay.GetComponent<SpriteRenderer>() }) {
			s.enabled = false;
		}
		p.Ring = Sprite("Ring", p.gameObject);
		p.spark = Add<Animator>("Spark", p.gameObject);
		// The spark's sprite also starts disabled.
		p.spark.gameObject.AddComponent<SpriteRenderer>().enabled = false;
		return p;
	}

	static MissionsPanel Missions (string name, GameObject parent, float y) {
		MissionsPanel panel = Add<MissionsPanel>(name, parent, 0, y);
		// Three mission rows: quest text at x -2 and reward text at x 3, at y 1, 0 and -1, named
		// e.g. MissionsPanelMission1.
		panel.quests = new TextMesh[3];
		panel.rewards = new TextMesh[3];
		for (int i = 0; i < 3; i++) {
			panel.quests[i] = Text(name + "Mission" + (i + 1), panel.gameObject, -2, 1 - i, "");
			panel.rewards[i] = Text(name + "Reward" + (i + 1), panel.gameObject, 3, 1 - i, "");
		}
		return panel;
	}

	static ItemDetailView Detail (string name, GameObject parent, float x, float y) {
		// Icon at the origin, then name, description and equipped text at y -1, -1.5 and -2.5.
		ItemDetailView detail = Add<ItemDetailView>(name, parent, x, y);
		detail.sprite = Sprite(name + "Icon", detail.gameObject);
		detail.nameText = Text(name + "Name", detail.gameObject, 0, -1, "");
		detail.descText = Text(name + "Description", detail.gameObject, 0, -1.5f, "");
		detail.equippedText = Text(name + "Equipped", detail.gameObject, 0, -2.5f, "");
		return detail;
	}

	static GameObject RewardPanel (GameObject prefabs) {
		// The reward panel is created under the holder passed in and returned as a GameObject for
		// ResultsPanel.
		MissionCompleteController panel = Add<MissionCompleteController>("RewardPanel", prefabs);
		panel.animator = panel.gameObject.AddComponent<Animator>();
		panel.gameObject.AddComponent<RewardPanelEvent>();
		panel.itemDetailView = Detail("RewardItem", panel.gameObject, 0, 1);
		panel.missionText = Text("RewardMission", panel.gameObject, 0, 3, "");
		panel.rewardLevel = Text("RewardLevel", panel.gameObject, 0, 2.5f, "");
		panel.commons = Text("Commons", panel.gameObject, -2, -2.5f, "");
		panel.rares = Text("Rares", panel.gameObject, 0, -2.5f, "");
		panel.epics = Text("Epics", panel.gameObject, 2, -2.5f, "");
		return panel.gameObject;
	}

	static GameObject MainCamera (GameObject parent) {
		Camera camera = Add<Camera>("Main Camera", parent);
		// With a parent the camera sits 10 units behind it in local space; without one, 10 units
		// behind the world origin.
		camera.transform.localPosition = new Vector3(0, 0, -10);
		return camera.gameObject;
	}

	/// <summary>Prefabs wait under one inactive holder; their clones have no parent, so they are active.</summary>
	static GameObject Prefabs () {
		GameObject holder = Obj("Prefabs", null, 0, 0);
		holder.SetActive(false);
		return holder;
	}

	static MobileVersionKillMenu MenuMobileOnly (TextMesh text, bool mobile) {
		MobileVersionKillMenu kill = text.gameObject.AddComponent<MobileVersionKillMenu>();
		kill.killNormal = mobile;
		return kill;
	}

	static void MobileOnly (GameObject target, bool mobile) {
		target.AddComponent<MobileVersionKill>().killNormal = mobile;
	}

	static GameObject Obj (string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name);
		// Parenting comes before localPosition, so x and y are relative to the parent; reversed,
		// the parent assignment would keep the world position and the offset would turn absolute.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T> (string name, GameObject parent = null, float x = 0, float y = 0) where T : Component {
		// Every component made here, Camera, TextMesh and Animator included, goes through Blank.
		return Blank(Obj(name, parent, x, y).AddComponent<T>());
	}

	static TextMesh Text (string name, GameObject parent, float x, float y, string text) {
		TextMesh mesh = Add<TextMesh>(name, parent, x, y);
		// The text gets its own Renderer beside the TextMesh.
		mesh.gameObject.AddComponent<Renderer>();
		mesh.text = text;
		return mesh;
	}

	static SpriteRenderer Sprite (string name, GameObject parent) {
		return Add<SpriteRenderer>(name, parent);
	}

	/// <summary>A touch button with the animator and icon that Player's touch controls use.</summary>
	static TouchButton Button (string name, GameObject parent, float x, float y, float size) {
		TouchButton button = Add<TouchButton>(name, parent, x, y);
		// The size argument sets both width and height of the hit area, so a button is square
		// unless changed after.
		button.width = button.height = size;
		button.gameObject.AddComponent<Animator>();
		// The icon is a child named after the button plus "Icon".
		Sprite(name + "Icon", button.gameObject);
		return button;
	}

	/// <summary>
	/// Art, sound and colour fields get blank placeholders: arrays of 16 sprites or clips (enough for
	/// every item id), four white colours (one per rank), and audio sources on the object itself.
	/// </summary>
	static T Blank<T> (T component) where T : Component {
		// GetFields without flags returns public fields only; static ones and any already set, by
		// initializer or by the builder, are left alone.
		foreach (FieldInfo f in component.GetType().GetFields()) {
			if (f.IsStatic || f.GetValue(component) != null) continue;
			if (f.FieldType == typeof(Sprite[]) || f.FieldType == typeof(AudioClip[])) {
				// An array of the field's own element type is cast to Object[] through array
				// covariance, so one loop fills both Sprite and AudioClip arrays.
				Object[] art = (Object[])System.Array.CreateInstance(f.FieldType.GetElementType(), 16);
				for (int i = 0; i < art.Length; i++) art[i] = Placeholder(f, i);
				f.SetValue(component, art);
			} else if (f.FieldType == typeof(Sprite) || f.FieldType == typeof(AudioClip)) {
				f.SetValue(component, Placeholder(f, 0));
			} else if (f.FieldType == typeof(Color[])) {
				// A Color[] field gets four white entries.
				f.SetValue(component, new[] { Color.white, Color.white, Color.white, Color.white });
			} else if (f.FieldType == typeof(AudioSource)) {
				// Each AudioSource field gets its own new AudioSource on the same object, so two
				// such fields get two sources.
				f.SetValue(component, component.gameObject.AddComponent<AudioSource>());
			}
		}
		return component;
	}

	static Object Placeholder (FieldInfo f, int i) {
		// For array fields the element type is created, so each entry is a separate object.
		Object art = (Object)System.Activator.CreateInstance(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType);
		// Names read as field name plus index, e.g. a field called icons gives icons0 to icons15.
		art.name = f.Name + i;
		return art;
	}
}
