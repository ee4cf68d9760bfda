/*
 * Drives the desktop main menu. Entries 1–3 are dimmed and made unreachable according to the
 * connected joystick count. Keyboard, analog stick and mouse or touch move a selection marker, and
 * confirming stores player count and input type in GameSetupVars before loading a scene. Input is
 * ignored until a startup timer runs out or a key is held, and the component disables itself on
 * mobile.
 */
using UnityEngine;
using System.Collections;

public class MenuManager : MonoBehaviour 
{
    public GameObject loadingOverlay;

    public Transform[] menuItems;

    public Transform selection;

    /// <summary>
    /// Stick travel needed to move, the dead zone that re-arms immediate movement, and the repeat
    /// delay while the stick is held.
    /// </summary>
    private float moveThreshold = 0.6f;
    private float resetThreshold = 0.2f;
    private float analogTimerMax = 0.3f;

    private int currentMenuPos;

    /// <summary>
    /// Delay before the menu accepts input; Start sets it to zero when no FadeAfter object exists.
    /// </summary>
    private float inputTimer = 5.9f;

    private GameSetupVars vars;

     private float analogTimer;
    private bool readyForInput;

    public AudioSource audioClip;

	// Use this for initialization
	void Start () 
    {
        Screen.showCursor = false;

        vars = FindObjectOfType<GameSetupVars>();

        if (vars.isMobile)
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
        if(vars == null)
        {
            vars = FindObjectOfType<GameSetupVars>();
        }
        int joysticks = Input.GetJoystickNames().Length;

        // No joystick dims entries 1–3 to half alpha, one joystick enables entries 1 and 2, and
        // two enable all three. Three or more leave the colours as they were.
        if (joysticks == 0)
        {
            menuItems[1].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 0.5f);
            menuItems[2].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 0.5f);
            menuItems[3].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 0.5f);
        }
        else if (joysticks == 1)
        {
            menuItems[1].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 1);
            menuItems[2].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 1);
            menuItems[3].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 0.5f);
        }
        else if (joysticks == 2)
        {
            menuItems[1].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 1);
            menuItems[2].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 1);
            menuItems[3].GetComponentInChildren<TextMesh>().color = new Color(1, 1, 1, 1);
        }

        if (readyForInput)
        {
            //this handles all analog input for the menu
            analogTimer -= Time.deltaTime;
            bool up = false;
            bool down = false;

            // Arrow keys move on every press, while the stick moves only once analogTimer has run
            // out; each move restarts the 0.3 s repeat delay.
            if (Input.GetKeyDown(KeyCode.UpArrow) ||  (Input.GetAxisRaw("Vertical") > moveThreshold && analogTimer < 0))
            {
                up = true;
                analogTimer = analogTimerMax;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow) || (Input.GetAxisRaw("Vertical") < -moveThreshold && analogTimer < 0))
            {
                down = true;
                analogTimer = analogTimerMax;
            }

            // Bringing the stick back inside ±0.2 clears the delay, so the next push moves at
            // once.
            if (Input.GetAxisRaw("Vertical") > -resetThreshold && Input.GetAxisRaw("Vertical") < resetThreshold)
            {
                analogTimer = 0;
            }

            //move based on input
            if (up == true)
            {
                currentMenuPos -= 1;
                audioClip.Play();
            }
            else if (down == true)
            {
                currentMenuPos += 1;
                audioClip.Play();
            }

            // With no controllers only entry 0 is allowed. Otherwise the top index is joysticks +
            // 1, so 1 controller gives 2, up to the last entry.
            int max = Mathf.Min(joysticks + 1, menuItems.Length - 1);

            if (joysticks == 0)
            {
                max = 0;
            }

            // Clamping after the move keeps the cursor on an enabled entry; e.g. moving down from
            // 2 with one joystick stays at 2.
            currentMenuPos = Mathf.Clamp(currentMenuPos, 0, max);

            bool touchNav = false;

            int i = 0;
            //mouse nav
            foreach (Transform menuItem in menuItems)
            {
                // Only enabled entries react to the pointer. Hovering selects an entry, and a
                // release on any of them confirms the current selection.
                if (i <= max)
                {
                    if (menuItem.GetComponent<TouchButton>().MouseOver)
                    {
                        currentMenuPos = i;
                    }

                    if (menuItem.GetComponent<TouchButton>().ButtonReleased)
                    {
                        touchNav = true;
                    }
                }

                i++;
            }

            selection.position = menuItems[currentMenuPos].position;

            //goto stuff
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Run1") || Input.GetButtonDown("Run2") || Input.GetButtonDown("KRun1") || touchNav)
            {
                // Entry 0 is keyboard single player. Entries 1–3 are controller single player,
                // keyboard two-player and controller two-player, and all three go to GearScene.
                if (currentMenuPos == 0)
                {
                    vars.isKeyboard = true;
                    vars.isSinglePlayer = true;

                    // Only entry 0 checks PlayedGame; a first game goes through LoadLevel to
                    // TestScene instead.
                    if (PlayerPrefs.GetInt("PlayedGame", 0) == 1)
                    {
                        Application.LoadLevel("GearScene");
                    }
                    else
                    {
                        StartCoroutine(LoadLevel());
                    }
                }
                else if (currentMenuPos == 1)
                {
                    vars.isKeyboard = false;
                    vars.isSinglePlayer = true;
                    Application.LoadLevel("GearScene");
                }
                else if (currentMenuPos == 2)
                {
                    vars.isKeyboard = true;
                    vars.isSinglePlayer = false;
                    Application.LoadLevel("GearScene");
                }
                else if (currentMenuPos == 3)
                {
                    vars.isKeyboard = false;
                    vars.isSinglePlayer = false;
                    Application.LoadLevel("GearScene");
                }
            }
        }

        //quit the game!
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits whether or not input is ready yet.
            Application.Quit();
        }

        inputTimer -= Time.deltaTime;

        // Holding any key skips the rest of the startup delay.
        if (inputTimer < 0.0f || Input.anyKey)
        {
            readyForInput = true;
        }
	}

    /// <summary>
    /// Shows the loading overlay, waits 0.4 s, marks the game as played and loads TestScene.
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
