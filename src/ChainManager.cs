/*
 * Builds a chain of hinged links between two anchors, sized and skinned from both players' stats,
 * and rescales each player's maxDistance to match. Start relies on GM.player1 and GM.player2
 * already being assigned. Each frame Update moves the anchors onto the players and keeps this
 * object centred and rotated between them. When the chain is stretched too far, it also pulls dead
 * or downed players toward the other player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainManager : MonoBehaviour {

	public GameObject chain1Prefab;
	public int chainLength = 20;
	
	public GameObject chainStart;
	public GameObject chainEnd;
	
	public Transform blocker1;
	public Transform blocker2;
	
	public Sprite spikeChainLink;
	
	private List<ChainLink> listOfLinks;
	
	public static float chainFallSpeed;
	
	void Start () {
		listOfLinks = new List<ChainLink>();
		
		// Buff calculations
		StatManager player1Stats = GameObject.Find("Player1Stats").GetComponent<StatManager>();
		StatManager player2Stats = GameObject.Find("Player2Stats").GetComponent<StatManager>();
		
		// Both players' stats subtract from a base of 3.5, so 0.5 and 0.25 give 2.75.
		chainFallSpeed = 3.5f - player1Stats.statChainFallSpeed - player2Stats.statChainFallSpeed;
		// The length stat is a fraction: a combined 0.2 turns 20 into 24 passes of the loop below
		// and moves the blockers out by 1.2.
		ModifyChainLength(player1Stats.statChainLength + player2Stats.statChainLength);
		
		// Max distance grows by the same factor, then a fixed 2.5 is taken off.
		GM.player1.maxDistance *= 1 + player1Stats.statChainLength + player2Stats.statChainLength;
		GM.player2.maxDistance *= 1 + player1Stats.statChainLength + player2Stats.statChainLength;
		
		GM.player1.maxDistance -= 2.5f;
		GM.player2.maxDistance -= 2.5f;
		
		bool isSpiky = false;
		
		// Any positive combined chance makes every link spiky; no random roll is made.
		if (player1Stats.statSpikyChainChance + player2Stats.statSpikyChainChance > 0) {
			isSpiky = true;
		}
		
		GameObject link;
		GameObject last = chainStart;
		// Each pass instantiates two links and hinges previous to link to last, so the chain has
		// twice chainLength links, and last carries into the next pass.
		for (int i = 0; i < chainLength; i++) {
			link = (GameObject)Instantiate(chain1Prefab);
			listOfLinks.Add(link.GetComponent<ChainLink>());
			last.GetComponent<HingeJoint2D>().connectedBody = link.rigidbody2D;
			last = (GameObject)Instantiate(chain1Prefab);
			listOfLinks.Add(last.GetComponent<ChainLink>());
			link.GetComponent<HingeJoint2D>().connectedBody = last.rigidbody2D;
			
			if (isSpiky) {
				link.GetComponentInChildren<SpriteRenderer>().sprite = spikeChainLink;
				last.GetComponentInChildren<SpriteRenderer>().sprite = spikeChainLink;
			}
		}
		
		last.GetComponent<HingeJoint2D>().connectedBody = chainEnd.rigidbody2D;
		
		// The two links at each end never trip or tint red. This indexing needs chainLength of at
		// least 1.
		listOfLinks[0].suppressTrip = true;
		listOfLinks[1].suppressTrip = true;
		listOfLinks[listOfLinks.Count-2].suppressTrip = true;
		listOfLinks[listOfLinks.Count-1].suppressTrip = true;
	}
	
	void Update () {
		Vector3 newStartPos = GM.player1.collider2D.bounds.center;
		Vector3 newEndPos = GM.player2.collider2D.bounds.center;
		chainStart.transform.position = newStartPos;
		if (GM.player1.downCount > 0 || GM.player1.dead) {
			chainStart.transform.position += new Vector3(0, -0.65f, 0); // grab lower chain on downed players
		}
		chainEnd.transform.position = newEndPos;
		if (GM.player2.downCount > 0 || GM.player2.dead) {
			chainEnd.transform.position += new Vector3(0, -0.65f, 0); // grab lower chain on downed players
		}
		transform.position = Vector3.Lerp(newStartPos, newEndPos, 0.5f);
		// The vector points from player2 to player1, so a player1 directly above player2 gives a
		// rotation of 90 degrees.
		Vector3 vectorToTarget = newStartPos - newEndPos;
		float distanceBetween = Vector2.Distance(newStartPos, newEndPos);
		float rot = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
		transform.eulerAngles = new Vector3(0, 0, rot);
		
		// Only dead players, or downed ones that aren't pinned, are dragged, and only past
		// maxDistance plus 0.15 of slack. The player is placed 0.2% of the way from its collider
		// centre toward the other player.
		if (GM.player1.dead || (GM.player1.downCount > 0 && !GM.player1.pinned)) {
			if (distanceBetween > (GM.player1.maxDistance+0.15f)) {
				GM.player1.transform.position = Vector3.Lerp(newStartPos,newEndPos,0.002f);
			}
		}
		if (GM.player2.dead || (GM.player2.downCount > 0 && !GM.player2.pinned)) {
			if (distanceBetween > (GM.player2.maxDistance+0.15f)) {
				GM.player2.transform.position = Vector3.Lerp(newEndPos,newStartPos,0.002f);
			}
		}
	}
	
	public void ModifyChainLength(float modifier) {
		// Multiplies by one plus the modifier and rounds. It has to run before the links are built
		// for the new length to matter. The blockers keep their scaled x, and their y and z are
		// zeroed.
		chainLength = Mathf.RoundToInt(chainLength * (modifier+1));
		blocker1.localPosition = new Vector3(blocker1.localPosition.x * (modifier+1), 0, 0);
		blocker2.localPosition = new Vector3(blocker2.localPosition.x * (modifier+1), 0, 0);
	}
	
	/// <summary>
	/// Suppressed links ignore this, and the rest fade back to white in ChainLink.FixedUpdate.
	/// </summary>
	public void AllChainGoRed() {
		foreach (ChainLink o in listOfLinks) {
			o.GoRed();
		}
	}
}
