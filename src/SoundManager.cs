/*
 * Plays the game's sounds through static methods. Start copies the inspector-assigned clips and
 * sources into static fields and sets the starting volumes, so the static calls only work after an
 * instance's Start has run. One AudioSource plays every one-shot effect. Crowd cheers are spaced
 * out by a countdown timer. Each frame the drum volume follows the enemy count, until EndGame
 * fixes it; DownWarning switches between a quiet, heartbeat-led mix and the normal mix.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip[] _swordSwings;
	public AudioClip[] _swordHits;
	public AudioClip[] _executeHits;
	public AudioClip[] _crowd;
	public AudioClip _shieldBlock;
	public AudioSource _a;
	public AudioSource _heartBeat;
	public AudioSource _crowdAmbient;
	public AudioSource _drums;
	public AudioClip _reward;
	public AudioClip _fanFare;
	public AudioClip _swordPickup;

	public static AudioClip[] swordSwings;
	public static AudioClip[] swordHits;
	public static AudioClip[] executeHits;
	public static AudioClip[] crowd;
	public static AudioClip shieldBlock;
	public static AudioClip reward;
	public static AudioClip fanFare;
	public static AudioClip swordPickup;
	public static AudioSource a;
	public static AudioSource heartBeat;
	public static AudioSource crowdAmbient;
	public static AudioSource drums;

	/// <summary>
	/// CrowdCheer only plays once this countdown drops below zero and then resets it to
	/// cheerTimerMax, so cheers are at least that many seconds apart while Update keeps counting
	/// down.
	/// </summary>
	public static float cheerTimer = 0;
	public static float cheerTimerMax = 15;

	static bool gameOver = false;
	
	static float drumPlayerDownScale = 1;
	// Use this for initialization
	void Start () {	
		swordHits = _swordHits;
		swordSwings = _swordSwings;
		executeHits = _executeHits;
		crowdAmbient = _crowdAmbient;
		drums = _drums;
		crowd = _crowd;
		a = _a;
		reward = _reward;
		shieldBlock = _shieldBlock;
		heartBeat = _heartBeat;
		fanFare = _fanFare;
		swordPickup = _swordPickup;

		a.volume = 0.8f;
		heartBeat.volume = 0f;
		crowdAmbient.volume = 0.6f;
		
		// Static fields keep their values across scene loads, so gameOver is cleared here for each
		// new SoundManager.
		gameOver = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		cheerTimer -= Time.deltaTime;
		
		// drumPlayerDownScale is 0 while a player is down, which silences the drums. EndGame sets
		// them for the rest of the game.
		if (!gameOver) {
			drums.volume = drumPlayerDownScale * GetDrumVolume();
		}
	}
	
	float GetDrumVolume() {
		//Get enemy multiplier
		float enemyMultiplier = 0;
		
		// Enemies with playerNumber below -3 count twice. The sum is clamped to 2 to 8 before
		// mapping onto the 0.5 to 0.8 volume range, so no enemies counts as 2, and three plain
		// enemies plus one at -4 count as 5.
		foreach(Player enemy in GM.enemies) {
			if(enemy.playerNumber < -3)	enemyMultiplier += 2;
			else						enemyMultiplier += 1;
		}
		
		//Don't start from 0
		enemyMultiplier = Mathf.Clamp(enemyMultiplier, 2.0f, 8.0f); 
		
		return Helper2D.Map(enemyMultiplier, 2.0f, 8.0f, 0.5f, 0.8f);
	}
	
	public static void SwordSwing() {
		// Random.Range with ints excludes the upper bound, so any clip can be picked; an empty
		// array would index out of range.
		int soundChoice = Random.Range(0, swordSwings.Length);
		
		a.PlayOneShot(swordSwings[soundChoice]);
	}
	
	public static void SwordHit() {
		int soundChoice = Random.Range(0, swordHits.Length);		
		a.PlayOneShot(swordHits[soundChoice]);
	}
	
	public static void CrowdCheer() {
		
		if(cheerTimer < 0) {
			int soundChoice = Random.Range(0, crowd.Length);		
			a.PlayOneShot(crowd[soundChoice]);
			
			cheerTimer = cheerTimerMax;
		}
	}
	
	public static void Execute(int i) {
		a.PlayOneShot(executeHits[Random.Range(0, executeHits.Length)], 0.75f);
	}
	
	public static void ShieldBlock() {
		a.PlayOneShot(shieldBlock);
	}
	
	public static void RewardSound() {
		a.PlayOneShot(reward);
	}


	/// <summary>
	/// The else branch restores the same volumes that Start sets.
	/// </summary>
	public static void DownWarning(bool down) {
		
		if(down) {
			crowdAmbient.volume = 0.2f;
			a.volume = 0.25f;
			
			heartBeat.volume = 1.0f;
			
			drumPlayerDownScale = 0;
		} else {
			crowdAmbient.volume = 0.6f;
			a.volume = 0.8f;
			
			heartBeat.volume = 0.0f;
		
			drumPlayerDownScale = 1;
		}
	}
	
	/// <summary>
	/// Setting gameOver stops Update from overwriting the drum volume, so it stays at 0.2.
	/// </summary>
	public static void EndGame() {
		gameOver = true;
		crowdAmbient.volume = 0.2f;
		a.volume = 1.0f;
		drums.volume = 0.2f;
	}
	
	public static void FanFare() {
		a.PlayOneShot(fanFare);
	}

	public static void SwordPickup() {
		a.PlayOneShot(swordPickup);
	}
}
