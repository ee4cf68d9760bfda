/*
 * Spawns one wave of enemies at a gate from a float array. Index 0 is the delay between spawns,
 * and indices 1 to 6 are counts for enemy types 1 to 6. Types are drawn at random, weighted by the
 * counts left. open is true while spawning, and done is set once the wave ends. The caller's array
 * is changed in place.
 */
using UnityEngine;
using System.Collections;

public class Gate : MonoBehaviour {
	
	public LevelManager lm;
	public Transform enemyTarget;
	public Transform enemyStart;
	public bool open;
	public bool done;
	
	public Player playerPrefab;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public IEnumerator SpawnEnemies(float[] enemyArray) {
		
		//Roll to round up enemy array
		for (int i = 1; i < 7; i++) {
			if ((enemyArray[i] % 1) != 0 && Random.value < (enemyArray[i] % 1)) {
				enemyArray[i] = Mathf.Floor(enemyArray[i]) + 1;
			} else {
				enemyArray[i] = Mathf.Floor(enemyArray[i]);	
			}
		}
		
		// Spawning goes ahead unless both players are dead.
		if (!GM.player1.dead || !GM.player2.dead) {
			//Tally enemies available to spawn
			open = true;

			float total = enemyArray[1] + enemyArray[2] + enemyArray[3] + enemyArray[4] + enemyArray[5] + enemyArray[6];

			while (total > 0) {
				Player currentEnnemy = (Player)Instantiate(playerPrefab, enemyStart.position + (Vector3)Random.insideUnitCircle, Quaternion.identity);
				GM.enemies.AddLast(currentEnnemy);
				
				// The integer range excludes total, so with counts 2 and 1 the draws are 0, 1 or
				// 2. Draws 0 and 1 fall below the cumulative threshold 2, giving type 1, and draw
				// 2 gives type 2.
				int randomEnemy = Random.Range (0, Mathf.FloorToInt(total));
				int enemyType;
				
				if (randomEnemy < enemyArray[1]) {
					enemyType = 1;
					enemyArray[1] -= 1;
				} else if (randomEnemy < (enemyArray[1] + enemyArray[2])) {
					enemyType = 2;
					enemyArray[2] -= 1;
				} else if (randomEnemy < (enemyArray[1] + enemyArray[2] + enemyArray[3])) {
					enemyType = 3;
					enemyArray[3] -= 1;
				} else if (randomEnemy < (enemyArray[1] + enemyArray[2] + enemyArray[3] + enemyArray[4])) {
					enemyType = 4;
					enemyArray[4] -= 1;
				} else if (randomEnemy < (enemyArray[1] + enemyArray[2] + enemyArray[3] + enemyArray[4] + enemyArray[5])) {
					enemyType = 5;
					enemyArray[5] -= 1;
				} else {
					enemyType = 6;
					enemyArray[6] -= 1;
				}
				
				currentEnnemy.SetupAI(enemyType, enemyTarget.position);
	
				// The spawn delay never drops below 0.1 seconds.
				if (enemyArray[0] < 0.1f) {
					enemyArray[0] = 0.1f;
				}
				
				int gatesFinished = 0;
				if (lm.gateOne.done) {
					gatesFinished++;
				}
				if (lm.gateTwo.done) {
					gatesFinished++;
				}
				if (lm.gateThree.done) {
					gatesFinished++;
				}
				if (lm.gateFour.done) {
					gatesFinished++;
				}
				
				// The short 0.1-second wait is used only when enemies holds fewer than two
				// entries; otherwise the wait is the delay from index 0.
				if (GM.enemies.Count < 2) {
					yield return StartCoroutine(Auto.Wait(0.1f));
				} else {
					yield return StartCoroutine(Auto.Wait(enemyArray[0]));
				}
				
				// decrement spawn left
				total--;
			}
			
			//finished spawning
			open = false;
			done = true;
		}
	}
	
	
}
