/*
 * Fills a detail panel for one item: its sprite, its name tinted by rarity, its description and,
 * for gear, an equipped note.
 */
using UnityEngine;

public class ItemDetailView : MonoBehaviour {

	public SpriteRenderer sprite;
	public TextMesh nameText;
	public TextMesh descText;
	public TextMesh equippedText;
	public Sprite normalModeSprite;
	public Sprite hardModeSprite;
	public Color[] rarityColours;

	private GameSetupVars setup;

	void Start () {
		setup = GameObject.FindObjectOfType<GameSetupVars>();
	}
	
	public void DisplayItem(Item item, int playerNum, bool equipped = false) {
		if (item.type != ItemType.mode) {
			// Player 1 sees the B sprite for shields and helms; swords, and all of player 2's
			// items, use the G sprite.
			if (playerNum == 1 && item.type != ItemType.sword) {
				sprite.sprite = item.spriteB;
			} else {
				sprite.sprite = item.spriteG;
			}
			if (equipped) {
				equippedText.renderer.enabled = true;
				// The note names the other side: a panel for player 1 reports the second player or
				// the AI, depending on the setup found in Start.
				if (playerNum == 1) {
					if (!setup.isSinglePlayer) {
						equippedText.text = "Currently Equipped by Player 2";
					} else {
						equippedText.text = "Currently Equipped by AI";
					}
				} else {
					if (!setup.isSinglePlayer) {
						equippedText.text = "Currently Equipped by Player 1";
					} else {
						equippedText.text = "Currently Equipped by Player";
					}
				}
			} else {
				equippedText.renderer.enabled = false;
			}
		} else {
			if (item.id == 0) {
				sprite.sprite = normalModeSprite;
			} else {
				sprite.sprite = hardModeSprite;
			}
		}
		nameText.text = item.name;
		// rank indexes rarityColours, so the array needs an entry for every rank in use.
		nameText.color = rarityColours[item.rank];
		descText.text = item.description;
	}
}
