using UnityEngine;

/// <summary>
/// Its PlaySound is meant to be called as an animation event.
/// </summary>
public class RewardPanelEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void PlaySound() {
		SoundManager.RewardSound();
	}
}
