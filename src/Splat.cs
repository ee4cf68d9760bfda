/*
 * At start, gives this sprite a random image from splats and, if applyOffset is set, nudges it by
 * a random point inside the unit circle; it is then moved 0.65 down in every case.
 */
using UnityEngine;

public class Splat : MonoBehaviour {

	public Sprite[] splats;
	public bool applyOffset = true;
	
	// Use this for initialization
	void Start () {
		int i = Random.Range(0, splats.Length);
		
		GetComponent<SpriteRenderer>().sprite = splats[i];
		
		if(applyOffset) {
			Vector2 offset = Random.insideUnitCircle;
			
			transform.position = new Vector3(transform.position.x + offset.x, transform.position.y + offset.y, transform.position.z);
		}
		
		transform.position += new Vector3(0, -0.65f, 0);
 	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
