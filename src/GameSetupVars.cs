/*
 * Keeps one setup object alive across scenes. The first instance shows the splash screens, starts
 * the drum audio and persists. Copies created by later scene loads destroy themselves. The drum
 * audio pauses in TestScene and resumes after leaving it.
 */
using UnityEngine;

public class GameSetupVars : MonoBehaviour {
	public bool isKeyboard;
	public bool isSinglePlayer;
	public bool isMobile;
	
	public Transform controllerSplash;
	public Transform controllerSplashMobile;
	public Transform companySplash;
	
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	private string previousLevel;
	
	private AudioSource drumAudio;
	
	void Start() {
		drumAudio = GetComponent<AudioSource>();
		// Forcing isMobile true overrides the inspector value, so the controller splash below is
		// skipped.
		isMobile = true;
		GameSetupVars[] gameSetupVars = GameObject.FindObjectsOfType<GameSetupVars>();
		
		// The loop always matches this instance, so the newcomer destroys itself and the persisted
		// original survives.
		if (gameSetupVars.Length > 1) {
			GameSetupVars destroyMe = null;
			foreach (GameSetupVars g in gameSetupVars) {
				if (g == this) {
					destroyMe = g;
				}
			}
			if (destroyMe != null) {
				DestroyImmediate(destroyMe.gameObject);
			}
		} else {
			Instantiate(companySplash, Vector3.zero, Quaternion.identity);
			if (!isMobile) {
				Instantiate(controllerSplash, Vector3.zero, Quaternion.identity);
			}
			drumAudio.Play();
			DontDestroyOnLoad(this);
		}
	}
	
	void Update () {
	}
	
	void OnLevelWasLoaded() {
		if (Application.loadedLevelName == "TestScene") {
			drumAudio.Pause();
		} else if (previousLevel == "TestScene") {
			drumAudio.Play();
		}
		previousLevel = Application.loadedLevelName;
	}
}
