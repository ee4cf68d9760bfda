/*
 * Disables its object at start unless killNormal equals GM.isMobile, so killNormal objects show
 * only on mobile.
 */
using UnityEngine;

public class MobileVersionKill : MonoBehaviour 
{
    public bool killNormal;
	// Use this for initialization
	void Start () 
    {
        if (GM.isMobile && !killNormal)
        {
            gameObject.SetActive(false);
        }
        else if (!GM.isMobile && killNormal)
        {
            gameObject.SetActive(false);
        }
	}
}
