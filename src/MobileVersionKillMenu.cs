/*
 * Same platform filter as MobileVersionKill, but reads isMobile from the assigned GameSetupVars
 * instead of GM, so vars must be set before Start.
 */
using UnityEngine;

public class MobileVersionKillMenu : MonoBehaviour 
{
    public GameSetupVars vars;

    public bool killNormal;
	// Use this for initialization
	void Start () 
    {
        if (vars.isMobile && !killNormal)
        {
            gameObject.SetActive(false);
        }
        else if (!vars.isMobile && killNormal)
        {
            gameObject.SetActive(false);
        }
	}
}
