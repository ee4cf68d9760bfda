/*
 * Shows an item on the matching sword, shield or helm renderer of one player's model.
 */
using UnityEngine;

public class ItemModelView : MonoBehaviour {

	public SpriteRenderer sword;
	public SpriteRenderer shield;
	public SpriteRenderer helm;
	public int playerNumber;

	public void DisplayItem(Item item) {
		SpriteRenderer itemSprite = null;
		if (ItemType.helm == item.type) {
			itemSprite = helm;
		} else if (ItemType.sword == item.type) {
			itemSprite = sword;
		} else if (ItemType.shield == item.type) {
			itemSprite = shield;
		}

		// Player 1 always uses spriteB; any other player uses spriteG, except for swords, which
		// use spriteB for both.
		if (playerNumber == 1) {
			itemSprite.sprite = item.spriteB;
		} else {
			itemSprite.sprite = item.spriteG;
 			if (item.type == ItemType.sword) {
 				itemSprite.sprite = item.spriteB;
 			}
		}
	}
}
