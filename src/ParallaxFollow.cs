using UnityEngine;

public class ParallaxFollow : MonoBehaviour 
{
    public Transform target;

    public Vector2 ratio;
    public Vector2 offset;
	
    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
        // Each axis is target × ratio + offset. A ratio of 0.5 moves half as far as the target.
        // The object keeps its own z.
        transform.position = new Vector3(target.position.x * ratio.x + offset.x, target.position.y * ratio.y + offset.y, transform.localPosition.z);
    }
}
