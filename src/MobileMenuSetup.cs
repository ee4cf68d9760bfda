/*
 * Mobile version of the menu. It disables itself when not on mobile and, once ready, starts a
 * single-player, non-keyboard game on any key press. It then loads GearScene, or TestScene behind
 * a loading overlay for a first game.
 */
using UnityEngine;
using System.Collections;

public class MobileMenuSetup : MonoBehaviour 
{
    public GameSetupVars vars;

    private bool readyForInput;

    public GameObject loadingOverlay;

    /// <summary>
    /// Startup input delay, cleared in Start when no FadeAfter object exists; holding any key also
    /// skips it.
    /// </summary>
    private float inputTimer = 3.4f;
    
	// Use this for initialization
	void Start () 
    {
        vars = FindObjectOfType<GameSetupVars>();

        if (!vars.isMobile)
        {
            gameObject.SetActive(false);
        }

        if (FindObjectOfType<FadeAfter>() == null)
        {
            inputTimer = 0.0f;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (vars == null)
        {
            vars = FindObjectOfType<GameSetupVars>();
        }

        //quit the game!
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        else if (Input.anyKeyDown && readyForInput)
        {
            // Escape is checked first, so that key quits instead of starting a game.
            vars.isMobile = true;
            vars.isKeyboard = false;
            vars.isSinglePlayer = true;

            if (PlayerPrefs.GetInt("PlayedGame", 0) == 1)
            {
                Application.LoadLevel("GearScene");
            }
            else
            { 
                StartCoroutine(LoadLevel());
            }
        }

        inputTimer -= Time.deltaTime;
        
        if (inputTimer < 0.0f || Input.anyKey)
        {
            readyForInput = true;
        }
	}

    /// <summary>
    /// Same sequence as MenuManager.LoadLevel.
    /// </summary>
    IEnumerator LoadLevel()
    {
        loadingOverlay.SetActive(true);

        yield return StartCoroutine(Auto.Wait(0.4f));
        // Saved after the wait, so a second press in it still finds a first game.
        PlayerPrefs.SetInt("PlayedGame", 1);
        Application.LoadLevel("TestScene");
    }
}
