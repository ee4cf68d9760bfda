/*
 * Holds the gear tables and turns the three equipped items into player stat values. Start keeps
 * the object across scene loads and fills the static sword, shield and helm tables with items 0 to
 * 15. It then equips item 0 of each and computes the stats. ApplyGearStats rebuilds every stat
 * from ClearStats bases plus each equipped item's bonuses in ApplyGear, so it must run again after
 * any equipment change. ApplyGear chooses bonuses by item type and id; it never reads the
 * description strings.
 */
using UnityEngine;

public class StatManager : MonoBehaviour {

	/// <summary>
	/// Start fills only indices 0 to 15; the other slots stay null. Because the tables are static,
	/// every StatManager shares them.
	/// </summary>
	public static Item[] swords = new Item[50];
	public static Item[] shields = new Item[50];
	public static Item[] helms = new Item[50];
	
	// Use this for initialization
	void Start () {
		
		DontDestroyOnLoad(gameObject);
		
		// DontDestroyOnLoad runs first, so instances kept from earlier scenes are counted too. An
		// instance destroys itself only when more than two exist. Destroy waits until the end of
		// the frame, so the rest of Start still runs and refills the shared tables.
		StatManager[] stats = FindObjectsOfType<StatManager>();
		
		if(stats.Length > 2) {
			Destroy(gameObject);
		}
			
		// The first number equals the array index here, and the third is 1 for indices 0 to 5, 2
		// for 6 to 10 and 3 for 11 to 15 in each table. ApplyGear picks bonuses by type and id, so
		// changing an item's effect means editing both that branch and the description text here.
		swords[0] = new Item (0, ItemType.sword, 1, "Rookie's Sword",	"Standard Issue");
		swords[1] = new Item (1, ItemType.sword, 1, "Long Sword",		"+25% Attack Size");	
		swords[2] = new Item (2, ItemType.sword, 1, "Sharpened Blade", 	"+10% Critical Chance");	
		swords[3] = new Item (3, ItemType.sword, 1, "Short Sword",		"+2 Max Swings\n-10% Attack Size");
		swords[4] = new Item (4, ItemType.sword, 1, "Sharpened Blade", 	"+20% Critical Chance\n-1 Execute Speed");
		swords[5] = new Item (5, ItemType.sword, 1, "Throwing Blade",	"+1 Max Kills Per Throw");
		swords[6] = new Item (6, ItemType.sword, 2, "Boomerang Sword", 	"Boomerang Throw");		
		swords[7] = new Item (7, ItemType.sword, 2, "Great Sword",		"+50% Attack Size\nSlow Attack Speed");		
		swords[8] = new Item (8, ItemType.sword, 2, "Swift Blade",		"+3 Max Swings\n-1 Execute Speed");
		swords[9] = new Item (9, ItemType.sword, 2, "Deadly Blade",		"+20% Critical Chance");	
		swords[10] = new Item (10, ItemType.sword, 2, "Bastard Sword",	"+20% Attack Size\n+10% Critical Chance");	
		swords[11] = new Item (11, ItemType.sword, 3, "The Mammoth",	"+120% Attack Size\nVery Slow Attack Speed\n-2 Run Speed"); 
		swords[12] = new Item (12, ItemType.sword, 3, "The Flying Horror",	"Boomerang Throw\n+1 Max Kills Per Throw\n+2 Run Speed"); 
		swords[13] = new Item (13, ItemType.sword, 3, "The Scythe",		"+5 Max Kills Per Throw\n+10% Chain Length"); 
		swords[14] = new Item (14, ItemType.sword, 3, "The Flayer",		"+20% Crit Chance\n+30% Attack Size\n+1 Max Swings"); 
		swords[15] = new Item (15, ItemType.sword, 3, "The Needle",		"+2 Execute Speed\n+5 Max Swings\n-20% Attack Size");	

		//Shields	
		shields[0] =  new Item (0, ItemType.shield, 1, "Rookie's Shield",	"Standard Issue");
		shields[1] =  new Item (1, ItemType.shield, 1, "Barbarian's Shield","+1 Run Speed\n+5% Critical Chance");	
		shields[2] =  new Item (2, ItemType.shield, 1, "Sturdy Shield",		"+20% Block Chance");
		shields[3] =  new Item (3, ItemType.shield, 1, "Heavy Shield",		"+30% Block Chance\n-1 Run Speed");
		shields[4] =  new Item (4, ItemType.shield, 1, "Light Shield",		"+1 Quick Recovery");
		shields[5] =  new Item (5, ItemType.shield, 1, "Huge Shield",		"+30% Block Chance\n-1 Quick Recovery");		
		shields[6] =  new Item (6, ItemType.shield, 2, "Cunning Shield",	"+1 Easier Chain Trips\n+1 Run Speed");
		shields[7] =  new Item (7, ItemType.shield, 2, "Artisan's Shield",	"+20% Block Chance\n+1 Max Swings");		
		shields[8] =  new Item (8, ItemType.shield, 2, "Fortified Shield",	"+1 Quick Recovery\n+20% Block Chance");
		shields[9] =  new Item (9, ItemType.shield, 2, "Shield of Freedom",	"+10% Chain Length\n+1 Max Kills Per Throw");		
		shields[10] =  new Item (10, ItemType.shield, 2, "Marauder's Shield","+10% Critical Chance\n+1 Max Swings");		
		shields[11] =  new Item (11, ItemType.shield, 3, "The Boulder",		"+30% Block Chance\n+2 Quick Recovery");	
		shields[12] =  new Item (12, ItemType.shield, 3, "The Wall of Chains",	"+50% Chain Critical Chance\n+1 Easier Chain Trips\n+20% Chain Length");	
		shields[13] =  new Item (13, ItemType.shield, 3, "The Bear",			"+20% Critical Chance\n+2 Max Swings\n-1 Quick Recovery");	
		shields[14] =  new Item (14, ItemType.shield, 3, "The Skirmisher",		"+1 Max Kills Per Throw\n+2 Run Speed\n+20% Block Chance");	
		shields[15] =  new Item (15, ItemType.shield, 3, "The Rampager",		"+30% Critical Chance\n+20% Attack Size");	


		//Helms
		helms[0] = new Item (0, ItemType.helm, 1, "Rookie's Helm",		"Standard Issue");
		helms[1] = new Item (1, ItemType.helm, 1, "Solid Helm",			"+1 Quick Recovery");
		helms[2] = new Item (2, ItemType.helm, 1, "Warrior's Helm",		"+1 Max swings");
		helms[3] = new Item (3, ItemType.helm, 1, "Deadly Helm",		"+1 Execute Speed");
		helms[4] = new Item (4, ItemType.helm, 1, "Helm of Flexibility","+10% Chain Length");
		helms[5] = new Item (5, ItemType.helm, 1, "Thick Helm",			"+20% Block Chance");		
		helms[6] = new Item (6, ItemType.helm, 2, "Assassin's Helm",	"+20% Critical Chance");	
		helms[7] = new Item (7, ItemType.helm, 2, "Relentless Helm",	"+2 Max Swings");		
		helms[8] = new Item (8, ItemType.helm, 2, "Executor's Helm",	"+1 Execute Speed\n+10% Chain Length");
		helms[9] = new Item (9, ItemType.helm, 2, "Helm of Intellect",	"Smarter AI");
		helms[10] = new Item (10, ItemType.helm, 2, "Helm of Spikey Chain",	"+30% Chain Critical Chance\n+1 Run Speed");
		helms[11] = new Item (11, ItemType.helm, 3, "The Crowe",		"+1 Execute Speed\n+20% Chain Length\nSmarter AI");	
		helms[12] = new Item (12, ItemType.helm, 3, "The Iron Skull",	"+30% Block Chance\n+2 Quick Recovery");
		helms[13] = new Item (13, ItemType.helm, 3, "The Panther",		"+30% Critical Chance\n+1 Max Swings");
		helms[14] = new Item (14, ItemType.helm, 3, "The Enterchainer",	"+50% Chain Critical Chance\n+2 Easier Chain Trips\n+2 Quick Recovery");
		helms[15] = new Item (15, ItemType.helm, 3, "The General",		"20% Block Chance\n+2 Max Swings\n+1 Max Kills Per Throw");
		
		// Index 0 in each table is a Standard Issue item whose ApplyGear branch adds nothing, so
		// the starting stats equal the ClearStats bases.
		currentSword = swords[0];
		currentHelm = helms[0];
		currentShield = shields[0];
		
		ApplyGearStats();
	}

