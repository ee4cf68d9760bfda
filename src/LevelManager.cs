/*
 * Runs the round loop of a match. After an opening input wait, it checks each frame whether the
 * level is cleared, then plays a transition that updates round-based missions and fills four
 * per-gate float arrays. Each Gate's SpawnEnemies coroutine consumes one of those arrays. Normal
 * mode uses fixed tables for round indexes 0–9; later rounds, and every hard-mode round, pick one
 * of eleven scenarios and scale it by a difficulty that grows with the round. The flags started,
 * levelStarting and gameOver gate Update so that a transition or the game-over sequence is not
 * started twice.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : Singleton<LevelManager> {

    public TextMesh roundText;

    public Gate gateOne, gateTwo, gateThree, gateFour;

    public ResultsPanel resultsPanel;

    /// <summary>
    /// True from the first step of LevelTransition until its spawn step is done, which keeps Update
    /// from starting a second transition during the two-second banner wait.
    /// </summary>
    private bool levelStarting;
    /// <summary>
    /// Set on the first step of GameOver and never cleared here, so the game-over coroutine runs
    /// once and no further round transitions start.
    /// </summary>
    private bool gameOver;

    public TextMesh highScoreText;

    /// <summary>
    /// Each gate array holds seven entries: entry 0 is divided by a time modifier in
    /// ScenarioCreater and entries 1–6 are multiplied by difficulty. The arrays are replaced
    /// wholesale for every round and then handed to the matching gate.
    /// </summary>
    private float[] gateOneArray = new float[7];
    private float[] gateTwoArray = new float[7];
    private float[] gateThreeArray = new float[7];
    private float[] gateFourArray = new float[7];

    /// <summary>
    /// Added to entry 0 of every gate array on mobile, but only for rounds built by
    /// ScenarioCreater, not the fixed tables.
    /// </summary>
    private float mobileTimeModifier = 1;

    /// <summary>
    /// Zero-based index of the next round to spawn, so the banner shows it plus one.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Random shift of 0–9 (the int overload of Random.Range excludes its upper bound), added to
    /// currentLevel before the modulo 11 so the scenario order differs between games.
    /// </summary>
    private int levelOffset;

    /// <summary>
    /// Set by ShowTutBanners after the first player input; no round transition can start before it.
    /// </summary>
    public bool started;

    public GameObject missionsPanel;

	void Start () 
    {
        levelOffset = Random.Range(0, 10);

        // The opening wait runs as a coroutine so Update keeps running while it waits for input.
        StartCoroutine(ShowTutBanners());
	}

    void Update()
    {
        // goal is the number of players currently in GM.enemies. The level counts as cleared when
        // the list holds exactly that many entries, e.g. both players listed and 2 entries in
        // total, or one player listed and 1 entry.
        int goal = 2;
        if (!GM.enemies.Contains(GM.player1))
        {
            goal -= 1;
        }
        if (!GM.enemies.Contains(GM.player2))
        {
            goal -= 1;
        }

        // Both players must be dead. Because GameOver sets gameOver before its first yield, this
        // cannot fire again on the next frame.
        if (GM.player1.dead && GM.player2.dead && !gameOver)
        {
            StartCoroutine(GameOver());
        }

        // All four gates must also be closed, and levelStarting stops a second transition while
        // one is still waiting.
        if(GM.enemies.Count == goal
           && !gateOne.open
           && !gateTwo.open
           && !gateThree.open
           && !gateFour.open
           && started
           && !levelStarting
           && !gameOver)
        {
            StartCoroutine(LevelTransition());
        }
    }

    /// <summary>
    /// Builds the next normal-mode round: indexes 0–9 use fixed tables, later ones a scenario from
    /// ScenarioCreater, and then every gate starts spawning.
    /// </summary>
    void SpawnLevel()
    {
        if (currentLevel == 0)
        {
            gateOneArray = new float[] {0.1f, 3, 0, 0, 0, 0, 0};
            gateTwoArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 1)
        {
            gateOneArray = new float[] {6, 2, 0, 0, 0, 0, 0};
            gateTwoArray = new float[] {6, 2, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {6, 2, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {6, 2, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 2)
        {
            gateOneArray = new float[] {2, 0, 1, 0, 0, 0, 0};
            gateTwoArray = new float[] {2, 2, 1, 0, 0, 0, 0};
            gateThreeArray = new float[] {2, 0, 1, 0, 0, 0, 0};
            gateFourArray = new float[] {2, 3, 1, 0, 0, 0, 0};
        }
        else if (currentLevel == 3)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 1, 0};
            gateTwoArray = new float[] {4, 0, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {4, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {4, 0, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 4)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 1, 0};
            gateTwoArray = new float[] {0.1f, 3, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 1, 0};
            gateFourArray = new float[] {0.1f, 3, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 5)
        {
            gateOneArray = new float[] {4, 0, 0, 0, 2, 0, 0};
            gateTwoArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 6)
        {
            gateOneArray = new float[] {8, 1, 2, 0, 1, 0, 0};
            gateTwoArray = new float[] {7, 1, 1, 0, 0, 0, 0};
            gateThreeArray = new float[] {9, 2, 2, 0, 0, 0, 0};
            gateFourArray = new float[] {8, 1, 2, 0, 1, 0, 0};
        }
        else if (currentLevel == 7)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateTwoArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
        }
        else if (currentLevel == 8)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateTwoArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
        }
        else if (currentLevel == 9)
        {
            gateOneArray = new float[] {7, 1, 1, 0, 0, 1, 0};
            gateTwoArray = new float[] {7, 0, 1, 0, 1, 0, 1};
            gateThreeArray = new float[] {7, 0, 1, 0, 1, 1, 0};
            gateFourArray = new float[] {7, 0, 1, 0, 0, 0, 1};
        }
        else
        {
            // Difficulty rises by 0.07 a round from 1.0 at index 10 and stops growing at index 23:
            // index 15 gives 1.35, and index 23 or later gives 1.91.
            float difficulty = 1.0f + Mathf.Min(currentLevel - 10, 13) * .07f;

            // E.g. index 12 with an offset of 4 gives 16 % 11 = scenario 5.
            ScenarioCreater((currentLevel + levelOffset) % 11, difficulty);          
        }

        // Each gate's done flag is cleared before its SpawnEnemies coroutine starts for the new
        // round.
        gateOne.done = false;
        gateTwo.done = false;
        gateThree.done = false;
        gateFour.done = false;

        // Each coroutine is started on its own gate, so it runs under that gate's object rather
        // than this manager, and the four gates spawn side by side.
        gateOne.StartCoroutine(gateOne.SpawnEnemies(gateOneArray));
        gateTwo.StartCoroutine(gateTwo.SpawnEnemies(gateTwoArray));
        gateThree.StartCoroutine(gateThree.SpawnEnemies(gateThreeArray));
        gateFour.StartCoroutine(gateFour.SpawnEnemies(gateFourArray));

        // Incremented only after spawning, so the table or scenario above was chosen with the old
        // index.
        currentLevel += 1;
    }

    /// <summary>
    /// Hard-mode version that skips the fixed tables and uses scenarios from the very first round.
    /// </summary>
    void SpawnLevelHard()
    {
        // Scales faster and from index 0: 1.0 at index 0, 1.5 at index 5, capped at 2.3 from index
        // 13 on.
        float difficulty = 1.0f + Mathf.Min(currentLevel, 13) * .10f;

        ScenarioCreater((currentLevel + levelOffset) % 11, difficulty); 

        gateOne.done = false;
        gateTwo.done = false;
        gateThree.done = false;
        gateFour.done = false;

        gateOne.StartCoroutine(gateOne.SpawnEnemies(gateOneArray));
        gateTwo.StartCoroutine(gateTwo.SpawnEnemies(gateTwoArray));
        gateThree.StartCoroutine(gateThree.SpawnEnemies(gateThreeArray));
        gateFour.StartCoroutine(gateFour.SpawnEnemies(gateFourArray));

        currentLevel += 1;
    }

    /// <summary>
    /// Loads one of eleven base tables (scenario 0–10) into the gate arrays, then scales them in
    /// place.
    /// </summary>
    void ScenarioCreater(int scenario, float difficulty)
    {
        //scale number of enemies
        if (scenario == 0)
        {
            // Every value from 0 to 10 has a branch. Each call therefore starts from fresh arrays,
            // and the scaling below never compounds on the previous round's values.
            gateOneArray = new float[] {2, 3, 2, 1, 0, 0, 0};
            gateTwoArray = new float[] {9, 0, 0, 0, 2, 0, 0};
            gateThreeArray = new float[] {2, 2, 1, 0, 0, 0, 0};
            gateFourArray = new float[] {9, 0, 0, 0, 2, 0, 0};
        }
        else if (scenario == 4)
        {
            gateOneArray = new float[] {2, 3, 2, 1, 0, 0, 0};
            gateTwoArray = new float[] {9, 0, 0, 0, 0, 0, 2};
            gateThreeArray = new float[] {2, 2, 1, 0, 0, 0, 0};
            gateFourArray = new float[] {9, 0, 0, 0, 0, 0, 2};
        }
        else if (scenario == 8)
        {
            gateOneArray = new float[] {2, 3, 2, 1, 0, 0, 0};
            gateTwoArray = new float[] {9, 0, 0, 0, 0, 2, 0};
            gateThreeArray = new float[] {2, 2, 1, 0, 0, 0, 0};
            gateFourArray = new float[] {9, 0, 0, 0, 0, 2, 0};
        }
        else if (scenario == 5)
        {
            // Gates one and three get all zeros here, which stay zero after scaling.
            gateOneArray = new float[] {0, 0, 0, 0, 0, 0, 0};
            gateTwoArray = new float[] {5, 0, 0, 0, 3, 0, 0};
            gateThreeArray = new float[] {0, 0, 0, 0, 0, 0, 0};
            gateFourArray = new float[] {5, 0, 0, 0, 3, 0, 0};
        }
        else if (scenario == 10)
        {
            gateOneArray = new float[] {8, 0, 0, 0, 0, 1, 0};
            gateTwoArray = new float[] {5, 0, 0, 0, 0, 1, 0};
            gateThreeArray = new float[] {6, 0, 0, 0, 0, 1, 0};
            gateFourArray = new float[] {7, 0, 0, 0, 0, 1, 0};
        }
        else if (scenario == 1)
        {
            gateOneArray = new float[] {8, 0, 0, 0, 0, 0, 1};
            gateTwoArray = new float[] {5, 0, 0, 0, 0, 0, 1};
            gateThreeArray = new float[] {6, 0, 0, 0, 0, 0, 1};
            gateFourArray = new float[] {7, 0, 0, 0, 0, 0, 1};
        }
        else if (scenario == 7)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateTwoArray = new float[] {7, 0, 0, 0, 2, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateFourArray = new float[] {7, 0, 0, 0, 2, 0, 0};
        }
        else if (scenario == 9)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 1, 0};
            gateTwoArray = new float[] {7, 0, 0, 0, 2, 0, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 1, 0};
            gateFourArray = new float[] {7, 0, 0, 0, 2, 0, 0};
        }
        else if (scenario == 3)
        {
            gateOneArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateTwoArray = new float[] {7, 0, 0, 0, 0, 2, 0};
            gateThreeArray = new float[] {0.1f, 0, 0, 0, 0, 0, 1};
            gateFourArray = new float[] {7, 0, 0, 0, 0, 2, 0};
        }
        else if (scenario == 2)
        {
            gateOneArray = new float[] {8, 1, 2, 0, 1, 1, 0};
            gateTwoArray = new float[] {8, 1, 2, 1, 0, 0, 1};
            gateThreeArray = new float[] {8, 2, 1, 1, 0, 0, 1};
            gateFourArray = new float[] {8, 1, 2, 0, 1, 1, 0};
        }
        else if (scenario == 6)
        {
            gateOneArray = new float[] {0.1f, 1, 1, 0, 1, 0, 0};
            gateTwoArray = new float[] {0.1f, 1, 1, 1, 0, 0, 0};
            gateThreeArray = new float[] {0.1f, 1, 1, 0, 0, 0, 1};
            gateFourArray = new float[] {0.1f, 1, 1, 0, 0, 1, 0};
        }

        //modify difficulty
        for (int i = 1; i < 7; i++)
        {
            // Entries 1–6 are multiplied by difficulty; e.g. a 2 at difficulty 1.5 becomes 3.
            gateOneArray[i] = gateOneArray[i] * difficulty;
            gateTwoArray[i] = gateTwoArray[i] * difficulty;
            gateThreeArray[i] = gateThreeArray[i] * difficulty;
            gateFourArray[i] = gateFourArray[i] * difficulty;
        }

	    // The divisor is half the extra difficulty plus 1. Difficulty 1.5 gives 1.25, and
	    // difficulty 1.0 gives 1, which leaves entry 0 unchanged.
	    float timeModifier = difficulty - 1;
	    timeModifier = timeModifier / 2;
	    timeModifier += 1.0f;

	    // Entry 0 is divided, not multiplied; e.g. 9 / 1.25 = 7.2.
	    gateOneArray[0] /= timeModifier;
	    gateTwoArray[0] /= timeModifier;
	    gateThreeArray[0] /= timeModifier;
	    gateFourArray[0] /= timeModifier;

        if (GM.isMobile)
        {
            // Added after the division, so the mobile amount is not scaled: 7.2 becomes 8.2.
            gateOneArray[0] += mobileTimeModifier;
            gateTwoArray[0] += mobileTimeModifier;
            gateThreeArray[0] += mobileTimeModifier;
            gateFourArray[0] += mobileTimeModifier;
        }
    }

    /// <summary>
    /// Plays the fanfare and round banner, records round missions, waits two seconds, then spawns
    /// the round for the mode saved under CurrentModeIndex.
    /// </summary>
    IEnumerator LevelTransition()
    {
        SoundManager.FanFare();

        // currentLevel has not been incremented yet, so index 0 is shown as Round 1.
        roundText.text = "Round " + (currentLevel + 1);
        roundText.renderer.enabled = true;

        levelStarting = true;

        // A mission is updated if hard mode is on or its scope is allTime or singleGame. Progress
        // is assigned the new round number rather than added to.
        foreach (Mission mission in InventoryManager.Instance.currentMissions)
        {
            if (GM.hardMode || mission.scope == MissionScope.allTime || mission.scope == MissionScope.singleGame)
            {
                if (mission.type == MissionType.noFallRound)
                {
                    // && binds tighter than ||: in single player only player 1 must not have
                    // fallen, otherwise both players must not have.
                    if (GM.isSinglePlayer && !GM.player1.hasFallen || !GM.isSinglePlayer && !GM.player1.hasFallen && !GM.player2.hasFallen)
                    {
                        mission.progress = currentLevel + 1;
                    }
                }
                else if (mission.type == MissionType.noThrowRound)
                {
                    // Both players are checked whatever the player count.
                    if (!GM.player1.hasThrown && ! GM.player2.hasThrown)
                    {
                        mission.progress = currentLevel + 1;
                    }
                }
                else if (mission.type == MissionType.roundTwoMinutes)
                {
                    if (GM.gameTimer <= 120.0f)
                    {
                        mission.progress = currentLevel + 1;
                    }
                }
                else if (mission.type == MissionType.roundOneMinute)
                {
                    if (GM.gameTimer <= 60.0f)
                    {
                        mission.progress = currentLevel + 1;
                    }
                }
            }
        }

        yield return StartCoroutine(Auto.Wait(2f));
        roundText.renderer.enabled = false;

        // Saved index 0 selects the normal tables; any other value uses hard spawning.
        if (PlayerPrefs.GetInt("CurrentModeIndex", 0) == 0)
        {
            SpawnLevel();
        }
        else
        {
            SpawnLevelHard();
        }

        // Cleared only once the spawn coroutines have been started, which lifts the guard on
        // Update.
        levelStarting = false;
    }

    /// <summary>
    /// Marks the game as played, shows the results panel, waits for its EnablePanel coroutine, then
    /// hides it again.
    /// </summary>
    IEnumerator GameOver()
    {
        gameOver = true;

        SoundManager.EndGame();

        yield return StartCoroutine(Auto.Wait(0.5f));

        // Writes the PlayedGame key that both menus read to skip the first-game load.
        PlayerPrefsX.SetBool("PlayedGame", true);

        resultsPanel.gameObject.SetActive(true);//enable panel;
        yield return StartCoroutine(resultsPanel.EnablePanel());
        resultsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the mission text, waits a second, then polls about every 0.01 s for any key or
    /// either player's axis past 0.2. Only then does it set started and hide the missions panel.
    /// </summary>
    IEnumerator ShowTutBanners()
    {
        missionsPanel.GetComponentInChildren<MissionsPanel>().RefreshText();

        yield return StartCoroutine(Auto.Wait(1.0f));

        bool done = false;

        while (!done)
        {
            if (Input.anyKey || Mathf.Abs(Input.GetAxisRaw("Vertical1")) > 0.2f || Mathf.Abs(Input.GetAxisRaw("Vertical2")) > 0.2f ||
                Mathf.Abs(Input.GetAxisRaw("Horizontal1")) > 0.2f || Mathf.Abs(Input.GetAxisRaw("Horizontal2")) > 0.2f)
            {
                done = true;
            }
            yield return StartCoroutine(Auto.Wait(0.01f));
        }
        

        started = true;
        missionsPanel.SetActive(false);

        yield return 0;
    }
}
