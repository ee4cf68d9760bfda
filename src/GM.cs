/*
 * Holds the game's shared static state, read directly by other components: both players, the enemy
 * lists, score, timer, mode flags and manager references. Start resets and repopulates it when the
 * scene begins. Update refreshes the score and timer text, and while exactly one player is pinned
 * it shows a warning and adds a slowed time scale. Static helpers fade out and destroy objects and
 * open a share page for the score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM : MonoBehaviour {
	private const string Address = "http://twitter.com/intent/tweet";	
	
	public static Player player1;
	public static Player player2;
	public static LinkedList<Player> enemies = new LinkedList<Player>();
	public static LinkedList<Player> targetableEnemies = new LinkedList<Player>();
	public static int score = 0;
	public static CameraManager cameraManager;
	
	public static bool isMobile = false;
	public static bool isKeyboardGame = true;
	public static bool isSinglePlayer = true;
	public static bool gamePaused = false;
	public static int currentSwordCount = 0;
	
	public static ChainManager chainManager;
	
	public static bool hardMode;
	
	public Sprite _deadSprite;
	/// <summary>
	/// Start copies the inspector-assigned sprites into these statics, so code without a GM
	/// reference can read them.
	/// </summary>
	public static Sprite deadSprite;
	
	public Sprite[] _downSpriteArray;
	public static Sprite[] downSpriteArray;
	
	public TextMesh scoreText;
	
	public TextMesh timerText;
	public static float gameTimer = 0;
	
	public static float tripMissionTimer = 0;
	public static int tripMissionCounter = 0;
	
	public Animator warningAnimator;
	public SpriteRenderer warningSpriteRenderer;
	
	public static float statSpikyChainChance;
	
	private GameObject setup;
	private TimeScale gmTimeScale;
	
	void Awake() {
		Application.targetFrameRate = 60;
	}

	void Start () {
		cameraManager = GameObject.Find("CameraRig").GetComponent<CameraManager>();
		// Static fields keep their values across scene loads, so each one is reset here.
		score = 0;
		enemies.Clear();
		targetableEnemies.Clear();
		
		gameTimer = 0;
		
		player1 = GameObject.Find("Player1").GetComponent<Player>();
		player2 = GameObject.Find("Player2").GetComponent<Player>();
		// Both players are added to enemies, so its Count includes them.
		enemies.AddFirst(player1);
		enemies.AddFirst(player2);
		
		statSpikyChainChance = 0f;
		
		deadSprite = _deadSprite;
		downSpriteArray = _downSpriteArray;
		
		setup = GameObject.Find("GameSetupVars");
		// Without the setup object the flags keep their current values, which start as keyboard,
		// single player and not mobile.
		if (setup != null) {
			GameSetupVars gsv = setup.GetComponent<GameSetupVars>();
			isKeyboardGame = gsv.isKeyboard;
			isSinglePlayer = gsv.isSinglePlayer;
			isMobile = gsv.isMobile;
		}
		
		chainManager = GameObject.Find("ChainManager").GetComponent<ChainManager>();
		
		// Mode index 1 means hard mode; a missing key reads as 0.
		hardMode = PlayerPrefs.GetInt("CurrentModeIndex") == 1;

		foreach (Mission m in InventoryManager.Instance.currentMissions) {
			// Any one-minute or two-minute mission in a counted scope turns the timer display on;
			// in hard mode the scope doesn't matter.
			if (hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
				if (m.type == MissionType.roundOneMinute || m.type == MissionType.roundTwoMinutes) {
					timerText.gameObject.SetActive(true);
				}
			}
		}
	}
	
	void Update () {
		scoreText.text = score.ToString();
		
		if (LevelManager.Instance.started) {
			gameTimer += Time.deltaTime;
		}

		if (timerText.gameObject.activeSelf) {
			// For example, 125.4 seconds gives 2 and 5, shown as 2:05.
			var minutes = Mathf.FloorToInt(gameTimer / 60F);
			var seconds = Mathf.FloorToInt(gameTimer - minutes*60);
			timerText.text = string.Format("{0:0}:{1:00}", minutes, seconds);
		}
		
		if (!gamePaused) {
			// The warning and slowdown apply only when exactly one player is pinned, not both.
			if ((player1.pinned || player2.pinned) && !(player1.pinned && player2.pinned)) {
				warningAnimator.SetBool("PlayerDown", true);
				SoundManager.DownWarning(true);
				// Holding the added scale stops a new one being stacked each frame. It is removed
				// once the condition ends, but not while the game is paused, since neither branch
				// runs then.
				if (gmTimeScale == null) {
					gmTimeScale = TimeManager.AddScale(0.6f);
					Debug.Log("GM scale = " + gmTimeScale);
				}
				warningSpriteRenderer.enabled = true;
			} else {
				warningAnimator.SetBool("PlayerDown", false);
				SoundManager.DownWarning(false);
				if (gmTimeScale != null) {
					TimeManager.RemoveScale(gmTimeScale);
					gmTimeScale = null;
				}
				warningSpriteRenderer.enabled = false;
			}
		}
		
		tripMissionTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// For a Player, first waits in 20-second steps while it still holds a corpseWeapon. It then
	/// counts duration down by frame time and fades the sprite's alpha from 1 to 0 over one second,
	/// which also forces its colour to white. The sprite is optional, and the object is destroyed
	/// either way.
	/// </summary>
	public static IEnumerator FadeAfterDuration(GameObject o, float duration, SpriteRenderer sprite = null) {
		Player p = o.GetComponent<Player>();
		if (p != null) {
			while (p.corpseWeapon != null) {
				yield return p.StartCoroutine(Auto.Wait(20f));
			}
		}
		
		while (duration > 0) {
			duration -= Time.deltaTime;
			yield return 0;
		}
			
		float fadeTime = 1.0f;
		while (fadeTime > 0) {
			fadeTime -= Time.deltaTime;
			if (sprite != null) {
				sprite.color = new Color(1.0f, 1.0f, 1.0f, fadeTime);
			}
			yield return 0;
		}
		Destroy(o);
	}
	
	public static void TweetScore() {
		string mode;
		// Index 0 reports Normal; any other value reports Hard.
		if(PlayerPrefs.GetInt("CurrentModeIndex") == 0) {
			mode = "(Normal mode)";
		} else {
			mode = "(Hard mode)";
		}
		Share("I just crushed "+score.ToString()+" foes in #Enterchained "+mode+" using \""+GM.player1.playerStats.currentSword.name+"\" ","http://www.studio-site.example","_StudioHandle_,DevOne,DevTwo,DevThree");
	}
	
	/// <summary>
	/// Each value is URL-escaped before being added to the query and opened.
	/// </summary>
	public static void Share(string text, string url, string related, string lang="en") {
		Application.OpenURL(Address +
	          "?text="    + WWW.EscapeURL(text) +
	          "&amp;url=" + WWW.EscapeURL(url) +
	          "&amp;related=" + WWW.EscapeURL(related) +
	          "&amp;lang=" + WWW.EscapeURL(lang));
	}
}