					//Player stats (changeable by items)
	public float statRunSpeed;
	/// <summary>
	/// The stat behind Max Swings in item text, e.g. Short Sword's +2.
	/// </summary>
	public int statEnergyMax;
	/// <summary>
	/// Lowered by 0.5 for Great Sword and The Mammoth, whose text reads Slow or Very Slow Attack
	/// Speed.
	/// </summary>
	public float statEnergyTimerMax;
	/// <summary>
	/// The stat behind Quick Recovery in item text.
	/// </summary>
	public int statDownCountMax;
	/// <summary>
	/// The stat behind Execute Speed in item text.
	/// </summary>
	public int statExecuteCountMax;
	/// <summary>
	/// The stat behind Easier Chain Trips: +1 in the text adds 0.5 here, and The Enterchainer's +2
	/// adds 1.0.
	/// </summary>
	public float statChainFallSpeed;
	public bool statSmarterAI;
	/// <summary>
	/// Lowered by 0.25 for Great Sword and by 0.35 for The Mammoth.
	/// </summary>
	public float statAttackTimer;
	/// <summary>
	/// The stat behind Block Chance, held as a fraction: +20% adds 0.2.
	/// </summary>
	public float statDodgeChance;
	public float statCritChance;
	public float statAttackSize;
	/// <summary>
	/// The stat behind Max Kills Per Throw.
	/// </summary>
	public int statThrownKillMax;
	public bool statBoomerang;
	public float statChainLength;
	/// <summary>
	/// The stat behind Chain Critical Chance, held as a fraction.
	/// </summary>
	public float statSpikyChainChance;
	
