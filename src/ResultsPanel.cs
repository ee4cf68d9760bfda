/*
 * Runs the end-of-round results screen as one coroutine. EnablePanel hides the gameplay controls,
 * picks a hint and counts the play. It stores the kill score and the best score for the current
 * mode in PlayerPrefs. It then settles the three mission slots in order, holding on a reward panel
 * for each finished one until a key is pressed. Only after that does the results animation play
 * and WaitForInputBackOrForward poll for retry or menu, each of which clears the round state and
 * loads another scene. The waits only hold when EnablePanel is started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultsPanel : MonoBehaviour {

	public TextMesh scoreText;
	public TextMesh highScoreText;
	public MissionsPanel questText;
	public GameObject retryButton;
	public GameObject gearMenuButton;
	public GameObject tweetButton;
	public AudioSource clickSound;
	public TextMesh hintText;
	public GameObject missionRewardPanel;
	public GameObject pauseButton;

	public TouchButton retryMobileButton;
	public TouchButton gearMobileButton;

	public GameObject mobileOptions;

	private int highScore;
	/// <summary>
	/// Looked up in EnablePanel, not Start, so it stays null until EnablePanel has run; the mission
	/// checks below depend on it.
	/// </summary>
	private InventoryManager inventoryManager;

	// Use this for initialization
	void Start () {	
		transform.localScale = new Vector3(1.5f, 1.5f, 1 );	
	}
	
	void Update () {
	}
	
	public IEnumerator EnablePanel() {
		GM.player1.attackButton.gameObject.SetActive(false);
		GM.player1.throwButton.gameObject.SetActive(false);
		GM.player1.executeButton.gameObject.SetActive(false);
		GM.player1.joystick.gameObject.SetActive(false);
		
		pauseButton.SetActive(false);
		
		// GM.isMobile chooses which button set is visible, but WaitForInputBackOrForward still
		// reads both the desktop and the mobile retry and gear buttons.
		if(GM.isMobile) {
			mobileOptions.SetActive(true);
			retryButton.SetActive(false);
			gearMenuButton.SetActive(false);
		} else {
			mobileOptions.SetActive(false);
			retryButton.SetActive(true);
			gearMenuButton.SetActive(true);
		}
		
		GetHint();
		
		// A missing PlayCount key reads as 0, so the first results screen stores 1.
		int playCount = PlayerPrefs.GetInt("PlayCount", 0);
		playCount++;
		PlayerPrefs.SetInt("PlayCount", playCount);
		
		inventoryManager = FindObjectOfType<InventoryManager>();

		scoreText.text = "Kills: " + GM.score.ToString();
		
		//High scores
		if(PlayerPrefs.GetInt("CurrentModeIndex") == 0) {
			if( GM.score > PlayerPrefs.GetInt("HighScore") ) {
				PlayerPrefs.SetInt("HighScore", GM.score );
			}
			
			highScore = PlayerPrefs.GetInt("HighScore");
		} else {	//Hard Hard Mode!
			
			if( GM.score > PlayerPrefs.GetInt("HardHighScore") ) {
				PlayerPrefs.SetInt("HardHighScore", GM.score );
			}
			
			highScore = PlayerPrefs.GetInt("HardHighScore");
		}
		
		highScoreText.text = "Best: " + highScore.ToString();
		
		// Refreshed before any slot is replaced, so the list first shows the round's final
		// progress.
		questText.RefreshText();
		
		//Save quest attempts
		int mission1Attempts = PlayerPrefs.GetInt("m1Attempts", 0);
		int mission2Attempts = PlayerPrefs.GetInt("m2Attempts", 0);
		int mission3Attempts = PlayerPrefs.GetInt("m3Attempts", 0);
		
		//Quest 1
		if( inventoryManager.currentMissions[0].progress >= inventoryManager.currentMissions[0].target ) {	//Complete
			// The panel is built from the finished mission before CompleteMissionSlot replaces
			// that slot, so it shows the completed mission and its reward.
			MissionCompleteController panel = CreateRewardPanel(inventoryManager.currentMissions[0]);
			
			//Clear and replace mission
			inventoryManager.CompleteMissionSlot(0);
			
			PlayerPrefs.SetInt("m1Attempts", 0);
			
			// WaitForInputAnyKey adds its own one-second Auto.Wait before reading keys, so both
			// delays pass before a press can dismiss the reward panel.
			yield return StartCoroutine(Auto.Wait(0.3f));
			
			//Wait for input
			yield return StartCoroutine(WaitForInputAnyKey());
			
			questText.RefreshText();
			
			// The reward panel only gets its MissionOut trigger here; nothing in this class
			// destroys it.
			panel.animator.SetTrigger("MissionOut");
		} else {
			PlayerPrefs.SetInt("m1Attempts", mission1Attempts + 1);
		}
		
		//Mission 2
		if( inventoryManager.currentMissions[1].progress >= inventoryManager.currentMissions[1].target ) {	//Complete
			MissionCompleteController panel = CreateRewardPanel(inventoryManager.currentMissions[1]);
			
			//Clear and replace mission
			inventoryManager.CompleteMissionSlot(1);
			
			PlayerPrefs.SetInt("m2Attempts", 0);
			
			yield return StartCoroutine(Auto.Wait(0.3f));
			
			//Wait for input
			yield return StartCoroutine(WaitForInputAnyKey());
			
			questText.RefreshText();
			
			panel.animator.SetTrigger("MissionOut");
		} else {
			PlayerPrefs.SetInt("m2Attempts", mission2Attempts + 1);
		}
		
		//Quest 3
		if( inventoryManager.currentMissions[2].progress >= inventoryManager.currentMissions[2].target ) {	//Complete
			MissionCompleteController panel = CreateRewardPanel(inventoryManager.currentMissions[2]);
			
			//Clear and replace mission
			inventoryManager.CompleteMissionSlot(2);
			
			PlayerPrefs.SetInt("m3Attempts", 0);
			
			yield return StartCoroutine(Auto.Wait(0.3f));
			
			//Wait for input
			yield return StartCoroutine(WaitForInputAnyKey());
			
			questText.RefreshText();
			
			panel.animator.SetTrigger("MissionOut");
			
		} else {
			PlayerPrefs.SetInt("m3Attempts", mission3Attempts + 1);
		}
	
		//Mission update
		inventoryManager.EndLevelMissions();
		
		GetComponent<Animator>().SetTrigger("ResultsIn");
		
		// Does not return until the player chooses retry or menu, and both of those load a new
		// scene.
		yield return StartCoroutine(WaitForInputBackOrForward());
		
		yield return 0;
	}
	
	IEnumerator WaitForInputBackOrForward() {
		yield return StartCoroutine(Auto.Wait(1.0f));
		
		bool retry = false;
		bool menu = false;
		
		// Both input groups are read on every pass; if retry and menu fire in the same pass, the
		// retry branch below wins because it is tested first.
		while(!menu && !retry) {
			
			if( Input.GetButtonUp("Run1") || Input.GetButtonUp("Run2") || Input.GetButtonUp("KRun1") ||  //Retry
			    retryButton.GetComponent<TouchButton>().ButtonReleased || retryMobileButton.ButtonReleased) {
				retry = true;
			}
			
			if( Input.GetButtonUp("Execute1") || Input.GetButtonUp("Execute2") || Input.GetButtonUp("KExecute1") ||   //Back to menu
			   gearMenuButton.GetComponent<TouchButton>().ButtonReleased || Input.GetKeyUp(KeyCode.Escape) || gearMobileButton.ButtonReleased) {
				menu = true;
			}
			
			//Tweet the score
			if( Input.GetButtonDown("Throw1") || Input.GetButtonDown("Throw2") || Input.GetButtonDown("KThrow1") || tweetButton.GetComponent<TouchButton>().ButtonReleased ) {			
				GM.TweetScore();
			}
			
			yield return StartCoroutine(Auto.Wait(0.01f));
		}
		
		yield return StartCoroutine(Auto.Wait(0.01f));
		
		// Both exits play the click, zero GM.score and GM.currentSwordCount and clear GM.enemies
		// before loading, so the next scene starts with no kills and an empty enemy list.
		if(retry) {
			clickSound.Play();
			GM.score = 0;
			GM.currentSwordCount = 0;
			GM.enemies.Clear();
			Application.LoadLevel("TestScene");
		} else if(menu) {
			clickSound.Play();
			GM.score = 0;
			GM.currentSwordCount = 0;
			GM.enemies.Clear();		
			Application.LoadLevel("GearScene");
		}
	}
	
	
	/// <summary>
	/// Waits one second, then for any key to go down; the tweet inputs are tested first so they
	/// share the score without closing the panel.
	/// </summary>
	IEnumerator WaitForInputAnyKey() {
		yield return StartCoroutine(Auto.Wait(1.0f));
		
		bool done = false;
		
		while(!done) {
			if( Input.GetButtonDown("Throw1") || Input.GetButtonDown("Throw2") || Input.GetButtonDown("KThrow1") || tweetButton.GetComponent<TouchButton>().ButtonReleased ) {			
				GM.TweetScore();
			} else if( Input.anyKeyDown) {
				done = true;
			}
			
			yield return StartCoroutine(Auto.Wait(0.01f));
		}			
		
		yield return 0;
	}
	
	MissionCompleteController CreateRewardPanel(Mission mission) {
		GameObject panelGO = Instantiate( missionRewardPanel, transform.parent.position, Quaternion.identity) as GameObject;
		
		MissionCompleteController panel = panelGO.GetComponent<MissionCompleteController>();
		
		// Each tally shows the unlocked count out of 15; reward ranks 1, 2 and 3 get the Common,
		// Rare and Epic labels below.
		panel.commons.text = InventoryManager.Instance.NumberOfItemsUnlockedByRarity(1) + "/15";
		panel.rares.text = InventoryManager.Instance.NumberOfItemsUnlockedByRarity(2) + "/15";
		panel.epics.text = InventoryManager.Instance.NumberOfItemsUnlockedByRarity(3) + "/15";
		
		panel.missionText.text = mission.GetString(true);
		
		panel.itemDetailView.DisplayItem(mission.reward, 1, false);
		if(mission.reward.type == ItemType.mode) panel.rewardLevel.text = "New Mode Unlocked";
		else if(mission.reward.rank == 1) {
			panel.rewardLevel.text = "Common Item Unlocked";
			// The reward's own rarity tally is shown one higher, counting the reward in before
			// CompleteMissionSlot runs: with 4 rares unlocked, a rare reward shows 5/15. Mode
			// rewards leave all three tallies unchanged.
			panel.commons.text = ( InventoryManager.Instance.NumberOfItemsUnlockedByRarity(1) + 1 ).ToString() + "/15";
		}
		else if(mission.reward.rank == 2) {
			panel.rewardLevel.text = "Rare Item Unlocked";
			panel.rares.text = ( InventoryManager.Instance.NumberOfItemsUnlockedByRarity(2) + 1 ).ToString() + "/15";
		}
		else if(mission.reward.rank == 3) {
			panel.rewardLevel.text = "Epic Item Unlocked";
			panel.epics.text = ( InventoryManager.Instance.NumberOfItemsUnlockedByRarity(3) + 1 ).ToString() + "/15";
		}
		
		return panel;
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so mode index 1 draws hints 0 to 18 and
	/// every other mode draws 0 to 14; hints 15 to 18 only appear in mode 1.
	/// </summary>
	void GetHint() {
		string hint = "Hint: Gladiators cannot equip items currently worn by their teammate"; 
		
		int hintIndex = Random.Range(0, 15);
		
		if( PlayerPrefs.GetInt("CurrentModeIndex") == 1) hintIndex = Random.Range(0, 19);
		
		if(hintIndex == 0) hint = "Hint: Gladiators cannot equip items currently worn by their teammate";
		if(hintIndex == 1) hint = "Hint: Throw your weapon to take down enemies quickly";
		if(hintIndex == 2) hint = "Hint: Be careful executing when there are lots of enemies around";
		if(hintIndex == 3) hint = "Hint: You can pick up any sword on the ground";
		if(hintIndex == 4) hint = "Hint: If you run in opposite directions you can trip each other over";
		if(hintIndex == 5) hint = "Hint: You can throw at short range";
		if(hintIndex == 6) hint = "Hint: Watch out for the fast lion-headed enemies";
		if(hintIndex == 7) hint = "Hint: Critical hits will kill an enemy instantly";
		if(hintIndex == 8) hint = "Hint: Run past enemies quickly to trip them over with your chain";
		if(hintIndex == 9) hint = "Hint: Critical hits will kill an enemy instantly";
		if(hintIndex == 10) hint = "Hint: Unlock and play in hard mode for ultra powerful items";
		if(hintIndex == 11) hint = "Hint: Make sure you save your teammate if they are being executed";
		if(hintIndex == 12) hint = "Hint: Enemy attacks will deflect your sword throws";
		if(hintIndex == 13) hint = "Hint: Giants can only be attacked from behind";
		if(hintIndex == 14) hint = "Hint: Make sure you save your teammate if they are being executed";	
		if(hintIndex == 15) hint = "Hint: Wait for slashers to get tired before approaching head on";	
		if(hintIndex == 16) hint = "Hint: +Throw Kill Max builds are good for taking out big groups of enemies";
		if(hintIndex == 17) hint = "Hint: Boomerang swords wont come back if you are knocked down";
		if(hintIndex == 18) hint = "Hint: Boomerang is less useful once lots of swords have dropped onto the ground";
		
		hintText.text = hint;
	}
}
