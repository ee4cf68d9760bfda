/*
 * Holds one reward, either gear or a game mode, with its id, rank, text and two sprite variants
 * that the constructor looks up by id in the static ItemPool arrays, so ItemPool.Start must run
 * first.
 */
using UnityEngine;

public class Item {
	public int id;
	public ItemType type;
	public int rank;
	public string name;
	public string description;
	public Sprite spriteG;
	public Sprite spriteB;

	public Item(int id, ItemType type, int rank, string name, string description) {
		this.id = id;
		this.type = type;
		this.rank = rank;
		this.name = name;
		this.description = description;
		// Swords pair their normal sprite with a throw sprite; modes use one sprite for both.
		if (ItemType.sword == type) {
			spriteB = ItemPool.swordSprites[id];
			spriteG = ItemPool.swordThrowSprites[id];
		} else if (ItemType.shield == type) {
			spriteB = ItemPool.shieldSpritesB[id];
			spriteG = ItemPool.shieldSpritesG[id];
		} else if (ItemType.helm == type) {
			spriteB = ItemPool.helmSpritesB[id];
			spriteG = ItemPool.helmSpritesG[id];
		} else if (ItemType.mode == type) {
			spriteB = ItemPool.modes[id];
			spriteG = ItemPool.modes[id];
		}
	}
}
