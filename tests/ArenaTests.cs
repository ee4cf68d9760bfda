using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests {

	[Fact]
	public void RoundsWaitForAKeyThenBannerAndSpawnTheRoundsEnemies () {
		Run.Level("TestScene");
		PlayerPrefs.SetInt("Mission0", 6);
		Host.Seconds(1.2f);
		Assert.Equal("Reach round 4 in one minute\n(0 / 4)", Run.Text("MissionsPanelMission1"));
		Assert.NotNull(GameObject.Find("Timer"));
		Host.Press("Return");
		Host.Frame();
		Assert.Null(GameObject.Find("MissionsPanel"));
		Assert.Equal("Round 1", Run.Text("RoundText"));
		Assert.True(Run.Until(() => GM.enemies.Count == 5, 2.5f));
		Assert.False(GameObject.Find("RoundText").GetComponent<Renderer>().enabled);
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
		Player enemy = Run.Enemy(1, player.transform.position + new Vector3(0, 0.8f, 0));
		Host.Press("Fire1");
		Assert.True(enemy.downCount > 0);
		Host.Seconds(0.3f);
		Host.Press("Fire1");
		Assert.True(player.animator.GetBool("SwordOnCooldown"));
		Host.Seconds(1.1f);
		Assert.False(player.animator.GetBool("SwordOnCooldown"));

		Host.Press("Execute1");
		Assert.True(enemy.pinned);
		for (int i = 0; i < 4; i++) {
			Host.Seconds(0.25f);
			Host.Press("Execute1");
		}
		Assert.True(enemy.dead);
		Assert.Equal(1, GM.score);

		Host.Seconds(0.5f);
		player.Fall();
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
		Mission crits = InventoryManager.Instance.currentMissions[0] = new Mission(MissionType.crit, MissionScope.allTime, 10, StatManager.swords[1]);
		crits.progress = 0;
		GM.player2.enabled = false;
		Player shielded = Run.Enemy(1, player.transform.position + new Vector3(0, 0.8f, 0));
		shielded.enabled = false;
		shielded.dodgeChance = 1;
		Host.Press("Fire1");
		Assert.Equal(0, shielded.downCount);
		shielded.transform.position += new Vector3(0, 20, 0);

		Player giant = Run.Enemy(6, player.transform.position + new Vector3(1, 0.5f, 0));
		giant.enabled = false;
		player.weapon.critChance = 1;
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
		ThrownWeapon dropped = enemy.corpseWeapon;
		Assert.Same(dropped, Assert.Single(Object.FindObjectsOfType<ThrownWeapon>()));
		Host.Axis("Vertical1", 1);
		Assert.True(Run.Until(() => player.weaponSprite.enabled, 1));
		Assert.True(dropped == null);
		Run.NoErrors();
	}

	[Fact]
	public void AnEnemyEntersAndExecutesAndTheAllyFreesAndFollowsPlayerOne () {
		Run.Arena();
		Gate gate = GameObject.Find("Gate1").GetComponent<Gate>();
		gate.StartCoroutine(gate.SpawnEnemies(new float[] { 0.1f, 1, 0, 0, 0, 0, 0 }));
		Player entering = GM.enemies.Last.Value;
		Assert.Empty(GM.targetableEnemies);
		Assert.True(Run.Until(() => GM.targetableEnemies.Contains(entering), 3));
		entering.KillInstantly();

		Player player = GM.player1;
		player.Fall();
		Player executioner = Run.Enemy(1, player.transform.position + new Vector3(0.3f, 0, 0));
		Assert.True(player.pinned);
		Assert.True(Run.Until(() => !player.pinned, 6));
		Assert.False(player.dead);
		Assert.True(executioner.downCount > 0);

		executioner.KillInstantly();
		for (int i = 0; i < 6; i++) Host.Press("Run1");
		Host.Axis("Horizontal1", 1);
		Host.Seconds(1);
		Host.Axis("Horizontal1", 0);
		Host.Seconds(1);
		Assert.True(Vector2.Distance(player.transform.position, GM.player2.transform.position) < player.maxDistance);
		Run.NoErrors();
	}
}
