/*
 * Drives whole scenes frame by frame and checks gameplay outcomes: rounds and missions, swings and
 * executions, thrown weapons, chain trips, pinning, pause, sound, touch controls, camera and a
 * hand-built backup controller. Each test loads a level with Run, then feeds held button names,
 * axes or touches through Host. It advances simulated time with Host.Frame, Frames or Seconds, and
 * asserts on GM statics, Player fields and objects found by name or type. Mission slots, chances
 * and gear are written directly before the action they concern, so each count starts from a known
 * value. Every test ends with Run.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests {

	[Fact]
	public void RoundsWaitForAKeyThenBannerAndSpawnTheRoundsEnemies () {
		Run.Level("TestScene");
		// The mission counter is written before time advances, so it is already in place when the
		// missions panel is read 1.2 seconds later.
		PlayerPrefs.SetInt("Mission0", 6);
		Host.Seconds(1.2f);
		Assert.Equal("Reach round 4 in one minute\n(0 / 4)", Run.Text("MissionsPanelMission1"));
		Assert.NotNull(GameObject.Find("Timer"));
		Host.Press("Return");
		Host.Frame();
		Assert.Null(GameObject.Find("MissionsPanel"));
		Assert.Equal("Round 1", Run.Text("RoundText"));
		// Waits up to 2.5 simulated seconds for five entries in GM.enemies. By then the round
		// banner's renderer must be off.
		Assert.True(Run.Until(() => GM.enemies.Count == 5, 2.5f));
		Assert.False(GameObject.Find("RoundText").GetComponent<Renderer>().enabled);
		// ToList takes a snapshot first, so the loop does not enumerate GM.enemies while the kills
		// may change it.
		foreach (Player enemy in GM.enemies.Where(p => !p.isPlayer).ToList()) enemy.KillInstantly();
		Assert.True(Run.Until(() => Run.Text("RoundText") == "Round 2", 1));
		Assert.Equal("3", Run.Text("Score"));
		Assert.StartsWith("0:0", Run.Text("Timer"));
		Run.NoErrors();
	}

	[Fact]
	public void SwingsCostEnergyKnockDownAndAnExecutionKills () {
		Run.Arena();
		Player player = GM.player1;
		// The enemy is placed 0.8 above player one, close enough for a single press of Fire1 to
		// knock it down at once.
		Player enemy = Run.Enemy(1, player.transform.position + new Vector3(0, 0.8f, 0));
		Host.Press("Fire1");
		Assert.True(enemy.downCount > 0);
		// The second swing, 0.3 seconds after the first, puts the sword on cooldown, and that
		// cooldown has cleared 1.1 seconds later.
		Host.Seconds(0.3f);
		Host.Press("Fire1");
		Assert.True(player.animator.GetBool("SwordOnCooldown"));
		Host.Seconds(1.1f);
		Assert.False(player.animator.GetBool("SwordOnCooldown"));

		Host.Press("Execute1");
		Assert.True(enemy.pinned);
		// After the first Execute1 pins the enemy, four more presses 0.25 seconds apart kill it,
		// and that one kill gives a score of 1.
		for (int i = 0; i < 4; i++) {
			Host.Seconds(0.25f);
			Host.Press("Execute1");
		}
		Assert.True(enemy.dead);
		Assert.Equal(1, GM.score);

		Host.Seconds(0.5f);
		player.Fall();
		// Five Run1 presses leave player one down, and the sixth brings downCount back to 0. Later
		// tests use six presses to get up for this reason.
		for (int i = 0; i < 5; i++) Host.Press("Run1");
		Assert.Equal(1, player.downCount);
		Host.Press("Run1");
		Assert.Equal(0, player.downCount);
		Run.NoErrors();
	}

	/// <summary>A shield blocks by chance, a giant blocks from the side it faces, a crit kills and counts.</summary>
	[Fact]
	public void MeleeShieldsAndAGiantsFrontBlockAndCritsKill () {
		Run.Arena();
		Player player = GM.player1;
		// The chained assignment puts a fresh crit mission into slot 0 and keeps a reference to
		// it. Resetting progress means the final count of 1 can only come from the crit kill
		// below.
		Mission crits = InventoryManager.Instance.currentMissions[0] = new Mission(MissionType.crit, MissionScope.allTime, 10, StatManager.swords[1]);
		crits.progress = 0;
		GM.player2.enabled = false;
		Player shielded = Run.Enemy(1, player.transform.position + new Vector3(0, 0.8f, 0));
		shielded.enabled = false;
		// A dodge chance of 1 makes the shield block certain. The enemy is then moved 20 up, out
		// of reach of the later swings.
		shielded.dodgeChance = 1;
		Host.Press("Fire1");
		Assert.Equal(0, shielded.downCount);
		shielded.transform.position += new Vector3(0, 20, 0);

		Player giant = Run.Enemy(6, player.transform.position + new Vector3(1, 0.5f, 0));
		giant.enabled = false;
		player.weapon.critChance = 1;
		// The giant's facing comes from the x scale of its animator's transform. At 1 the certain
		// crit is blocked. At -1, after the 1.1-second cooldown, the same swing kills it.
		giant.animator.transform.localScale = new Vector3(1, 1, 1);
		Host.Seconds(0.3f);
		Host.Press("Fire1");
		Assert.False(giant.dead);
		giant.animator.transform.localScale = new Vector3(-1, 1, 1);
		Host.Seconds(1.1f);
		Host.Press("Fire1");
		Assert.True(giant.dead);
		Assert.Equal(1, crits.progress);
		Run.NoErrors();
	}

	[Fact]
	public void AThrownSwordKillsThenDropsAndIsPickedUpAgain () {
		Run.Arena();
		Player player = GM.player1;
		Player enemy = Run.Enemy(1, player.transform.position + new Vector3(0, 3, 0));
		Host.Press("Throw1");
		Assert.False(player.weaponSprite.enabled);
		Assert.True(Run.Until(() => enemy.dead, 1));
		// The weapon dropped by the corpse must be the only ThrownWeapon left in the scene.
		ThrownWeapon dropped = enemy.corpseWeapon;
		Assert.Same(dropped, Assert.Single(Object.FindObjectsOfType<ThrownWeapon>()));
		Host.Axis("Vertical1", 1);
		Assert.True(Run.Until(() => player.weaponSprite.enabled, 1));
		// This uses the overloaded == operator, so a destroyed pickup counts as null. Assert.Null
		// checks the plain reference and would not see the destruction.
		Assert.True(dropped == null);
		Assert.Contains("_swordPickup0", Host.Sounds);
		Run.NoErrors();
	}

	[Fact]
	public void AnEnemyEntersAndExecutesAndTheAllyFreesAndFollowsPlayerOne () {
		Run.Arena();
		Gate gate = GameObject.Find("Gate1").GetComponent<Gate>();
		gate.StartCoroutine(gate.SpawnEnemies(new float[] { 0.1f, 1, 0, 0, 0, 0, 0 }));
		// The spawned enemy is in GM.enemies at once but joins targetableEnemies only after it has
		// entered, which must happen within 3 seconds.
		Player entering = GM.enemies.Last.Value;
		Assert.Empty(GM.targetableEnemies);
		Assert.True(Run.Until(() => GM.targetableEnemies.Contains(entering), 3));
		entering.KillInstantly();

		Player player = GM.player1;
		player.Fall();
		// An enemy 0.3 to the right pins the fallen player. With no input for player one, he must
		// be freed within six seconds, alive, and with the executioner knocked down.
		Player executioner = Run.Enemy(1, player.transform.position + new Vector3(0.3f, 0, 0));
		Assert.True(player.pinned);
		Assert.True(Run.Until(() => !player.pinned, 6));
		Assert.False(player.dead);
		Assert.True(executioner.downCount > 0);

		executioner.KillInstantly();
		for (int i = 0; i < 6; i++) Host.Press("Run1");
		// Holding right for a second and then releasing for a second must leave player two within
		// maxDistance of player one.
		Host.Axis("Horizontal1", 1);
		Host.Seconds(1);
		Host.Axis("Horizontal1", 0);
		Host.Seconds(1);
		Assert.True(Vector2.Distance(player.transform.position, GM.player2.transform.position) < player.maxDistance);
		Run.NoErrors();
	}

	/// <summary>A boomerang comes back unless its thrower falls; a giant turns back a throw at its front.</summary>
	[Fact]
	public void BoomerangsReturnUnlessTheThrowerFallsAndGiantsDeflectThrows () {
		Run.Arena();
		StatManager stats = GameObject.Find("Player1Stats").GetComponent<StatManager>();
		// The sixth sword is applied to the stats, then TestScene is reloaded and given two
		// frames, so the arena is rebuilt with that gear in place.
		stats.currentSword = StatManager.swords[6];
		stats.ApplyGearStats();
		Application.LoadLevel("TestScene");
		Host.Frames(2);
		Run.Quiet();
		Player player = GM.player1;
		GM.player2.enabled = false;
		Host.Press("Throw1");
		Assert.False(player.weaponSprite.enabled);
		// The sword returns within 3 seconds with no pickup input.
		Assert.True(Run.Until(() => player.weaponSprite.enabled, 3));

		Host.Press("Throw1");
		ThrownWeapon thrown = Run.Find<ThrownWeapon>();
		// Falling right after the throw clears boomerang. Two seconds later the sword lies still,
		// more than 2 above the player.
		player.Fall();
		Assert.False(thrown.boomerang);
		Host.Seconds(2);
		Assert.Equal(Vector2.zero, thrown.rigidbody2D.velocity);
		Assert.True(thrown.transform.position.y > player.transform.position.y + 2);

		for (int i = 0; i < 6; i++) Host.Press("Run1");
		// A giant is put up and to the left, facing with x scale -1. The first sword is
		// re-applied, and the thrown sword is moved onto the player so that he picks it up.
		Player giant = Run.Enemy(6, player.transform.position + new Vector3(-0.45f, 2, 0));
		giant.enabled = false;
		giant.animator.transform.localScale = new Vector3(-1, 1, 1);
		stats.currentSword = StatManager.swords[0];
		stats.ApplyGearStats();
		thrown.transform.position = player.transform.position;
		Assert.True(Run.Until(() => player.weaponSprite.enabled, 1));
		Host.Press("Throw1");
		// This throw must be deflected within a second and leave the giant alive.
		Assert.True(Run.Until(() => Run.Find<ThrownWeapon>().deflected, 1));
		Assert.False(giant.dead);
		Run.NoErrors();
	}

	[Fact]
	public void ChainLinksTripEnemiesAndPartnersRunningApartTripEachOther () {
		Run.Level("TestScene");
		// Two-player mode is set before the first frame, so the chain between the players is
		// built. Of its 24 links, 4 do not trip.
		GM.isSinglePlayer = false;
		Host.Frame();
		Run.Quiet();
		ChainLink[] links = Object.FindObjectsOfType<ChainLink>();
		Assert.Equal(24, links.Length);
		Assert.Equal(4, links.Count(l => l.suppressTrip));
		Mission trips = InventoryManager.Instance.currentMissions[0] = new Mission(MissionType.trip, MissionScope.allTime, 20, StatManager.swords[2]);
		trips.progress = 0;
		ChainLink link = links.First(l => !l.suppressTrip);
		Player enemy = Run.Enemy(1, new Vector3(0, 3, 0));
		Cross(link, enemy);
		Assert.True(enemy.downCount > 0);
		Assert.True(link.GetComponentInChildren<SpriteRenderer>().color.g < 0.5f);
		Assert.Equal(1, trips.progress);

		// A spiky chance of 1 makes the next crossing kill instead of only tripping.
		GM.statSpikyChainChance = 1;
		Player spiked = Run.Enemy(1, new Vector3(0, -3, 0));
		Cross(link, spiked);
		Assert.True(spiked.dead);

		// Player one pulls left on the keyboard axis and player two pulls right. Within a second
		// the chain must trip both of them.
		Host.Axis("KHorizontal1", -1);
		Host.Axis("Horizontal2", 1);
		Assert.True(Run.Until(() => GM.player1.downCount > 0 && GM.player2.downCount > 0, 1));
		Run.NoErrors();
	}

	/// <summary>
	/// The link is placed on the enemy, given two frames, then moved 2 to the right and given two
	/// more. The link therefore sweeps across the enemy.
	/// </summary>
	static void Cross (ChainLink link, Player enemy) {
		link.transform.position = enemy.transform.position;
		Host.Frames(2);
		link.transform.position += new Vector3(2, 0, 0);
		Host.Frames(2);
	}

	[Fact]
	public void OnePinnedPlayerSlowsTimeWithAWarningAndAHeartbeatUntilFreed () {
		Run.Arena();
		SpriteRenderer warning = GameObject.Find("DownWarning").GetComponent<SpriteRenderer>();
		// The pinning enemy is 20 above the origin, far from the fight. Two frames later, time
		// runs at 0.6, the warning shows, the heartbeat is full, the crowd is at 0.2 and the drums
		// are silent. Unpinning restores time to 1 and silences the heartbeat.
		GM.player1.Pin(Run.Enemy(1, new Vector3(0, 20, 0)));
		Host.Frames(2);
		Assert.Equal(0.6f, Time.timeScale, 3);
		Assert.True(warning.enabled);
		Assert.Equal(1, SoundManager.heartBeat.volume);
		Assert.Equal(0.2f, SoundManager.crowdAmbient.volume, 3);
		Assert.Equal(0, SoundManager.drums.volume);
		GM.player1.Unpin();
		Host.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.False(warning.enabled);
		Assert.Equal(0, SoundManager.heartBeat.volume);
		Run.NoErrors();
	}

	[Fact]
	public void EscapePausesAndReturnResumesAfterHalfASecondAndQEndsTheRun () {
		Run.Arena(rounds: true);
		Host.Press("Escape");
		Assert.True(GM.gamePaused);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Return resumes, Q ends the run", Run.Text("PauseHelp"));
		Assert.Null(GameObject.Find("PauseMobileOptions"));
		// A Return straight after pausing is ignored. Only after 0.5 seconds does it resume the
		// game at time scale 1 and remove the pause screen.
		Host.Press("Return");
		Assert.True(GM.gamePaused);
		Host.Seconds(0.5f);
		Host.Press("Return");
		Assert.False(GM.gamePaused);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("PauseScreen"));

		Host.Press("Escape");
		// Escape then Q kills both players, and the results panel must appear within a second.
		Host.Press("Q");
		Assert.True(GM.player1.dead && GM.player2.dead);
		Assert.True(Run.Until(() => GameObject.Find("ResultsPanel") != null, 1));
		Run.NoErrors();
	}

	[Fact]
	public void SoundsFollowTheFightAndTheDrumsTheCrowd () {
		Run.Arena();
		Assert.Equal(0.5f, SoundManager.drums.volume, 3);
		// One giant and two enemies, all 30 up, raise the drums from 0.5 to 0.7.
		Run.Enemy(6, new Vector3(0, 30, 0));
		Run.Enemy(1, new Vector3(0, 30, 0));
		Run.Enemy(1, new Vector3(0, 30, 0));
		Assert.Equal(0.7f, SoundManager.drums.volume, 3);

		Player enemy = Run.Enemy(1, GM.player1.transform.position + new Vector3(0, 0.8f, 0));
		Host.Sounds.Clear();
		Host.Press("Fire1");
		enemy.KillInstantly();
		foreach (string clip in new[] { "_swordSwings", "_swordHits", "_executeHits" }) {
			Assert.Contains(Host.Sounds, s => s.StartsWith(clip));
		}
		// The timer is reset before each of 300 calls, and the sounds played must include 16
		// distinct _crowd clips.
		for (int i = 0; i < 300; i++) {
			SoundManager.cheerTimer = -1;
			SoundManager.CrowdCheer();
		}
		Assert.Equal(16, Host.Sounds.Where(s => s.StartsWith("_crowd")).Distinct().Count());
		Run.NoErrors();
	}

	[Fact]
	public void TouchControlsMoveSwingExecuteAndThrowForPlayerOne () {
		Run.Level(Levels.StartMenu);
		Run.TapStart();
		Run.Quiet();
		GM.player2.enabled = false;
		Player player = GM.player1;
		float start = player.transform.position.x;
		// The touch is held one unit right of the joystick for 30 frames. After the lift and one
		// more frame, the player has moved more than 1 to the right and currJoyInput is back to
		// zero.
		Host.Touch(1, GameObject.Find("Joystick").transform.position + new Vector3(1, 0, 0));
		Host.Frames(30);
		Host.Lift(1);
		Host.Frame();
		Assert.True(player.transform.position.x > start + 1);
		Assert.Equal(Vector2.zero, player.currJoyInput);

		Player enemy = Run.Enemy(1, player.transform.position + new Vector3(5, 0, 0));
		enemy.enabled = false;
		// The enemy is created 5 away and disabled, then moved to 0.8 right of the player before
		// the attack tap.
		enemy.transform.position = player.transform.position + new Vector3(0.8f, 0, 0);
		Run.Tap("AttackButton");
		Assert.True(enemy.downCount > 0);
		Host.Frame();
		Assert.True(GameObject.Find("ExecuteButton").GetComponent<Animator>().GetBool("Highlight"));
		Run.Tap("ExecuteButton");
		Assert.True(enemy.pinned);
		// The attack button is 3 wide while an execution is under way and returns to 1.5 once four
		// taps, 0.25 seconds apart, have killed the enemy.
		Assert.Equal(3, player.attackButton.width);
		for (int i = 0; i < 4; i++) {
			Host.Seconds(0.25f);
			Run.Tap("AttackButton");
		}
		Assert.True(enemy.dead);
		Assert.Equal(1.5f, player.attackButton.width);

		Host.Seconds(0.4f);
		Run.Tap("ThrowButton");
		Assert.False(player.weaponSprite.enabled);
		Run.NoErrors();
	}

	[Fact]
	public void NarrowScreensEnlargeTheViewAndTheCameraFollowsAndShakes () {
		Run.Level(Levels.StartMenu);
		// A 1024 by 768 screen makes the start menu's FadeAfter scale 1.3 and sets the arena
		// camera size to 6. Touch controls show and the keyboard help does not.
		Host.SetScreen(1024, 768, 0);
		Host.Frames(2);
		Assert.Equal(1.3f, Run.Find<FadeAfter>().transform.localScale.x);
		Run.TapStart();
		Assert.Equal(6, Camera.main.orthographicSize);
		Assert.NotNull(GameObject.Find("TouchControls"));
		Assert.Null(GameObject.Find("KeyboardHelp"));
		SetupSprite prompt = Run.Find<SetupSprite>();
		Assert.Same(prompt.controllerSprite, prompt.GetComponent<SpriteRenderer>().sprite);

		Host.Seconds(1.1f);
		Host.Press("Return");
		GM.player1.transform.position = new Vector3(6, 4, 0);
		Host.Seconds(0.5f);
		Transform rig = GameObject.Find("CameraRig").transform;
		Assert.True(rig.position.x > 2);
		// The crowd follows the camera rig at half its x position.
		Assert.Equal(rig.position.x / 2, GameObject.Find("Crowd").transform.position.x, 3);
		Run.Tap("ThrowButton");
		ThrownWeapon thrown = Run.Find<ThrownWeapon>();
		// The thrown sword's z equals its y times 100.
		Assert.Equal(thrown.transform.position.y * 100, thrown.transform.position.z, 3);
		Vector3 rest = Camera.main.transform.localPosition;
		GM.player1.KillInstantly();
		Host.Frame();
		// The kill moves the camera off its rest position for at least a frame, and it must be
		// back after 0.5 seconds.
		Assert.NotEqual(rest, Camera.main.transform.localPosition);
		Host.Seconds(0.5f);
		Assert.Equal(rest, Camera.main.transform.localPosition);
		Assert.True(Object.FindObjectsOfType<Splat>().Count(s => s.GetComponent<SpriteRenderer>().sprite != null) >= 5);


		Application.LoadLevel("GearScene");
		Host.Frames(2);
		Assert.Equal(1.2f, GameObject.Find("Backing").transform.localScale.x);
		Run.NoErrors();
	}

	[Fact]
	public void BackupControllerMovesSwingsFallsWithItsPartnerAndGetsUp () {
		Run.Arena();
		GameObject rig = new GameObject("Backup");
		rig.AddComponent<Rigidbody2D>();
		PlayerBackup backup = rig.AddComponent<PlayerBackup>();
		backup.playerNumber = 2;
		backup.partner = GM.player1;
		// One Animator serves as both animator and bodyAnimator. The graphics and weapon are
		// parented under the rig so that they move with it.
		backup.animator = backup.bodyAnimator = new GameObject("BackupGraphics").AddComponent<Animator>();
		backup.animator.transform.parent = rig.transform;
		backup.weapon = new GameObject("BackupWeapon").AddComponent<Weapon>();
		backup.weapon.transform.parent = rig.transform;
		Host.Axis("Horizontal2", 1);
		Host.Frames(10);
		Assert.True(rig.transform.position.x > 0.5f);

		Player enemy = Run.Enemy(1, rig.transform.position + new Vector3(1, 0, 0));
		Host.Press("Fire2");
		Assert.True(enemy.downCount > 0);
		// The fallen rig reports 270 rather than -90 because the stub's eulerAngles wraps the
		// angle with Repeat into 0 to 360. Partner player one must be down as well.
		Assert.True(Run.Until(() => rig.transform.eulerAngles.z == 270, 2));
		Assert.True(GM.player1.downCount > 0);
		Host.Axis("Horizontal2", 0);
		Host.Seconds(1);
		// As with players, six Run2 presses bring the rig back upright at angle 0.
		for (int i = 0; i < 6; i++) Host.Press("Run2");
		Assert.Equal(0, rig.transform.eulerAngles.z);
		Run.NoErrors();
	}
}