	//Equipment
	public Item currentSword;
	/// <summary>
	/// Assigning any of the three current items changes no stats until ApplyGearStats runs again.
	/// </summary>
	public Item currentShield;
	public Item currentHelm;

	/// <summary>
	/// Adds one item's bonuses on top of whatever the fields already hold, so it belongs after
	/// ClearStats; applying the same item twice counts its bonuses twice. A null item or an id with
	/// no branch adds nothing. Example: Long Sword takes statAttackSize from the base -0.2 to 0.05.
	/// </summary>
	void ApplyGear(Item item) {
		
		if(item != null) {
			if(item.type == ItemType.sword) {
				if(item.id == 0) {		//Rookie's Sword
				}
				
				if(item.id == 1) {	//Long Sword
					statAttackSize += 0.25f;
				}
				
				if(item.id == 2) {	//Sharpened Blade
					statCritChance += 0.1f;
				}
				
				if(item.id == 3) {	//Short Sword
					statEnergyMax += 2;
					statAttackSize -= 0.1f;
				}
				
				if(item.id == 4) {	//Sharpened
					statCritChance += 0.2f;
					statExecuteCountMax -= 1;
				}
				
				if(item.id == 5) {	//Throwing Sword
					statThrownKillMax += 1;
				}
				
				if(item.id == 6) {	//Boomerang
					statBoomerang = true;
				}
				
				if(item.id == 7) {	//Great Sword
					statAttackSize += 0.5f;
					statEnergyTimerMax -= 0.5f;
					statAttackTimer -= 0.25f;
				}
				
				if(item.id == 8) {	//Swift (Easier combo)
					statEnergyMax += 3;
					statExecuteCountMax -= 1;
				}
				
				if(item.id == 9) {	//Deadly
					statCritChance += 0.2f;
				}
				
				if(item.id == 10) {	//Bastard Sword
					statAttackSize += 0.2f;
					statCritChance += 0.1f;					
				}
				
				if(item.id == 11) {	//Mythic: The Mammoth
					
					statAttackSize += 1.2f;
					statEnergyTimerMax -= 0.5f;
					statAttackTimer -= 0.35f;
					// With the ClearStats base of -1, this leaves statRunSpeed at -3 unless the
					// shield or helm adds speed.
					statRunSpeed -= 2f;
					
				}
				
				if(item.id == 12) {	//Mythic: The Flying Horror
					statBoomerang = true;
					statThrownKillMax += 1;
					
					statRunSpeed += 2f;
				}
				
				if(item.id == 13) {	//Mythic: The Scythe
					statThrownKillMax += 5;
					statChainLength += 0.1f;
				}
				
				if(item.id == 14) {	//Mythic: The Flayer
					statAttackSize += 0.3f;
					statCritChance += 0.2f;
					statEnergyMax += 1;
				}	
				
				if(item.id == 15) {	//Mythic: The Needle:
					statExecuteCountMax += 2;
					statAttackSize -= 0.2f;
					statEnergyMax += 5;
				}	

			}	
			
			//Shields
			if(item.type == ItemType.shield) {
				
				if(item.id == 0) {		//Rookie's Shield
				}
				
				if(item.id == 1) {	//Barbarian's
					statRunSpeed += 1;
					statCritChance += 0.05f;
				}
				
				if(item.id == 2) {	//Sturdy Shield
					statDodgeChance += 0.2f;
				}	
				
				if(item.id == 3) {	//Heavy
					statDodgeChance += 0.3f;
					statRunSpeed -= 1;
				}
				
				if(item.id == 4) {	//Light
					statDownCountMax += 1;
				}
				
				if(item.id == 5) {	//Huge
					statDodgeChance += 0.3f;
					statDownCountMax -= 1;
				}	
				
				if(item.id == 6) {	//Cunning
					statChainFallSpeed += 0.5f;
					statRunSpeed += 1;
				}
				
				if(item.id == 7) {	//Artisan's
					statDodgeChance += 0.2f;
					statEnergyMax++;
				}

				if(item.id == 8) {	//Fort
					statDownCountMax += 1;
					statDodgeChance += 0.2f;
				}
				
				if(item.id == 9) {	//Shield of Freedom
					statChainLength += 0.1f;
					statThrownKillMax++;					
				}	
				
				if(item.id == 10) {	//Marauders
					statCritChance += 0.1f;
					statEnergyMax ++;
				}
				
				if(item.id == 11) {	//Mythic: The Boulder
					statDodgeChance += 0.3f;
					statDownCountMax += 2;				
				}	
				
				if(item.id == 12) {	//Mythic: The Wall of Chains
					statChainFallSpeed += 0.5f;
					statSpikyChainChance += 0.5f;
					statChainLength += 0.2f;
				}
				
				if(item.id == 13) {	//Mythic: The Bear
					statCritChance += 0.2f;
					statEnergyMax += 2;
					statDownCountMax -= 1;
				}	
				
				if(item.id == 14) {	//Mythic: The Skirmisher
					statThrownKillMax++;
					statDodgeChance += 0.2f;
					statRunSpeed += 2;
				}	
				
				if(item.id == 15) {	//Mythic: The Rampager
					statCritChance += 0.3f;
					statAttackSize += 0.2f;
				}	
				
			}
			if(item.type == ItemType.helm) {
				
				if(item.id == 0) {		//Rookie's Helm
				}
				
				if(item.id == 1) {	//Solid Helm:
					statDownCountMax += 1;
				}
				
				if(item.id == 2) {	//Warrior's Helm
					statEnergyMax += 1;
				}	
				
				if(item.id == 3) {	//Deadly Helm
					statExecuteCountMax += 1;
				}
				
				if(item.id == 4) {	//Helm of Flexibility
					statChainLength += 0.1f;
				}
				
				if(item.id == 5) {	//Thick Helm
					statDodgeChance += 0.2f;
				}	
				
				if(item.id == 6) {	//Assassin's Helm
					statCritChance += 0.2f;
				}
				
				if(item.id == 7) {	//Relentless Helm
					statEnergyMax += 2;
				}
				
				if(item.id == 8) {	//Executor's Helm
					statExecuteCountMax += 1;
					statChainLength += 0.1f;
				}
				
				if(item.id == 9) {	//Helm of Intellect
					statSmarterAI = true;
				}	
				
				if(item.id == 10) {	//Helm of Spikey Chain
					statSpikyChainChance += 0.3f;
					statRunSpeed += 1;
				}	
				
				if(item.id == 11) {	//Mythic: The Crowe: Smarter AI
					statExecuteCountMax += 1;
					statChainLength += 0.2f;
					statSmarterAI = true;
				}
				
				if(item.id == 12) {	//Mythic: The Iron Skull
					statDodgeChance += 0.3f;
					statDownCountMax += 2;
				}
				
				if(item.id == 13) {	//Mythic: The Panther:
					statCritChance += 0.3f;
					statEnergyMax += 1;
				}
				
				if(item.id == 14) {	//Mythic: The Enterchainer: Lots of tangles
					// Unlike the other bonuses this assigns rather than adds. Helms are applied
					// straight after ClearStats, before the shield, so the result equals adding
					// 0.5; with The Wall of Chains as shield the total is 0.5 + 0.5 = 1.0.
					statSpikyChainChance = 0.5f;
					statChainFallSpeed += 1f;
					statDownCountMax += 2;
				}
				
				if(item.id == 15) {	//The General:
					statThrownKillMax += 1;
					statEnergyMax += 2;
					statDodgeChance += 0.2f;
				}
				
			}		
		}
	}

	/// <summary>
	/// Helm, then shield, then sword. Every bonus adds except the helm assignment for The
	/// Enterchainer; because helms come first, that assignment lands on the cleared value.
	/// </summary>
	public void ApplyGearStats() {
		ClearStats();
		
		ApplyGear(currentHelm);
		ApplyGear(currentShield);
		ApplyGear(currentSword);
	}
	
	/// <summary>
	/// Not every base is zero: run speed and max swings start at -1, and attack size and chain
	/// length at -0.2, so item bonuses are offsets from these. Example: The Flayer with The
	/// Rampager gives attack size -0.2 + 0.3 + 0.2 = 0.3 and crit chance 0.2 + 0.3 = 0.5.
	/// </summary>
	void ClearStats() {
		statRunSpeed = -1;
		statEnergyMax = -1;
		statEnergyTimerMax = 0;
		statDownCountMax = 0;
		statExecuteCountMax = 0;
		statChainFallSpeed = 0;
		statSmarterAI = false;
		statAttackTimer = 0;
		statDodgeChance = 0;
		statCritChance = 0;
		statAttackSize = -0.2f;
		statThrownKillMax = 0;
		statBoomerang = false;
		statChainLength = -0.2f;
		statSpikyChainChance = 0f;
	}
}
