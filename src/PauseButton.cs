/*
 * Places a pause button near the top-right of the view and, each frame, reads touch buttons, keys
 * and input buttons to pause, resume or quit the round. Pausing sets the shared GM.gamePaused
 * flag, pauses TimeManager, shows the pause screen and refreshes the missions text; resuming
 * reverses these steps. Quitting resumes first and then kills each living player.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Triggers the pause function and button
/// </summary>
public class PauseButton : MonoBehaviour
{
    public GameObject pauseScreen;
    public MissionsPanel missionsPanel;
    public TouchButton resumeButton;
    public TouchButton mainMenuButton;
    public ResultsPanel resultsPanel;
    public CNJoystick joystick;
    float pauseTimer;
    // Start is called before the first frame update
    void Start()
    {
        Vector3 pos;
        // Viewport (0.95, 0.95) is 95% across and 95% up the camera view; z is then zeroed to keep
        // the button on the z = 0 plane.
        pos = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.95f, 0));
        pos.z = 0;
        transform.position = pos;
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time, so the timer counts real time regardless of the time scale.
        if (GM.gamePaused)
            pauseTimer += Time.unscaledDeltaTime;

        // Checked first, so while paused these inputs quit rather than resume.
        if ((Input.GetKeyDown(KeyCode.Q) || Input.GetButtonDown("Execute1") || Input.GetButtonDown("Execute2") || Input.GetButtonDown("KExecute1") || mainMenuButton.ButtonReleased)
            && GM.gamePaused)
        {
            UnPause();

            if (!GM.player1.dead)
                GM.player1.KillInstantly(false);
            if (!GM.player2.dead)
                GM.player2.KillInstantly(false);
        }
        else if ((GetComponent<TouchButton>().ButtonReleased ||
            Input.GetKeyDown(KeyCode.Escape)
            || Input.GetButtonDown("Start1"))
            && !GM.gamePaused && !resultsPanel.gameObject.activeSelf)
        {
            Pause();
        }
        else if (Input.GetKeyDown(KeyCode.Return)
            || Input.GetKeyDown(KeyCode.Escape)
            || Input.GetButtonDown("Start1")
            || resumeButton.ButtonReleased
            || Input.GetButtonDown("Run1") || Input.GetButtonDown("Run2") || Input.GetButtonDown("KRun1"))
        {
            // Escape and Start1 also pause, so this half-second gate blocks a resume within 0.5
            // seconds of pausing.
            if (GM.gamePaused && pauseTimer > .5f)
                UnPause();
        }
    }

    void UnPause()
    {
        GM.gamePaused = false;
        TimeManager.Instance.Resume();
        pauseScreen.SetActive(false);
        if (GM.isMobile)
            joystick.enabled = true;
    }

    void Pause()
    {
        GM.gamePaused = true;
        TimeManager.Instance.Pause();
        pauseTimer = 0;
        pauseScreen.SetActive(true);
        missionsPanel.RefreshText();
        if (GM.isMobile)
            joystick.enabled = false;
    }

}
