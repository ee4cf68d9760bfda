/*
 * Watches the three current missions and queues each one's reward item the first time it reaches
 * its target. Queued rewards are then shown one at a time as a text banner that slides down, holds
 * and slides back up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionCompleteNotification : Singleton<MissionCompleteNotification> 
{
    public List<Item> itemQueue;

    private bool showingBanner;
    private bool[] missionsNotified;

    public Color[] rarityColours;
    
    void Start() 
    {
        // Placed at the top centre of the main camera's view, 100 units in front, then raised 0.9
        // so the banner starts above that point.
        transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 100));

        transform.localPosition += new Vector3(0, 0.9f, 0);

        missionsNotified = new bool[3];

        itemQueue = new List<Item>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        for (int i = 0; i < 3; i ++ )
        {
            Mission mission = InventoryManager.Instance.currentMissions[i];

            // The per-slot flag makes each slot queue its reward only once.
            if (!missionsNotified[i] && mission.progress >= mission.target)
            {
                itemQueue.Add(mission.reward);
                missionsNotified[i] = true;
            }
        }

        if (!showingBanner && itemQueue.Count > 0)
        {
            Item mission = itemQueue[0];

            itemQueue.RemoveAt(0);

            GetComponent<TextMesh>().text = mission.name + " unlocked";

            // Colours are indexed by rank minus one, so rank 1 uses the first colour.
            GetComponent<TextMesh>().color = rarityColours[mission.rank - 1];

            StartCoroutine(PopDown());
        }
	}

    /// <summary>
    /// showingBanner stays true for the whole 1.5 s down, 2 s hold and 1.5 s up, about 5 s, so
    /// Update starts no second banner meanwhile.
    /// </summary>
    public IEnumerator PopDown()
    {
        showingBanner = true;

        yield return StartCoroutine(Auto.MoveTo(transform, transform.localPosition + new Vector3(0, -1.7f, 0), 1.5f, EaseType.SineInOut));
        yield return StartCoroutine(Auto.Wait(2.0f));
        yield return StartCoroutine(Auto.MoveTo(transform, transform.localPosition + new Vector3(0, 1.7f, 0), 1.5f, EaseType.SineInOut));

        showingBanner = false;
    }
}
