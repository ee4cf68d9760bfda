/*
 * Copies inspector-assigned sprite arrays into statics when Start runs, so Item constructors can
 * reach them without a scene reference.
 */
using UnityEngine;

public class ItemPool : MonoBehaviour {

	public Sprite[] _swordSprites;
	public Sprite[] _swordThrowSprites;
	public Sprite[] _shieldSpriteB;
	public Sprite[] _helmSpriteB;
	public Sprite[] _shieldSpriteG;
	public Sprite[] _helmSpriteG;
	public Sprite[] _modes;

	/// <summary>
	/// These stay null until Start copies them in, so Items must be built after that.
	/// </summary>
	public static Sprite[] swordSprites;
	public static Sprite[] swordThrowSprites;
	public static Sprite[] shieldSpritesB;
	public static Sprite[] helmSpritesB;
	public static Sprite[] shieldSpritesG;
	public static Sprite[] helmSpritesG;

	public static Sprite[] modes;

	void Start () {
		swordSprites = _swordSprites;
		swordThrowSprites = _swordThrowSprites;
		shieldSpritesB = _shieldSpriteB;
		helmSpritesB = _helmSpriteB;
		shieldSpritesG = _shieldSpriteG;
		helmSpritesG = _helmSpriteG;
		modes = _modes;
	}
}
