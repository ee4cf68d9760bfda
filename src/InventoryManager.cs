/*
 * Tracks which of 16 swords, shields and helms are unlocked, saving each type as an int array
 * through PlayerPrefsX, and runs three mission slots whose rewards unlock gear. Start builds the
 * ordered mission table, may wipe saved progress, and loads or creates the unlock arrays. It then
 * applies a pending force unlock and finally restores the mission slots, so the arrays exist
 * before any lookup. Every unlock goes through UnlockItem, which saves the whole array at once,
 * while GetAllLockedItems groups ids into levels of five per type for random rewards. The static
 * unlock arrays and forceUnlock are shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryManager : Singleton<InventoryManager> {

	private const int MISSION_ACTIVE = 0;
	private const int MISSION_INACTIVE = -1;

	/// <summary>
	/// The index is the item id and the value 1 means unlocked; after Start each array holds 16
	/// entries and id 0 starts unlocked.
	/// </summary>
	[HideInInspector]
	public static int[] unlockedSwords;
	[HideInInspector]
	public static int[] unlockedShields;
	[HideInInspector]
	public static int[] unlockedHelms = null;

	/// <summary>
	/// When set in the inspector, Start skips the mission table and instead watches for the key
	/// sequences in CheatLoop and LockLoop.
	/// </summary>
	public bool cheatActive;
	/// <summary>
	/// Static, so a request raised by CheatLoop is still set when a later Start runs with
	/// cheatActive off; that Start wipes saved progress and then unlocks all gear and hard mode.
	/// </summary>
	public static bool forceUnlock;

	// find some better place to store these
	private Mission[] missions;
	/// <summary>
	/// The three live slots, with each index matching the saved keys Mission and MissionProgress
	/// followed by the slot number.
	/// </summary>
	public Mission[] currentMissions = new Mission[3];

	// Use this for initialization
	void Start () {

		// setup missions
		if (!cheatActive) {
			// Array order is the order GetNextMission hands out missions: the first qualifying
			// entry wins, and the noMoreMissions entry at the end qualifies whatever its reward.
			// Slots are saved as indexes into this array, so reordering it changes what saved
			// slots point to.
			missions = new Mission[] {
				// arranged in rarity (low -> high)
				new Mission(MissionType.kill, MissionScope.allTime, 2, StatManager.helms[1]),
				new Mission(MissionType.swordThrow, MissionScope.singleGame, 5, StatManager.shields[4]),

				new Mission(MissionType.kill, MissionScope.allTime, 60, StatManager.swords[1]),
				new Mission(MissionType.trip, MissionScope.allTime, 20, StatManager.swords[2]),
				new Mission(MissionType.noFallRound, MissionScope.allTime, 4, StatManager.shields[5]),
				new Mission(MissionType.save, MissionScope.singleGame, 3, StatManager.helms[5]),
				new Mission(MissionType.roundOneMinute, MissionScope.singleGame, 4, StatManager.swords[5]),
				new Mission(MissionType.kill, MissionScope.singleGame, 45, StatManager.shields[1]),
				new Mission(MissionType.killFrenzyExhasted, MissionScope.allTime, 3, StatManager.helms[3]),
				new Mission(MissionType.tripGiant, MissionScope.allTime, 3, StatManager.swords[4]),
				new Mission(MissionType.swordThrow, MissionScope.allTime, 30, StatManager.shields[3]),
				new Mission(MissionType.saveThrow, MissionScope.allTime, 3, StatManager.helms[2]),
				new Mission(MissionType.oneTripNumber, MissionScope.allTime, 3, StatManager.swords[3]),
				new Mission(MissionType.crit, MissionScope.allTime, 10, StatManager.shields[2]),
				new Mission(MissionType.throwKillNumber, MissionScope.allTime, 2, StatManager.helms[4]),

				new Mission(MissionType.kill, MissionScope.singleGame, 60, new Item(1, ItemType.mode, 2, "Hard Mode","You can now select hard mode\nfrom the gear menu")),
				
				new Mission(MissionType.kill, MissionScope.allTimeHard, 100, StatManager.swords[6]),
				new Mission(MissionType.throwGiant, MissionScope.allTimeHard, 10, StatManager.shields[6]),
				new Mission(MissionType.trip, MissionScope.singleGameHard, 20, StatManager.helms[6]),
				new Mission(MissionType.save, MissionScope.singleGameHard, 10, StatManager.swords[7]),
				new Mission(MissionType.swordThrow, MissionScope.allTimeHard, 100, StatManager.shields[7]),
				new Mission(MissionType.roundTwoMinutes, MissionScope.allTimeHard, 4, StatManager.helms[10]),
				new Mission(MissionType.killFrenzyExhasted, MissionScope.allTimeHard, 10, StatManager.swords[8]),
				new Mission(MissionType.noThrowRound, MissionScope.singleGameHard, 6, StatManager.shields[8]),
				new Mission(MissionType.oneTripNumber, MissionScope.singleGameHard, 6, StatManager.helms[8]),
				new Mission(MissionType.killsWhilePartnerDead, MissionScope.allTimeHard, 20, StatManager.swords[9]),
				new Mission(MissionType.fall, MissionScope.singleGameHard, 20, StatManager.shields[9]),
				new Mission(MissionType.tripGiant, MissionScope.singleGameHard, 5, StatManager.helms[9]),
				
				new Mission(MissionType.trip, MissionScope.allTimeHard, 100, StatManager.swords[10]),
				new Mission(MissionType.swordThrow, MissionScope.singleGameHard, 15, StatManager.shields[10]),
				new Mission(MissionType.noFallRound, MissionScope.singleGameHard, 3, StatManager.helms[7]),
				new Mission(MissionType.saveThrow, MissionScope.allTimeHard, 15, StatManager.shields[14]),
				new Mission(MissionType.kill, MissionScope.singleGameHard, 100, StatManager.helms[13]),
				new Mission(MissionType.throwGiant, MissionScope.singleGameHard, 8, StatManager.shields[15]),
				new Mission(MissionType.killsWhilePartnerDead, MissionScope.singleGameHard, 10, StatManager.swords[14]),
				new Mission(MissionType.roundTwoMinutes, MissionScope.allTimeHard, 5, StatManager.swords[12]),
				new Mission(MissionType.crit, MissionScope.singleGameHard, 35, StatManager.shields[13]),
				new Mission(MissionType.tripGiant, MissionScope.allTimeHard, 40, StatManager.helms[15]),

				new Mission(MissionType.swordThrow, MissionScope.singleGameHard, 40, StatManager.shields[12]),
				new Mission(MissionType.noFallRound, MissionScope.singleGameHard, 5, StatManager.helms[11]),
				new Mission(MissionType.oneTripNumber, MissionScope.singleGameHard, 10, StatManager.swords[13]),
				new Mission(MissionType.noThrowRound, MissionScope.singleGameHard, 8, StatManager.helms[14]),
				new Mission(MissionType.fall, MissionScope.singleGameHard, 30, StatManager.swords[11]),
				new Mission(MissionType.throwKillNumber, MissionScope.allTimeHard, 8, StatManager.shields[11]),
				new Mission(MissionType.trip, MissionScope.singleGameHard, 50, StatManager.swords[15]),
				new Mission(MissionType.kill, MissionScope.allTime, 200, StatManager.helms[15]),	
				new Mission(MissionType.noMoreMissions, MissionScope.allTime, 50, StatManager.helms[12])
			};
		}

		// start the cheat coroutine
		if (cheatActive) {
			// Both loops run for the life of this object; with cheatActive on, missions and
			// currentMissions are never filled, because SetupMissions is skipped below.
			StartCoroutine(CheatLoop());
			StartCoroutine(LockLoop());
		} else {
			// Wiping prefs before the load below means the arrays read back are the fresh ones
			// with only id 0 unlocked.
			if (forceUnlock) {
				ClearPlayersPrefs();
			}
		}

		
		// A stored array is accepted only at exactly 16 entries, one per id. Any other length is
		// replaced by all zeros with id 0 unlocked and saved straight back, so lookups by ids 0 to
		// 15 stay in range.
		if (PlayerPrefsX.GetIntArray("UnlockedSwords").Length == 16) {
			unlockedSwords = PlayerPrefsX.GetIntArray("UnlockedSwords");
		} else {
			unlockedSwords = new int[16];
			unlockedSwords.Initialize();
			unlockedSwords[0] = 1;
			PlayerPrefsX.SetIntArray("UnlockedSwords", unlockedSwords);
		}

		if (PlayerPrefsX.GetIntArray("UnlockedHelms").Length == 16) {
			unlockedHelms = PlayerPrefsX.GetIntArray("UnlockedHelms");
		} else {
			unlockedHelms = new int[16];
			unlockedHelms.Initialize();
			unlockedHelms[0] = 1;
			PlayerPrefsX.SetIntArray("UnlockedHelms", unlockedHelms);
		}

		if (PlayerPrefsX.GetIntArray("UnlockedShields").Length == 16) {
			unlockedShields = PlayerPrefsX.GetIntArray("UnlockedShields");
		} else {
			unlockedShields = new int[16];
			unlockedShields.Initialize();
			unlockedShields[0] = 1;
			PlayerPrefsX.SetIntArray("UnlockedShields", unlockedShields);
		}

		// if the cheat has been activated, unlocked everything
		if (!cheatActive && forceUnlock) {
			// Each level holds 15 items (five ids for each of three types), and each call picks
			// from those still locked. So 15 calls empty level 1, and the same holds for levels 2
			// and 3, leaving ids 1 to 15 unlocked for every type. Level 0 then sets the hard mode
			// flag, and clearing forceUnlock makes this run once.
			for (int i = 0; i < 15; i++) {
				UnlockRandomItem(1);
			}
			for (int i = 0; i < 15; i++) {
				UnlockRandomItem(2);
			}
			for (int i = 0; i < 15; i++) {
				UnlockRandomItem(3);
			}
			UnlockRandomItem(0);
			forceUnlock = false;
		}

		// get missions from player prefs
		if (!cheatActive) {
			// Runs last because GetNextMission checks rewards against the unlock arrays loaded
			// above.
			SetupMissions();
		}

	}

	void Update () {
	}



	/// <summary>
	/// Level 0 always unlocks hard mode. Levels 1 to 3 pick one locked item at random, from a lower
	/// level once theirs are all unlocked, and null comes back once nothing is left to pick.
	/// </summary>
	public Item UnlockRandomItem(int rewardLevel) {
		ArrayList allItems = GetAllLockedItems(rewardLevel);
		// The locked list is built before this check, but level 0 never uses it; for level 0 it is
		// empty anyway, since the level loop starts below its lowest bound.
		if ( rewardLevel == 0 ) {
			PlayerPrefsX.SetBool("HardmodeUnlocked", true);
			return new Item(1, ItemType.mode, 2, "Hard Mode", "You can now select hard mode\nfrom the gear menu");
		} else if ( allItems.Count > 0 ) {
			// get a random reward
			int r = Random.Range(0, allItems.Count);
			UnlockItem((Item)allItems[r]);
			return (Item)allItems[r];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Level n covers ids (n-1)*5+1 to n*5 for each type, so level 2 checks ids 6 to 10. While the
	/// list is empty the outer loop moves down a level, to lowest at the least.
	/// </summary>
	private ArrayList GetAllLockedItems(int level, int lowest = 1) {
		// The loop condition re-checks Count before each level, so items come from one level only:
		// the first one, counting down from level, that has anything locked.
		ArrayList allLockedItems = new ArrayList();
		// move down in rank until something is locked
		for (int i = level; allLockedItems.Count == 0 && i >= lowest; i--) {
			// add locked swords
			for (int j = 0; j < 5; j++) {
				// Worked example: level 3 with j = 4 gives 4 + (3-1)*5 + 1 = 15, the top id, and
				// level 1 with j = 0 gives 1. Id 0 belongs to no level and is never handed out as
				// a reward.
				if (!IsItemUnlocked(ItemType.sword, j + (i-1)*5 + 1)) {
					allLockedItems.Add(StatManager.swords[j + (i-1)*5 + 1]);
				}
			}
			// add locked shields
			for (int j = 0; j < 5; j++) {
				if (!IsItemUnlocked(ItemType.shield, j + (i-1)*5 + 1)) {
					allLockedItems.Add(StatManager.shields[j + (i-1)*5 + 1]);
				}
			}
			// add locked helms
			for (int j = 0; j < 5; j++) {
				if (!IsItemUnlocked(ItemType.helm, j + (i-1)*5 + 1)) {
					allLockedItems.Add(StatManager.helms[j + (i-1)*5 + 1]);
				}
			}
		}
		return allLockedItems;
	}

	/// <summary>
	/// Gear ids index the 16-entry arrays, so they must be 0 to 15 and Start must have loaded the
	/// arrays first. A mode item ignores its id and reads the shared hard mode flag, and any other
	/// type counts as locked.
	/// </summary>
	private bool IsItemUnlocked(ItemType type, int id) {
		if (ItemType.sword == type) {
			return unlockedSwords[id] == 1;
		} else if (ItemType.shield == type) {
			return unlockedShields[id] == 1;
		} else if (ItemType.helm == type) {
			return unlockedHelms[id] == 1;
		}
		else if (ItemType.mode == type)
		{			
			return PlayerPrefsX.GetBool("HardmodeUnlocked");			
		}
		return false;
	}

	/// <summary>
	/// Each unlock writes the whole array for that type back to PlayerPrefsX at once, so the change
	/// is saved immediately.
	/// </summary>
	private void UnlockItem(Item i) {
		if (ItemType.sword == i.type) {
			unlockedSwords[i.id] = 1;
			PlayerPrefsX.SetIntArray("UnlockedSwords", unlockedSwords);
		} else if (ItemType.shield == i.type) {
			unlockedShields[i.id] = 1;
			PlayerPrefsX.SetIntArray("UnlockedShields", unlockedShields);
		} else if (ItemType.helm == i.type) {
			unlockedHelms[i.id] = 1;
			PlayerPrefsX.SetIntArray("UnlockedHelms", unlockedHelms);
		} else if (ItemType.mode == i.type) {
			PlayerPrefsX.SetBool("HardmodeUnlocked", true);
		}
	}

	/// <summary>
	/// Resets to first-run state: only id 0 of each type unlocked, hard mode locked, both players
	/// on id 0 gear, the mode picker on its first entry, and the slots on missions 0, 1 and 2 with
	/// no progress. The static arrays are replaced as well, so memory and saved data agree.
	/// </summary>
	private void ClearPlayersPrefs() {
		unlockedShields = new int[16];
		unlockedShields.Initialize();
		unlockedShields[0] = 1;
		PlayerPrefsX.SetIntArray("UnlockedShields", unlockedShields);
		unlockedSwords = new int[16];
		unlockedSwords.Initialize();
		unlockedSwords[0] = 1;
		PlayerPrefsX.SetIntArray("UnlockedSwords", unlockedSwords);
		unlockedHelms = new int[16];
		unlockedHelms.Initialize();
		unlockedHelms[0] = 1;
		PlayerPrefsX.SetIntArray("UnlockedHelms", unlockedHelms);
		PlayerPrefsX.SetBool("HardmodeUnlocked", false);
		PlayerPrefs.SetInt("P1Sword", 0);
		PlayerPrefs.SetInt("P1Helm", 0);
		PlayerPrefs.SetInt("P1Shield", 0);
		PlayerPrefs.SetInt("P2Sword", 0);
		PlayerPrefs.SetInt("P2Helm", 0);
		PlayerPrefs.SetInt("P2Shield", 0);
		PlayerPrefs.SetInt("CurrentModeIndex", 0);
		PlayerPrefs.SetInt("Mission0", 0);
		PlayerPrefs.SetInt("Mission1", 1);
		PlayerPrefs.SetInt("Mission2", 2);
		PlayerPrefs.SetInt("MissionProgress0", 0);
		PlayerPrefs.SetInt("MissionProgress1", 0);
		PlayerPrefs.SetInt("MissionProgress2", 0);
	}

	public int NumberOfItemsUnlockedByRarity(int level) {
		// Fifteen is the 16 ids minus the always-unlocked id 0. Five ids per type per level means
		// the result counts the items found across all three types. Only this level is scanned.
		return (16-1)-GetAllLockedItems(level, level).Count;
	}

	/// <summary>
	/// Scans ids 0 to 15 in order, so the list follows id order, and list positions differ from ids
	/// whenever an id is locked. For ItemType.mode the flag check may pass, but no branch adds
	/// anything, so the list comes back empty.
	/// </summary>
	public List<Item> GetUnlockedItemsOfType(ItemType type) {
		List<Item> unlockedItems = new List<Item>();
		for (int i = 0; i < 16; i++) {
			if (IsItemUnlocked(type,i)) {
				if (type == ItemType.sword) {
					unlockedItems.Add(StatManager.swords[i]);
				} else if (type == ItemType.helm) {
					unlockedItems.Add(StatManager.helms[i]);
				} else if (type == ItemType.shield) {
					unlockedItems.Add(StatManager.shields[i]);
				}
			}
		}
		return unlockedItems;
	}

	/// <summary>
	/// Counts presses of U, checking once per short wait, and other keys neither count nor reset
	/// the tally. After the fifth press it only raises the static forceUnlock, which takes effect
	/// when Start next runs with cheatActive off.
	/// </summary>
	IEnumerator CheatLoop() {
		int cheatPressed = 0;
	    while(cheatPressed < 5) {
			if (Input.GetKeyDown(KeyCode.U)) {
	            cheatPressed++;
	        } else if (Input.anyKeyDown) {
	        }
	        yield return StartCoroutine(Auto.Wait(0.0001f));
	    }
	    forceUnlock = true;
	}

	// for debugging
	IEnumerator LockLoop() {
		// Unlike CheatLoop, five presses of L wipe saved progress straight away through
		// ClearPlayersPrefs.
		int lockPressed = 0;
	    while(lockPressed < 5) {
			if (Input.GetKeyDown(KeyCode.L)) {
	            lockPressed++;
	        } else if (Input.anyKeyDown) {
	        }
	        yield return StartCoroutine(Auto.Wait(0.0001f));
	    }
	    ClearPlayersPrefs();
	}

	/// <summary>
	/// slot must be 0 to 2. The reward is unlocked before GetNextMission runs, so the finished
	/// mission now has an unlocked reward and is not picked again. The new table index and zero
	/// progress are then saved under this slot's keys.
	/// </summary>
	public void CompleteMissionSlot(int slot) {
		UnlockItem(currentMissions[slot].reward);
		int newMission = GetNextMission();
		PlayerPrefs.SetInt("Mission"+slot, newMission);
		PlayerPrefs.SetInt("MissionProgress"+slot, 0);
		currentMissions[slot] = missions[newMission];
		currentMissions[slot].progress = 0;
	}

	/// <summary>
	/// Reads the saved table index, not currentMissions; a slot with no saved key reads as 0, the
	/// PlayerPrefs default.
	/// </summary>
	public int CurrentMissionIdSlot(int slot) {
		return PlayerPrefs.GetInt("Mission"+slot);
	}

	// resets progress of single game missions
	// and saves the progress of all other missions
	public void EndLevelMissions() {
		// Needs all three slots filled by SetupMissions; the hard single-game scope is reset along
		// with the normal one.
		for (int i = 0; i <= 2; i++) {
			if (currentMissions[i].scope == MissionScope.singleGame || currentMissions[i].scope == MissionScope.singleGameHard) {
				// reset progress
				currentMissions[i].progress = 0;
				PlayerPrefs.SetInt("MissionProgress"+i, 0);
			} else {
				// save mission progress
				PlayerPrefs.SetInt("MissionProgress"+i, currentMissions[i].progress);
			}
		}
	}

	/// <summary>
	/// Scans the table from the start and returns the first mission whose reward is locked and
	/// whose progress is below zero, or the noMoreMissions entry, whichever comes first. If nothing
	/// matches, index has run one past the end, and index - 1 gives the last entry.
	/// </summary>
	private int GetNextMission() {
		int index = 0;
		foreach (Mission m in missions ) {
			if ( 	// not already unlocked and not active
				( 	!IsItemUnlocked(m.reward.type, m.reward.id)
					 && m.progress < 0 )
				|| m.type == MissionType.noMoreMissions) 
			{
				return index;
			}
			index++;
		}
		return index-1;
	}

	private void SetupMissions() {
		for (int i = 0; i <= 2; i++) {
			// A slot with no saved mission key is treated as new and gets the next open mission.
			// Otherwise the saved index and progress are restored, with progress defaulting to 0
			// when its key is absent.
			if (!PlayerPrefs.HasKey("Mission"+i)) {
				int newMission = GetNextMission();
				PlayerPrefs.SetInt("MissionProgress"+i, 0);
				PlayerPrefs.SetInt("Mission"+i, newMission);
				currentMissions[i] = missions[newMission];
				currentMissions[i].progress = 0;
			} else {
				currentMissions[i] = missions[PlayerPrefs.GetInt("Mission"+i)];
				currentMissions[i].progress = PlayerPrefs.GetInt("MissionProgress"+i,0);
			}
		}
	}

}
