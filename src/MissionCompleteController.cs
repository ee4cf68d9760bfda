using UnityEngine;

/// <summary>
/// Holds scene references only and has no behaviour.
/// </summary>
public class MissionCompleteController : MonoBehaviour 
{

    public ItemDetailView itemDetailView;

    public TextMesh missionText, rewardLevel;

    public Animator animator;

    public TextMesh commons, rares, epics;
	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
