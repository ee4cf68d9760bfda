using UnityEngine;

/// <summary>
/// Holds links to the neighbouring options. Action does nothing.
/// </summary>
public class MenuOption : MonoBehaviour 
{
    public MenuOption up, down;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void Action()
    {

    }
}
