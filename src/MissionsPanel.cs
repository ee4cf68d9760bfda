/*
 * Writes the three current missions' text and reward names into fixed TextMesh slots whenever
 * RefreshText is called, as LevelManager does at startup.
 */
using UnityEngine;

public class MissionsPanel : MonoBehaviour 
{
    public TextMesh[] quests;
    public TextMesh[] rewards;

    public Color[] qualityColours;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void RefreshText()
    {
        for (int i = 0; i < 3; i++) 
        {
            quests[i].text = InventoryManager.Instance.currentMissions[i].GetString();

            if (InventoryManager.Instance.currentMissions[i].type != MissionType.noMoreMissions)
            {
                Item reward = InventoryManager.Instance.currentMissions[i].reward;

                rewards[i].text = reward.name;

                // The reward colour is picked using the reward's rank directly as the index.
                rewards[i].color = qualityColours[reward.rank];
            }
            else
            {
                // noMoreMissions slots leave the reward line blank.
                rewards[i].text = string.Empty;
            }
        }
    }
        
}
