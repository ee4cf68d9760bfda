/*
 * Drives one arrow-and-icon picker that chooses either a player's sword, shield or helm from the
 * unlocked items or, with playButton set, normal or hard mode. Start builds the list, restores the
 * saved choice into the player's StatManager and applies gear stats. targetItemIndex is a list
 * position, converted from saved ids by GetIndexOfItemID. Selecting writes both StatManager and
 * PlayerPrefs, then refreshes every gear picker so the equipped glows stay consistent between two
 * players, who may not hold the same item unless it is the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelection : MonoBehaviour {

	public SpriteRenderer leftArrow;
	public SpriteRenderer rightArrow;
	public SpriteRenderer icon;
	public SpriteRenderer equippedGlow;
	public ItemType itemType;
	public int playerNumber;
	public Color player1Colour;
	public Color player2Colour;
	public TouchButton leftButton;
	public TouchButton rightButton;

	public bool playButton;

	/// <summary>
	/// For gear, the unlocked items of itemType in id order; for the play button, the mode entries.
	/// </summary>
	private List<Item> items;
	/// <summary>
	/// A position in items, not an item id.
	/// </summary>
	private int targetItemIndex;
	private StatManager player1Stats;
	private StatManager player2Stats;

	// Use this for initialization
	void Start () {
		if(!playButton) {
			InventoryManager inv = FindObjectOfType<InventoryManager>();
			items = inv.GetUnlockedItemsOfType(itemType);

			player1Stats = GameObject.Find("Player1Stats").GetComponent<StatManager>();
			player2Stats = GameObject.Find("Player2Stats").GetComponent<StatManager>();

			// A saved id defaults to 0 when no key exists, and an id missing from the list maps to
			// index 0, the first item.
			if(playerNumber == 1 ) {
				if (itemType == ItemType.sword) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P1Sword", 0));
					player1Stats.currentSword = GetTargetItem();
				} else if (itemType == ItemType.shield) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P1Shield", 0));
					player1Stats.currentShield = GetTargetItem();
				} else if (itemType == ItemType.helm) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P1Helm", 0));
					player1Stats.currentHelm = GetTargetItem();
				}
				player1Stats.ApplyGearStats();
			} else if (playerNumber == 2 ) {
				if (itemType == ItemType.sword) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P2Sword", 0));
					player2Stats.currentSword = GetTargetItem();
				} else if (itemType == ItemType.shield) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P2Shield", 0));
					player2Stats.currentShield = GetTargetItem();
				} else if (itemType == ItemType.helm) {
					targetItemIndex = GetIndexOfItemID(PlayerPrefs.GetInt("P2Helm", 0));
					player2Stats.currentHelm = GetTargetItem();
				}
				player2Stats.ApplyGearStats();
			}
		} else {
			// setup for play button
			items = new List<Item>();
			items.Add(new Item(0, ItemType.mode, 1, "Normal Mode", "Play the game in regular mode" ));
			// Hard mode is listed only once unlocked; without it the saved mode index is ignored,
			// so it cannot point past the single entry.
			if (PlayerPrefsX.GetBool("HardmodeUnlocked", false)) {
				items.Add(new Item(1, ItemType.mode, 2, "Hard Mode", "Play the game in hard mode" ));
				targetItemIndex = PlayerPrefs.GetInt("CurrentModeIndex", 0);
			} else {
				targetItemIndex = 0;
			}

		}

		RefreshView();
	}


	/// <summary>
	/// Play button pickers are skipped, because their glow never depends on the other player.
	/// </summary>
	void RefreshAllViews() {
		ItemSelection[] allItemSelections = FindObjectsOfType<ItemSelection>();
		foreach (ItemSelection item in allItemSelections) {
			if (!item.playButton) {
				item.RefreshView();
			}
		}
	}

	public void RefreshView() {
		// Player 1's shields and helms use the B sprite; swords and player 2 use the G sprite.
		if (playerNumber == 1 && itemType != ItemType.sword) {
			icon.sprite = items[targetItemIndex].spriteB;
		} else {
			icon.sprite = items[targetItemIndex].spriteG;
		}
		equippedGlow.renderer.enabled = false;
		if (!playButton) {
			// Items are compared by reference, since Item defines no operator. The player's own
			// equipped item glows in their colour; an item held by the ally glows in the ally's
			// colour with the ally's sprite, except at index 0, which both may share.
			if (items[targetItemIndex] == CurrentEquippedItem()) {
				equippedGlow.renderer.enabled = true;
				if (playerNumber == 1) {
					equippedGlow.color = player1Colour;
				} else {
					equippedGlow.color = player2Colour;
				}
			} else if ( (items[targetItemIndex] == CurrentAllyItem() )
					&& targetItemIndex != 0 ) {
				equippedGlow.renderer.enabled = true;
				if (playerNumber == 1) {
					equippedGlow.color = player2Colour;
					icon.sprite = items[targetItemIndex].spriteG;
				} else {
					equippedGlow.color = player1Colour;
					icon.sprite = items[targetItemIndex].spriteB;
					if (itemType == ItemType.sword ) {
						icon.sprite = items[targetItemIndex].spriteG;
					}
				}
			}
		}
		DisplayArrows();
	}

	public void DisplayArrows() {
		if (targetItemIndex == 0) {
			leftArrow.renderer.enabled = false;
		} else {
			leftArrow.renderer.enabled = true;
		}
		// With a single item, both arrows are hidden.
		if (targetItemIndex == items.Count-1) {
			rightArrow.renderer.enabled = false;
		} else {
			rightArrow.renderer.enabled = true;
		}
	}

	public void MoveRight() {
		if (targetItemIndex < items.Count-1) {
			// Stopping running coroutines and resetting the scale keeps a quick second press from
			// stacking on an unfinished scale animation.
			StopAllCoroutines();
			icon.transform.localScale = Vector3.one;
			targetItemIndex++;
			RefreshView();
			// The mode picker saves its position on every move, so the choice persists without a
			// separate select.
			if (playButton) {
				PlayerPrefs.SetInt("CurrentModeIndex", targetItemIndex);
			}
			StartCoroutine(Auto.ScaleFrom(icon.transform, Vector3.one*1.6f, 0.5f, EaseType.ElasticOut));
		} else {

		}
	}

	public void MoveLeft() {
		if (targetItemIndex > 0) {
			StopAllCoroutines();
			icon.transform.localScale = Vector3.one;
			targetItemIndex--;
			RefreshView();
			if (playButton) {
				PlayerPrefs.SetInt("CurrentModeIndex", targetItemIndex);
			}
			StartCoroutine(Auto.ScaleFrom(icon.transform, Vector3.one*1.6f, 0.5f, EaseType.ElasticOut));
		} else {

		}
	}

	public bool SelectCurrentItem() {
		if (!playButton) {
			// Equipping is refused when the target is the ally's current item, unless it is the
			// first list entry, which both players may share.
			if (items[targetItemIndex] != CurrentAllyItem() || targetItemIndex == 0) {
				if (playerNumber == 1 ) {
					if (itemType == ItemType.sword) {
						player1Stats.currentSword = GetTargetItem();
						PlayerPrefs.SetInt("P1Sword", GetTargetItem().id);
					} else if (itemType == ItemType.shield) {
						player1Stats.currentShield = GetTargetItem();
						PlayerPrefs.SetInt("P1Shield", GetTargetItem().id);
					} else if (itemType == ItemType.helm) {
						player1Stats.currentHelm = GetTargetItem();
						PlayerPrefs.SetInt("P1Helm", GetTargetItem().id);
					}
				} else if (playerNumber == 2 ) {
					if (itemType == ItemType.sword) {
						player2Stats.currentSword = GetTargetItem();
						PlayerPrefs.SetInt("P2Sword", GetTargetItem().id);
					} else if (itemType == ItemType.shield) {
						player2Stats.currentShield = GetTargetItem();
						PlayerPrefs.SetInt("P2Shield", GetTargetItem().id);
					} else if (itemType == ItemType.helm) {
						player2Stats.currentHelm = GetTargetItem();
						PlayerPrefs.SetInt("P2Helm", GetTargetItem().id);
					}
				}
				// Every picker is refreshed and both players' stats are reapplied, since an equip
				// can change the ally picker's glow too.
				RefreshAllViews();
				player1Stats.ApplyGearStats();
				player2Stats.ApplyGearStats();
				// if the item was equipped, return true
				return true;
			}
		}
		// otherwise return false
		return false;
	}

	public void FocusSelectedItem() {
		if (!playButton) {
			// Gear pickers only: this jumps back to the equipped item, or to index 0 if its id is
			// not in the list.
			targetItemIndex = GetIndexOfItemID(CurrentEquippedItem().id);
			RefreshView();
		}
	}

	private int GetIndexOfItemID(int id) {
		int index = 0;
		foreach (Item item in items) {
			if (item.id == id) {
				return index;
			}
			index++;
		}
		// An unknown id falls back to the first item.
		return 0;
	}

	public Item GetTargetItem() {
		return items[targetItemIndex];
	}

	/// <summary>
	/// Returns null for a player number other than 1 or 2, or for the mode item type.
	/// </summary>
	private Item CurrentEquippedItem() {
		if (playerNumber == 1) {
			if (itemType == ItemType.sword) {
				return player1Stats.currentSword;
			} else if (itemType == ItemType.shield) {
				return player1Stats.currentShield;
			} else if (itemType == ItemType.helm) {
				return player1Stats.currentHelm;
			}
		} else if (playerNumber == 2) {
			if (itemType == ItemType.sword) {
				return player2Stats.currentSword;
			} else if (itemType == ItemType.shield) {
				return player2Stats.currentShield;
			} else if (itemType == ItemType.helm) {
				return player2Stats.currentHelm;
			}
		}
		return null;
	}

	/// <summary>
	/// Mirrors CurrentEquippedItem with the two players swapped.
	/// </summary>
	public Item CurrentAllyItem() {
		if (playerNumber == 2) {
			if (itemType == ItemType.sword) {
				return player1Stats.currentSword;
			} else if (itemType == ItemType.shield) {
				return player1Stats.currentShield;
			} else if (itemType == ItemType.helm) {
				return player1Stats.currentHelm;
			}
		} else if (playerNumber == 1) {
			if (itemType == ItemType.sword) {
				return player2Stats.currentSword;
			} else if (itemType == ItemType.shield) {
				return player2Stats.currentShield;
			} else if (itemType == ItemType.helm) {
				return player2Stats.currentHelm;
			}
		}
		return null;
	}
}
