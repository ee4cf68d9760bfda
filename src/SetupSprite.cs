/*
 * At start, swaps this object's sprite for controllerSprite unless GM.isKeyboardGame is set.
 */
using UnityEngine;

public class SetupSprite : MonoBehaviour {

	public Sprite controllerSprite;


	// Use this for initialization
	void Start () {
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		
		if(!GM.isKeyboardGame) {
			sr.sprite = controllerSprite;
		}
	}
}
