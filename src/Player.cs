/*
 * Runs one fighter in a chained two-player brawler: a human player, the AI ally, or an enemy, told
 * apart by the sign and value of playerNumber. Each frame Update fills a shared set of control
 * fields (input, firePressed, fireReleased, run, runPressed, executePressed, throwWeapon) from one
 * input source. Those sources are devices, the ally AI or an enemy AI. Update then applies
 * execution, getting up, movement, swings with energy, partner tripping, throwing and sprite
 * flipping. Fall, GetUp, Die and KillInstantly move a fighter between standing, downed and dead.
 * StartExecute, Pin, Unpin and FinishExecute tie an executor to a pinned victim. Awake must fill
 * playerStats before Start reads it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Positive playerNumber values 1 and 2 are the two players. SetupAI stores enemy types as
/// negatives, and several branches test for -5 and -6 specifically.
/// </summary>
public class Player : MonoBehaviour {
	public int playerNumber = 1;
	public bool isPlayer = true;

	//Character stats
	public float acceleration = 55f;
	/// <summary>
	/// Speed lost per second on an axis whose input is inside the dead zone.
	/// </summary>
	public float decceleration = 50f;
	public float walkSpeed = 10f;
	public float runSpeed = 20f;
	/// <summary>
	/// An axis reading below 0.35 in magnitude counts as released, which lets that axis decelerate.
	/// </summary>
	private float deadZone = 0.35f;

	//Teamwork
	public float maxDistance = 10f;
	/// <summary>
	/// Relative speed between partners above which a stretched chain trips both; InitializeStats
	/// rescales it.
	/// </summary>
	public float fallSpeed = 5f;
	/// <summary>
	/// Run presses still needed to stand up; any value above zero means the fighter is down and
	/// frozen.
	/// </summary>
	public int downCount;
	/// <summary>
	/// Value that Fall and Pin reset downCount to.
	/// </summary>
	public int maxDownCount = 6;
	public Player partner;
	/// <summary>
	/// Set by Pin while another fighter executes this one; blocks struggling up and excludes it
	/// from new executions.
	/// </summary>
	public bool pinned;
	private float fallImmuneTimerMax = 0.1f;
	/// <summary>
	/// Counts down every frame; partners only trip when both timers are below zero, so a swing or
	/// fall can set it to buy 0.1 s of grace.
	/// </summary>
	public float fallImmuneTimer;

	//Execution
	private Player executing;
	/// <summary>
	/// Hits left in the current execution; each accepted press lowers it and reaching zero starts
	/// FinishExecute.
	/// </summary>
	private int executeHitCount;
	/// <summary>
	/// A downed opponent must be closer than this to be executed or to light the mobile execute
	/// button.
	/// </summary>
	private float executeRange = 1f;
	/// <summary>
	/// Presses needed per execution; stats can lower it.
	/// </summary>
	private int executeHitMax = 4;

	//Melee
	public ThrownWeapon weaponPrefab;
	private ThrownWeapon lastThrownWeapon;
	private float throwSpeed = 18f;
	private float throwSpin = 1500f;
	/// <summary>
	/// Copied into each thrown sword's killsRemaining, so a value of 2 lets one throw kill twice.
	/// </summary>
	private int thrownKillMax = 1;
	/// <summary>
	/// False after a throw until PickupWeapon; swings, throws and executions all need it.
	/// </summary>
	private bool hasWeapon = true;
	private float attackCooldownMax = 0.25f;
	private float attackCooldown;
	/// <summary>
	/// Swings available before a forced rest; each released swing costs one.
	/// </summary>
	private int energy = 3;
	private int energyMax = 3;
	/// <summary>
	/// Seconds without swinging before energy refills in one step to energyMax.
	/// </summary>
	private float energyTimerMax = 1f;
	private float energyTimer;

	//Death
	public bool dead;

	//Input
	private Vector2 lastFacing = Vector2.up;
	/// <summary>
	/// Last non-zero input, used as the throw direction so a standing fighter still throws where it
	/// last aimed.
	/// </summary>
	private Vector2 lastInput = Vector2.up;
	/// <summary>
	/// Minimum gap between execution hits.
	/// </summary>
	private float executeTimerMax = 0.2f;
	private float executeTimer;
	/// <summary>
	/// True during the 0.3 s pause in FinishExecute, keeping the fighter frozen and blocking a new
	/// StartExecute.
	/// </summary>
	private bool executeInProgress;
	private float animFlipTimerMax = 0.1f;
	/// <summary>
	/// Limits sprite mirroring to once per 0.1 s so small velocity jitter around zero does not
	/// flicker the sprite.
	/// </summary>
	private float animFlipTimer;

	// Animation
	public Weapon weapon;
	public Animator animator;
	public Animator bodyAnimator;
	public SpriteRenderer weaponSprite;
	public SpriteRenderer downSprite;
	public SpriteRenderer executeSprite;
	public Transform overlay;
	public Transform bloodSplat;
	public SpriteRenderer buttonPrompt;
	public Sprite ASprite;
	public Sprite BSprite;
	public Sprite ASpriteController;
	public Sprite BSpriteController;
	public Sprite ASpriteMobile;
	public Sprite BSpriteMobile;
	public SpriteRenderer Ring;
	public Animator spark;
	public SpriteRenderer pinnedAlert;

	// AI Stuff
	private bool entered = true;
	/// <summary>
	/// Seconds between AI decisions; smaller values make an AI act and retarget faster.
	/// </summary>
	private float thinkingTime = 2f;
	private float wanderAccuracy = 5f;
	private float wanderTimer;
	private Vector2 AITarget;
	private float actionTimer;
	private Player targetPlayer;
	private bool attacking;
	private Vector2 entryPoint;
	private bool followMode;
	/// <summary>
	/// Counts down a mammoth swing wind-up; while positive the mammoth stands still.
	/// </summary>
	private float mammothSwingTimer;
	/// <summary>
	/// Set when the sword is raised; the mammoth AI releases the swing once its timer drops below
	/// 0.3 s.
	/// </summary>
	private bool mammothUp;
	private bool canCharge;

	// Graphics
	public SpriteRenderer shield;
	public SpriteRenderer head;
	public SpriteRenderer sword;
	public Sprite[] heads1;
	public Sprite[] heads2;
	public Sprite[] heads3;
	public Sprite[] heads4;
	public Sprite[] heads5;
	public Sprite[] heads6;
	public Sprite[] shields1;
	public Sprite[] shields2;
	public Sprite[] shields3;
	public Sprite[] shields4;
	public Sprite[] shields5;
	public Sprite[] shields6;
	public Sprite[] swords1;
	public Sprite[] swords2;
	public Sprite[] swords3;
	public Sprite[] swords4;
	public Sprite[] swords5;
	public Sprite[] swords6;

	// Mobile
	public CNJoystick joystick;
	/// <summary>
	/// Normalized joystick direction written by the joystick events and read as input on mobile.
	/// </summary>
	public Vector2 currJoyInput = Vector2.zero;
	private float weaponScale = 1f;
	/// <summary>
	/// Distance a dead player's body must move before another blood splat is left.
	/// </summary>
	private float deadBloodSpawnDistance = 0.3f;
	private Vector2 input;
	private bool firePressed;
	private bool fireReleased;
	private bool run;
	private bool runPressed;
	private bool executePressed;
	private bool throwWeapon;
	public TouchButton attackButton;
	public TouchButton executeButton;
	public TouchButton throwButton;
	/// <summary>
	/// Kept from Start because FocusExecuteButton repoints executeButton at the attack button and
	/// UnfocusExecuteButton needs the original back.
	/// </summary>
	private TouchButton originalExecuteButton;
	private Sprite originalAttackSprite;

	// Character Stats
	public StatManager playerStats;
	public float dodgeChance;
	private bool boomerangeSword;
	public ThrownWeapon corpseWeapon;
	/// <summary>
	/// Position of the last trail splat, compared against deadBloodSpawnDistance.
	/// </summary>
	private Vector2 prevBloodSpawnPos;
	public Transform graphicsObject;
	private GameObject shieldChild;
	public bool dontTrip;
	/// <summary>
	/// Raised by player 1 after running straight for over 0.1 s; the ally reads it through
	/// partner.followMe to switch to following.
	/// </summary>
	public bool followMe;
	/// <summary>
	/// Player 1's velocity heading in radians from the previous frame, used to test whether input
	/// keeps the same line.
	/// </summary>
	private float angleHeading;
	private float followTimer;
	public bool hasFallen;
	public bool hasThrown;

	/// <summary>
	/// Only numbers 1 and 2 get a StatManager here; every other fighter keeps playerStats null, so
	/// Start skips InitializeStats for it.
	/// </summary>
	void Awake () {
		if (playerNumber == 1) {
			playerStats = GameObject.Find("Player1Stats").GetComponent<StatManager>();
		} else if (playerNumber == 2) {
			playerStats = GameObject.Find("Player2Stats").GetComponent<StatManager>();
		}
	}

	void Start() {
		if (playerNumber == 1) {
			animator.SetBool("Purple", true);
			head.sprite = playerStats.currentHelm.spriteB;
			shield.sprite = playerStats.currentShield.spriteB;
			sword.sprite = playerStats.currentSword.spriteB;

			if (GM.isMobile) {
				originalExecuteButton = executeButton;
				originalAttackSprite = attackButton.GetComponentInChildren<SpriteRenderer>().sprite;
			}
		} else if (playerNumber == 2) {
			// Player 2 gets quick decisions, tight aim and charging, which the ally logic in
			// GetAllyInput uses when it drives this fighter.
			thinkingTime = .4f;
			wanderAccuracy = 1f;
			canCharge = true;
			animator.SetBool("Green", true);
			head.sprite = playerStats.currentHelm.spriteG;
			shield.sprite = playerStats.currentShield.spriteG;
			sword.sprite = playerStats.currentSword.spriteB;
		} else {
			animator.SetBool("Enemy", true);
		}

		// Mobile is checked after controllers, so on mobile the mobile prompt sprites win.
		if (!GM.isKeyboardGame) {
			ASprite = ASpriteController;
			BSprite = BSpriteController;
		}

		if (GM.isMobile) {
			ASprite = ASpriteMobile;
			BSprite = BSpriteMobile;
		}

		if (playerNumber == 2 && GM.isSinglePlayer) {
			Ring.enabled = false;
		}

		// The joystick events feed currJoyInput, which GetPlayerInput uses as input on mobile.
		if (joystick != null) {
			joystick.FingerLiftedEvent += StopMoving;
			joystick.JoystickMovedEvent +=	JoystickMovedEventHandler;
		}

		if (playerStats != null) {
			InitializeStats();
		}

		// GraphicsObject's x scale later decides which side the mammoth's shield faces.
		graphicsObject = transform.FindChild("Graphics");

		if (!isPlayer) {
			// Only enemies fetch the alternate shield; GetUp and FinishExecute hide it again after
			// re-enabling every sprite.
			shieldChild = shield.transform.FindChild("MountainShield").gameObject;
		}
		if (playerNumber == -6) {
			rigidbody2D.mass = 20f;
		}
	}

	/// <summary>
	/// Adds the equipped-item bonuses in playerStats onto the base values, so it must run once,
	/// after Awake has found the stats. It also adds to the shared GM.statSpikyChainChance that
	/// OnTriggerExit2D rolls against.
	/// </summary>
	void InitializeStats() {
		// Buffs any stats depending on items equipped!

		// Better Sprint!
		var original = runSpeed;
		// Acceleration is scaled by the same ratio as run speed. With runSpeed 20 and a bonus of
		// 5, runSpeed becomes 25 and acceleration 55 × 25/20 = 68.75.
		runSpeed += playerStats.statRunSpeed;
		acceleration *= runSpeed / original;
		// Scales fallSpeed by the pair's average run speed against the base, and reads both
		// players' stats. Bonuses of 5 and 0 give (5 + 0 + 40) / 40 = 1.125, so fallSpeed 5
		// becomes 5.625.
		fallSpeed *= (GM.player1.playerStats.statRunSpeed + GM.player2.playerStats.statRunSpeed + original*2f) / (original*2f);

		// More Stamina!
		energy += playerStats.statEnergyMax;
		energyMax += playerStats.statEnergyMax;
		energyTimerMax -= playerStats.statEnergyTimerMax;
		maxDownCount -= playerStats.statDownCountMax;
		executeHitMax -= playerStats.statExecuteCountMax;
		// With this stat, thinkingTime 2 becomes about 1.54 s between AI decisions.
		if (playerStats.statSmarterAI) {
			thinkingTime /= 1.3f;
		}

		// Faster Attacks!
		attackCooldownMax -= playerStats.statAttackTimer;
		weapon.critChance += playerStats.statCritChance;
		// A bonus of 0.2 gives weaponScale 1.2, applied here and again whenever Update mirrors the
		// weapon.
		weaponScale = 1f + playerStats.statAttackSize;

		//WS Mammoth
		if (playerNumber == -6) {
			weapon.transform.localScale = new Vector3(1f * weaponScale, 1f * weaponScale, 1f);
		} else {
			// Bigger Weapon!
			weapon.transform.localScale = new Vector3(1f * weaponScale, 1f * weaponScale, 1f);
		}

		// More Dodging!
		dodgeChance += playerStats.statDodgeChance;

		// Throw Lives!
		thrownKillMax += playerStats.statThrownKillMax;

		// Boomerang Sword!
		boomerangeSword = playerStats.statBoomerang;

		// Spiky chains!
		GM.statSpikyChainChance += playerStats.statSpikyChainChance;
	}

	void Update() {
		// The z position follows the collider's vertical centre times 100, so a fighter at y = 2
		// gets z = 200 and depth tracks height on screen.
		transform.position = new Vector3(transform.position.x, transform.position.y, collider2D.bounds.center.y*100);

		// Getting input
		if (isPlayer) {
			// Devices drive player 1, and player 2 only outside single player; in single player
			// player 2 is run by GetAllyInput.
			if (this == GM.player1 || (this == GM.player2 && !GM.isSinglePlayer)) {
				if (!GM.gamePaused) {
					GetPlayerInput();
				}
			} else {
				if (!GM.gamePaused) {
					GetAllyInput();
				}
			}

			if (dead) {
				DeadBehaviour();
			}
		} else {
			GetAIInput();
		}

		// Execution
		executeTimer -= Time.deltaTime;
		// One execute press either starts an execution on a nearby downed foe or, after the 0.2 s
		// gap, lands one hit. With executeHitMax 4 the sound index runs 0, 1, 2, 3, and the fourth
		// hit starts FinishExecute.
		if (executePressed && hasWeapon && downCount <= 0) {
			if (executing == null && !executeInProgress) {
				StartExecute();
			} else if (executeTimer < 0) {
				executeTimer = executeTimerMax;
				executeHitCount--;
				animator.SetTrigger("ExecuteDown");
				SoundManager.Execute(3 - executeHitCount);
				ExecuteEffects();
				if (executeHitCount == 0) {
					StartCoroutine(FinishExecute());
				}
			}
		}

		// Can't Move
		if (downCount > 0 || executing != null || executeInProgress) {
			// Inputs are cleared after they were read, so movement, swings and throws below see
			// nothing. RunPressed is left alone because it drives getting up.
			rigidbody2D.velocity = Vector2.zero;
			input = Vector2.zero;
			firePressed = false;
			fireReleased = false;
			executePressed = false;
			throwWeapon = false;

			// Each run press while down, free and not executing lowers downCount. With
			// maxDownCount 6, downCount 5 shows downSpriteArray[1], and reaching 0 calls GetUp.
			if (runPressed && !pinned && !dead && executing == null && !executeInProgress) {
				downCount--;
				if (downCount == 0) {
					GetUp();
				} else {
					downSprite.sprite = GM.downSpriteArray[6 - downCount];
				}
			}
		}

		// Movement
		var speed = 0f;
		// Speed cap for this frame; device and mobile input set run to true, so players always use
		// runSpeed.
		if (run) {
			speed = runSpeed;
		} else {
			speed = walkSpeed;
		}

		// Input is normalized, so diagonal input accelerates no faster than straight input, and AI
		// input vectors of any length act alike.
		rigidbody2D.velocity += (input.normalized*acceleration * Time.deltaTime);

		if (rigidbody2D.velocity.magnitude > speed) {
			rigidbody2D.velocity = rigidbody2D.velocity.normalized * speed;
		}

		// Each axis without input brakes on its own and snaps to zero once under six frames of
		// braking. At 50 units/s² and 0.016 s frames that is 0.8 per frame, snapping below 4.8.
		if (Mathf.Abs(input.x) < deadZone) {
			if (Mathf.Abs(rigidbody2D.velocity.x) > 0f) {
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x - Mathf.Sign(rigidbody2D.velocity.x)*decceleration * Time.deltaTime, rigidbody2D.velocity.y);
				if (Mathf.Abs(rigidbody2D.velocity.x) < 6f*decceleration*Time.deltaTime) {
					rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
				}
			}
		}

		if (Mathf.Abs(input.y) < deadZone) {
			if (Mathf.Abs(rigidbody2D.velocity.y) > 0f) {
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, rigidbody2D.velocity.y - Mathf.Sign(rigidbody2D.velocity.y)*decceleration * Time.deltaTime);
				if (Mathf.Abs(rigidbody2D.velocity.y) < 6f*decceleration*Time.deltaTime) {
					rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0);
				}
			}
		}

		// LastFacing keeps the last non-zero velocity, so a stopped fighter still aims its swing,
		// sprite and spark the way it was moving.
		if (rigidbody2D.velocity != Vector2.zero) {
			lastFacing = rigidbody2D.velocity;
		}

		if (input != Vector2.zero) {
			lastInput = input;
		}

		// Attacking
		attackCooldown -= Time.deltaTime;
		// The weapon's rotation subtracts 90° so its up axis points along the facing: facing right
		// (1, 0) gives 0° − 90° = −90°. The mammoth instead uses a fixed ±90° from its sprite
		// flip.
		if (attackCooldown <= 0f && energy > 0) {
			var angle = Mathf.Atan2(lastFacing.y, lastFacing.x) * Mathf.Rad2Deg - 90;

			if (playerNumber == -6) {
				if (animator.transform.localScale.x < 0) {
					angle = -90;
				} else {
					angle = 90;
				}
			}

			weapon.transform.eulerAngles = new Vector3(0, 0, angle);
			// The weapon is mirrored on x when facing right, keeping its art the same way round as
			// the body.
			if (lastFacing.x > 0f) {
				if (playerNumber == -6) {
					weapon.transform.localScale = new Vector3(-1f * weaponScale, 1f * weaponScale, 1f);
				} else {
					weapon.transform.localScale = new Vector3(-1f * weaponScale, 1f * weaponScale, 1f);
				}
			} else {
				if (playerNumber == -6) {
					weapon.transform.localScale = new Vector3(1f * weaponScale, 1f * weaponScale, 1f);
				} else {
					weapon.transform.localScale = new Vector3(1f * weaponScale, 1f * weaponScale, 1f);
				}
			}

			// Holding fire raises the sword and releasing it slashes; ResetTrigger clears any
			// queued slash so a new press starts a fresh wind-up.
			if (firePressed && hasWeapon) {
				animator.ResetTrigger("Slash");
				animator.SetTrigger("SwordUp");
				mammothUp = true;
			}

			// A release costs one energy and restarts both the cooldown and the refill timer.
			// Players also lunge along their input and get trip grace so their own lunge cannot
			// snap the chain.
			if (fireReleased && hasWeapon) {
				animator.SetTrigger("Slash");
				weapon.Attack();
				SoundManager.SwordSwing();
				attackCooldown = attackCooldownMax;
				energy--;
				energyTimer = energyTimerMax;
				if (isPlayer) {
					StartCoroutine(GM.cameraManager.CameraShake(.15f,.1f));
					rigidbody2D.AddForce(input*1000f);
					StartCoroutine(SetDontTrip());
					fallImmuneTimer = fallImmuneTimerMax;
				}
			}
		}

		// Refill happens only after a full energyTimerMax without swinging. With energyMax 3 and a
		// 1 s timer, three quick swings lock attacks until one second after the last.
		if (energyTimer > 0) {
			energyTimer -= Time.deltaTime;
		} else {
			if (energy != energyMax) {
				energy = energyMax;
			}
		}

		if (energy == 0) {
			animator.SetBool("SwordOnCooldown", true);
		} else {
			animator.SetBool("SwordOnCooldown", false);
		}

		// Tripping
		fallImmuneTimer -= Time.deltaTime;

		// Partners trip only when every test holds: farther apart than maxDistance, moving apart
		// faster than fallSpeed, each heading within 45° of straight away from the other, and both
		// grace timers expired. Each then falls away from the other.
		if (partner != null) {
			var relativeSpeed = (rigidbody2D.velocity - partner.rigidbody2D.velocity).magnitude;
			var distance = Vector2.Distance(partner.transform.position, transform.position);
			if (distance > maxDistance && relativeSpeed > fallSpeed) {
				if (IsRunningAway() && partner.IsRunningAway()) {
					if (fallImmuneTimer < 0f && partner.fallImmuneTimer < 0f) {
						Trip(transform.position - partner.transform.position);
						partner.Trip(partner.transform.position - transform.position);
						GM.chainManager.AllChainGoRed();
					}
				}
			}
		}

		// Throwing Weapon
		if (throwWeapon && hasWeapon) {
			// The thrown sword gets a random start angle, speed 18 along lastInput and 1500°/s of
			// spin. It carries its owner, kill count and boomerang flag, which HitboxTriggerStay2D
			// reads on impact.
			SoundManager.SwordSwing();
			var t = Instantiate(weaponPrefab, transform.position, Quaternion.identity) as ThrownWeapon;
			t.killsRemaining = thrownKillMax;
			t.boomerang = boomerangeSword;
			t.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
			t.thrower = this;
			t.graphic.sprite = playerStats.currentSword.spriteG;
			var direction = lastInput;
			t.rigidbody2D.velocity = direction.normalized * throwSpeed;
			t.rigidbody2D.angularVelocity = throwSpin;
			hasWeapon = false;
			weaponSprite.enabled = false;
			lastThrownWeapon = t;
			hasThrown = true;
		}

		// Animations
		animator.SetFloat("Speed", rigidbody2D.velocity.magnitude);

		// The animator is mirrored to −1 on x when facing right. The flip timer is only reset when
		// a flip actually happens.
		animFlipTimer -= Time.deltaTime;
		// Character Flip
		if (animFlipTimer <= 0f) {
			if (lastFacing.x > 0f) {
				if (animator.transform.localScale.x > 0f) {
					animator.transform.localScale = new Vector3(-1f, 1f, 1f);
					animFlipTimer = animFlipTimerMax;
				}
			} else {
				if (animator.transform.localScale.x < 0f) {
					animator.transform.localScale = new Vector3(1f, 1f, 1f);
					animFlipTimer = animFlipTimerMax;
				}
			}
		}

		// On mobile, player 1's original execute button is highlighted while IsCloseExecute finds
		// a downed foe in range.
		if (GM.isMobile) {
			if (playerNumber == 1) {

				Debug.Log("execute button: " + originalExecuteButton);
				if (IsCloseExecute()) {
					originalExecuteButton.GetComponent<Animator>().SetBool("Highlight",true);
				} else {
					originalExecuteButton.GetComponent<Animator>().SetBool("Highlight",false);
				}
			}
		}
	}

	/// <summary>
	/// Fills the control fields for a human player. In a shared keyboard game player 1 uses the
	/// K-prefixed bindings and player 2 sums both pad sets. Otherwise the pad is read and a
	/// non-zero keyboard direction replaces it.
	/// </summary>
	void GetPlayerInput() {
		if (!GM.isMobile) {
			if (GM.isKeyboardGame && !GM.isSinglePlayer) {
				if (playerNumber == 1) {
					firePressed = Input.GetButton ("KFire" + playerNumber);
					fireReleased = Input.GetButtonUp ("KFire" + playerNumber);
					run = Input.GetButton ("KRun" + playerNumber);
					runPressed = Input.GetButtonDown ("KRun" + playerNumber);
					executePressed = Input.GetButtonDown ("KExecute" + playerNumber);
					throwWeapon = Input.GetButtonDown ("KThrow" + playerNumber);

					input = new Vector2 (Input.GetAxisRaw ("KHorizontal" + playerNumber), Input.GetAxisRaw ("KVertical" + playerNumber));
				} else if (playerNumber == 2) {
					
					// Adding both pads' axes lets either pad steer player 2; pushing both the same
					// way gives a longer vector that Update normalizes anyway.
					var moveInput1 = new Vector2 (Input.GetAxisRaw ("Horizontal1"), Input.GetAxisRaw ("Vertical1"));
					var moveInput2 = new Vector2 (Input.GetAxisRaw ("Horizontal2"), Input.GetAxisRaw ("Vertical2"));

					input = moveInput1 + moveInput2;
					firePressed = Input.GetButton ("Fire1") || Input.GetButton ("Fire2");
					fireReleased = Input.GetButtonUp ("Fire1") || Input.GetButtonUp ("Fire2");
					run = Input.GetButton ("Run1") || Input.GetButton ("Run2");
					runPressed = Input.GetButtonDown ("Run1") || Input.GetButtonDown ("Run2");
					executePressed = Input.GetButtonDown ("Execute1") || Input.GetButtonDown ("Execute2");
					throwWeapon = Input.GetButtonDown ("Throw1") || Input.GetButtonDown ("Throw2");
				}
			} else {
				input = new Vector2 (Input.GetAxisRaw ("Horizontal" + playerNumber), Input.GetAxisRaw ("Vertical" + playerNumber));
				firePressed = Input.GetButton ("Fire" + playerNumber) || Input.GetButton ("KFire" + playerNumber);
				fireReleased = Input.GetButtonUp ("Fire" + playerNumber) || Input.GetButtonUp ("KFire" + playerNumber);
				run = Input.GetButton ("Run" + playerNumber) || Input.GetButton ("KRun" + playerNumber);
				runPressed = Input.GetButtonDown ("Run" + playerNumber) || Input.GetButtonDown ("KRun" + playerNumber);
				executePressed = Input.GetButtonDown ("Execute" + playerNumber) || Input.GetButtonDown ("KExecute" + playerNumber);
				throwWeapon = Input.GetButtonDown ("Throw" + playerNumber) || Input.GetButtonDown ("KThrow" + playerNumber);
				var keyboardInput = new Vector2 (Input.GetAxisRaw ("KHorizontal" + playerNumber), Input.GetAxisRaw ("KVertical" + playerNumber));
				if (keyboardInput != Vector2.zero) {
					input = keyboardInput;
				}
			}
			// Run is forced on after the reads above, so the run buttons only matter through
			// runPressed for getting up.
			run = true;
		} else {
			input = currJoyInput;
			firePressed = attackButton.ButtonHeld;
			fireReleased = attackButton.ButtonReleased;
			run = true;
			// On mobile a tap on the attack button also counts as a run press, which is how a
			// downed mobile player struggles up.
			runPressed = attackButton.ButtonPressed;
			executePressed = executeButton.ButtonPressed;
			throwWeapon = throwButton.ButtonPressed;
		}

		// Player 1 counts as running straight when the input angle is within 45° of last frame's
		// heading, either forward or back, and speed exceeds runSpeed − 1. With heading up (π/2),
		// input up gives 0 and counts, while input left gives π/2 and clears followTimer.
		if (playerNumber == 1) {
			var modAngle = Mathf.Atan2(input.y, input.x) - angleHeading;
			if ((modAngle < Mathf.PI/4 && modAngle > -Mathf.PI/4) || (modAngle > 3*Mathf.PI/4 || modAngle < -3*Mathf.PI/4)) {
				if (rigidbody2D.velocity.magnitude > runSpeed - 1f) {
					followTimer += Time.deltaTime;
					if (followTimer > 0.1f) {
						followMe = true;
					}
				} else {
					followMe = false;
					followTimer = 0f;
				}
			} else {
				followMe = false;
				followTimer = 0f;
			}

			angleHeading = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x);
		}
	}

	/// <summary>
	/// Negative numbers pick the AI: −5 uses the frenzy logic, −6 the mammoth logic, all others the
	/// normal logic.
	/// </summary>
	void GetAIInput() {
		if (playerNumber == -5) {
			GetFrenzyAIInput();
		} else if (playerNumber == -6) {
			GetMammothAIInput();
		} else {
			GetNormalAIInput();
		}

	}

	void GetNormalAIInput() {
		// Goal logic
		actionTimer -= Time.deltaTime;

		// ActionTimer gates every AI action; falling below −0.1 resets it to a full thinkingTime.
		if (actionTimer < -.1f) {
			actionTimer = thinkingTime;
		}

		// The AI clears its controls each frame, so every press it makes lasts exactly one frame.
		runPressed = false;
		run = false;
		firePressed = false;
		fireReleased = false;
		executePressed = false;

		// On each wander timeout the AI targets the nearer player, skipping one that is dead or
		// pinned. The aim point is 80% toward that player and 20% the old aim, plus random scatter
		// up to wanderAccuracy. With the target at (10, 0) and the old aim at (0, 0), that gives
		// (8, 0) before scatter.
		if (wanderTimer <= 0) {
			var p1 = Vector3.Distance(transform.position, GM.player1.transform.position);
			var p2 = Vector3.Distance(transform.position, GM.player2.transform.position);
			if (p1 < p2 || GM.player2.dead || GM.player2.pinned) {
				targetPlayer = GM.player1;
				if (GM.player1.dead || GM.player1.pinned) {
					targetPlayer = GM.player2;
				}
			} else {
				targetPlayer = GM.player2;
			}

			AITarget = Vector2.Lerp(targetPlayer.transform.position, AITarget, 0.2f) + Random.insideUnitCircle * wanderAccuracy;
			wanderTimer = Random.Range(0.2f, thinkingTime);
		} else {
			wanderTimer -= Time.deltaTime;
		}

		var distance = Vector2.Distance (targetPlayer.transform.position, transform.position);

		// A downed AI struggles once per thinkingTime.
		if (downCount > 0 && actionTimer <= 0f) {
			runPressed = true;
			actionTimer += thinkingTime;
		}

		// While executing, the AI hits once a second, or every 0.2 s when neither player can
		// interfere.
		if (executing != null && actionTimer <= 0f) {
			executePressed = true;
			if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
				actionTimer += .2f;
			} else {
				actionTimer += 1f;
			}
		}

		if (canCharge && downCount <= 0) {
			run = true;
		}

		// Within 5 units the AI holds its sword up. At under 1 unit from a downed target it starts
		// an execution, and at under 1.5 from a standing one it releases a swing.
		if (distance < 5f && downCount == 0) {
			if (downCount == 0) {
				firePressed = true;
				attacking = true;
			}
			if (distance < 1f && targetPlayer.downCount > 0 && executing == null && !executeInProgress) {
				if (actionTimer <= 0f) {
					executePressed = true;
					if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
						actionTimer += .4f;
					} else {
						actionTimer += 2f;
					}
				}
			} else if (distance < 1.5f && targetPlayer.downCount == 0 && executing == null && actionTimer <= 0f && !executeInProgress) {
				fireReleased = true;
				actionTimer += thinkingTime;
			}
		} else if (downCount == 0 && attacking) {
			// Leaving range while the sword is up releases it, so a raised swing is never held
			// forever.
			fireReleased = true;
			attacking = false;
		}

		// Until it reaches entryPoint the enemy walks there with colliders off; within 1 unit it
		// turns them on and becomes targetable for the ally.
		if (!entered) {
			AITarget = entryPoint;
			if (Vector2.Distance(collider2D.bounds.center, entryPoint) < 1f) {
				GetComponent<CircleCollider2D>().enabled = true;
				GetComponentInChildren<Hitbox>().collider2D.enabled = true;
				entered = true;
				GM.targetableEnemies.AddLast(this);
			}
		}

		// Any time charged to actionTimer this frame is topped back up so the next decision is at
		// least a think away.
		if (actionTimer < 0f) {
			actionTimer += thinkingTime;
		}
		// The raw offset to the aim point is used; Update normalizes it, so distance does not
		// change acceleration.
		input = AITarget - (Vector2)transform.position;
	}

	void GetMammothAIInput() {
		// Goal logic
		actionTimer -= Time.deltaTime;

		// Shares the normal AI's targeting and timers but swings differently: a slow wind-up, a
		// long hold and no movement while swinging.
		if (actionTimer < -.1f) {
			actionTimer = thinkingTime;
		}

		runPressed = false;
		run = false;
		firePressed = false;
		fireReleased = false;
		executePressed = false;

		if (wanderTimer <= 0) {
			var p1 = Vector3.Distance(transform.position, GM.player1.transform.position);
			var p2 = Vector3.Distance(transform.position, GM.player2.transform.position);
			if (p1 < p2 || GM.player2.dead || GM.player2.pinned) {
				targetPlayer = GM.player1;
				if (GM.player1.dead || GM.player1.pinned) {
					targetPlayer = GM.player2;
				}
			} else {
				targetPlayer = GM.player2;
			}

			AITarget = Vector2.Lerp(targetPlayer.transform.position, AITarget, 0.2f) + Random.insideUnitCircle * wanderAccuracy;
			wanderTimer = Random.Range(0.2f, thinkingTime);
		} else {
			wanderTimer -= Time.deltaTime;
		}

		var distance = Vector2.Distance (targetPlayer.transform.position, transform.position);

		if (downCount > 0 && actionTimer <= 0f) {
			runPressed = true;
			actionTimer += thinkingTime;
		}

		if (executing != null && actionTimer <= 0f) {
			executePressed = true;
			if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
				actionTimer += .2f;
			} else {
				actionTimer += 1f;
			}
		}

		if (canCharge && downCount <= 0) {
			run = true;
		}

		// The mammoth starts a swing from 4 units away, farther than the normal AI's 1.5.
		var swingDistance = 4f;

		if (downCount == 0) {
			// A swing in progress blocks both executing and starting another swing.
			if (distance < 1f && targetPlayer.downCount > 0 && executing == null && !executeInProgress && mammothSwingTimer <= 0f) {
				if (actionTimer <= 0f) {
					executePressed = true;
					if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
						actionTimer += .4f;
					} else {
						actionTimer += 2f;
					}
				}
			} else if (distance < swingDistance && targetPlayer.downCount == 0 && executing == null && actionTimer <= 0f && !executeInProgress && mammothSwingTimer <= 0f) {
				// Starting a swing holds fire for this frame to raise the sword. Release comes
				// about 1.5 s later, when the timer drops below 0.3.
				mammothSwingTimer = 1.8f;
				firePressed = true;
			}
		} else if (downCount == 0 && attacking) {
			fireReleased = true;
			attacking = false;
		}

		if (!entered) {
			AITarget = entryPoint;
			if (Vector2.Distance(collider2D.bounds.center, entryPoint) < 1f) {
				GetComponent<CircleCollider2D>().enabled = true;
				GetComponentInChildren<Hitbox>().collider2D.enabled = true;
				entered = true;
				GM.targetableEnemies.AddLast(this);
			}
		}

		if (mammothSwingTimer > 0) {
			mammothSwingTimer -= Time.deltaTime;

			// MammothUp stays false if Update's cooldown or energy test stopped the raise, and
			// then no release follows.
			if (mammothUp && mammothSwingTimer < 0.3f) {
				fireReleased = true;
				mammothUp = false;
			}
		}

		// The mammoth stands still for the whole swing timer.
		if (mammothSwingTimer > 0f) {
			input = Vector2.zero;
		} else {
			input = AITarget - (Vector2)transform.position;
		}
	}

	/// <summary>
	/// Knocks the fighter down: updates fall missions, hides the standing sprites, shows the downed
	/// sprite, turns off its colliders and sets downCount to maxDownCount. Calling it again on a
	/// fighter already down resets the count.
	/// </summary>
	public void Fall(bool canDodge = true) {
		hasFallen = true;

		if (isPlayer) {
			foreach (var m in InventoryManager.Instance.currentMissions) {
				if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
					if (m.type == MissionType.fall) {
						m.progress += 1;
					}
				}
			}
		} else {
			// The frenzy enemy's mission counts only when it falls with no energy left.
			foreach (var m in InventoryManager.Instance.currentMissions) {
				if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
					if (m.type == MissionType.killFrenzyExhasted  && playerNumber == -5 && energy == 0) {
						m.progress += 1;
					}
				}
			}
		}

		// The short dontTrip window also stops chain links from tripping enemies, which
		// OnTriggerStay2D and OnTriggerExit2D check.
		StartCoroutine(SetDontTrip());

		// Prevent execution when falling while charging Execute
		if (playerNumber == 1 && GM.isMobile && executing != null) {
			UnfocusExecuteButton();
		}

		SoundManager.SwordHit();
		downSprite.sprite = GM.downSpriteArray[0];

		// Death animation
		if (isPlayer) {
			if (!dead) {
				ShowAButton();

				// While down on mobile, player 1 keeps only the flashing attack button, whose taps
				// count as run presses.
				if (playerNumber == 1 && GM.isMobile) {
					executeButton.gameObject.SetActive(false);
					throwButton.gameObject.SetActive(false);
					attackButton.GetComponent<Animator>().SetBool("Flash",true);
				}
			}
			StartCoroutine(GM.cameraManager.CameraShake(.2f,.2f));
		} else {
			ShowBButton();
		}

		// A boomerang sword stops returning once its owner is down.
		if (boomerangeSword && lastThrownWeapon != null) {
			lastThrownWeapon.boomerang = false;
			lastThrownWeapon = null;
		}

		// Reset necessary values
		downCount = maxDownCount;
		// With colliders off the downed body ignores hits and chain contact until GetUp turns them
		// back on.
		transform.GetComponent<CircleCollider2D>().enabled = false;
		GetComponentInChildren<Hitbox>().collider2D.enabled = false;
		downSprite.enabled = true;
		SpriteRenderer[] sprites = animator.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer s in sprites) {
			s.enabled = false;
		}

		// Being knocked down mid-execution frees the victim and drops the mass raised in
		// StartExecute.
		if (executing != null) {
			executing.Unpin();
			executing = null;
			rigidbody2D.mass = 1f;
		}

		// Mammoth Exception Bug
		mammothUp = false;
	}

	/// <summary>
	/// Like the normal AI but it keeps its sword up whenever standing, swings at a standing target
	/// with no range limit, and stops moving once out of energy.
	/// </summary>
	void GetFrenzyAIInput() {
		// Goal logic
		actionTimer -= Time.deltaTime;

		if (actionTimer < -.1f) {
			actionTimer = thinkingTime;
		}

		runPressed = false;
		run = false;
		firePressed = false;
		fireReleased = false;
		executePressed = false;

		if (wanderTimer <= 0) {
			var p1 = Vector3.Distance(transform.position, GM.player1.transform.position);
			var p2 = Vector3.Distance(transform.position, GM.player2.transform.position);
			if (p1 < p2 || GM.player2.dead || GM.player2.pinned) {
				targetPlayer = GM.player1;
				if (GM.player1.dead || GM.player1.pinned) {
					targetPlayer = GM.player2;
				}
			} else {
				targetPlayer = GM.player2;
			}

			AITarget = Vector2.Lerp(targetPlayer.transform.position, AITarget, 0.2f) + Random.insideUnitCircle * wanderAccuracy;
			wanderTimer = Random.Range(0.2f, thinkingTime);
		} else {
			wanderTimer -= Time.deltaTime;
		}

		var distance = Vector2.Distance (targetPlayer.transform.position, transform.position);

		if (downCount > 0 && actionTimer <= 0f) {
			runPressed = true;
			actionTimer += thinkingTime;
		}

		if (executing != null && actionTimer <= 0f) {
			executePressed = true;
			if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
				actionTimer += .2f;
			} else {
				actionTimer += 1f;
			}
		}

		if (canCharge && downCount <= 0) {
			run = true;
		}

		if (downCount == 0) {
			if (downCount == 0) {
				firePressed = true;
				attacking = true;
			}
			if (distance < 1f && targetPlayer.downCount > 0 && executing == null && !executeInProgress) {
				if (actionTimer <= 0f) {
					executePressed = true;
					if ((GM.player1.dead || GM.player1.pinned) && (GM.player2.dead || GM.player2.pinned)) {
						actionTimer += .4f;
					} else {
						actionTimer += 2f;
					}
				}
			} else if (targetPlayer.downCount == 0 && executing == null && actionTimer <= 0f && !executeInProgress) {
				fireReleased = true;
				actionTimer += thinkingTime;
			}
		} else if (downCount == 0 && attacking) {
			fireReleased = true;
			attacking = false;
		}

		if (!entered) {
			AITarget = entryPoint;
			if (Vector2.Distance(collider2D.bounds.center, entryPoint) < 1f) {
				GetComponent<CircleCollider2D>().enabled = true;
				GetComponentInChildren<Hitbox>().collider2D.enabled = true;
				entered = true;
				GM.targetableEnemies.AddLast(this);
			}
		}

		if (actionTimer < 0f) {
			actionTimer += thinkingTime;
		}

		// A frenzy enemy with no energy stands still until the refill; Fall's killFrenzyExhasted
		// mission counts it only in that state.
		if (energy == 0) {
			input = Vector2.zero;
		} else {
			input = AITarget - (Vector2)transform.position;
		}
	}

	/// <summary>
	/// Undoes Fall: restores controls, colliders and sprites. Enabling every child sprite also
	/// shows both shield sprites, so the unused one is hidden again.
	/// </summary>
	void GetUp() {
		StartCoroutine(SetDontTrip());
		HideButton();

		if (playerNumber == 1 && GM.isMobile) {
			executeButton.gameObject.SetActive(true);
			throwButton.gameObject.SetActive(true);
			attackButton.GetComponent<Animator>().SetBool("Flash",false);
		}

		transform.GetComponent<CircleCollider2D>().enabled = true;
		GetComponentInChildren<Hitbox>().collider2D.enabled = true;
		downSprite.enabled = false;
		SpriteRenderer[] sprites = animator.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer s in sprites) {
			s.enabled = true;
		}

		if (playerNumber == -6) {
			shield.enabled = false;
		}else if (!isPlayer) {
			shieldChild.GetComponent<SpriteRenderer>().enabled = false;
		}

		// A fighter that threw its sword stands up without one.
		if (!hasWeapon) {
			weaponSprite.enabled = false;
		}

		executeSprite.enabled = false;
	}

	/// <summary>
	/// Marks the fighter dead, may drop a sword, scores the kill and missions, and removes it from
	/// both enemy lists so targeting and executions stop finding it.
	/// </summary>
	public void Die(bool forceDropWeapon = false, Sprite weaponGraphic = null) {
		HideButton();

		if (playerNumber == 1 && GM.isMobile) {
			executeButton.gameObject.SetActive(false);
			throwButton.gameObject.SetActive(false);
			attackButton.gameObject.SetActive(false);
		}

		// Random.Range with ints excludes the top, so 0–9 gives a 20% cheer and the drop test
		// below a 10% chance.
		if (Random.Range(0,10) < 2) {
			SoundManager.CrowdCheer();
		}

		downSprite.sprite = GM.deadSprite;

		// Dropping Weapon
		if ((Random.Range(0,10) < 1 && GM.currentSwordCount < 10) || forceDropWeapon) {
			// The dropped sword turns off its ZOrder and sits at z 75, slightly below the body and
			// turned 190°.
			var t = Instantiate(weaponPrefab, transform.position + new Vector3(0, -0.2f, 15), Quaternion.identity) as ThrownWeapon;
			t.GetComponent<ZOrder>().enabled = false;
			t.transform.position = transform.position + new Vector3(0, -0.2f, 75);
			t.transform.Rotate(new Vector3(0,0,1), 190);
			if (playerNumber == -6) {
				t.transform.position += new Vector3(0,-0.2f,0);
			}

			corpseWeapon = t;

			// An explicit graphic wins; otherwise enemy types 1 to 4 drop the second sprite of
			// their sword set.
			if (weaponGraphic != null) {
				t.graphic.sprite = weaponGraphic;
			} else if (playerNumber == -1) {
				t.graphic.sprite = swords1[1];
			} else if (playerNumber == -2) {
				t.graphic.sprite = swords2[1];
			} else if (playerNumber == -3) {
				t.graphic.sprite = swords3[1];
			} else if (playerNumber == -4) {
				t.graphic.sprite = swords4[1];
			}
			// Forced drops, such as a thrown sword that used up its kills, do not count toward the
			// cap of 10.
			if (!forceDropWeapon) {
				GM.currentSwordCount++;
			}
		}

		if (!isPlayer) {
			GM.score++;
			foreach (var m in InventoryManager.Instance.currentMissions) {
				if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
					if (m.type == MissionType.kill) {
						m.progress += 1;
					} else if (m.type == MissionType.killsWhilePartnerDead) {
						// KillsWhilePartnerDead counts a kill when either player is dead.
						if (GM.player1.dead || GM.player2.dead) {
							m.progress += 1;
						}
					}
				}
			}
		}else {
			Ring.enabled = false;
		}

		GM.enemies.Remove(this);

		GM.targetableEnemies.Remove(this);

		dead = true;

		pinned = false;
		// Only enemies are handed to GM.FadeAfterDuration after 20 s; dead players stay.
		if (playerNumber < 0) {
			if (GM.isMobile) {
				StartCoroutine(GM.FadeAfterDuration(gameObject,20f,downSprite));
			} else {
				StartCoroutine(GM.FadeAfterDuration(gameObject,20f,downSprite));
			}
		}
	}

	/// <summary>
	/// Searches GM.enemies for the nearest downed, unpinned fighter on the other side. The first
	/// match replaces the starting distance with its real distance, so the final check keeps only a
	/// match nearer than executeRange.
	/// </summary>
	void StartExecute() {
		Player closestPlayer = null;
		var closestDistance = executeRange;

		foreach (var p in GM.enemies) {
			if ((p.isPlayer != isPlayer) && (p.downCount > 0) && !p.pinned) {
				if (closestPlayer == null) {
					closestPlayer = p;
					closestDistance = Vector2.Distance(p.transform.position, transform.position);
				} else if (Vector2.Distance(p.transform.position, transform.position) < closestDistance) {
					closestPlayer = p;
					closestDistance = Vector2.Distance(p.transform.position, transform.position);
				}
			}
		}

		if (closestDistance < executeRange) {
			StartCoroutine(SetDontTrip());

			executing = closestPlayer;
			executeHitCount = executeHitMax;
			// The executor snaps onto the victim and gets mass 100 so others cannot push it off.
			transform.position = executing.transform.position;
			executing.Pin(this);
			rigidbody2D.mass = 100f;

			// The body sprites are swapped for the execute pose until FinishExecute or Fall
			// restores them.
			SpriteRenderer[] sprites = animator.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sprites) {
				s.enabled = false;
			}
			executeSprite.enabled = true;

			if (playerNumber == 1 && GM.isMobile) {
				FocusExecuteButton();
			}
		}
	}

	/// <summary>
	/// Handles a thrown sword touching this fighter's hitbox: a mammoth shield block, a hit from a
	/// fast sword, or picking up a slow one.
	/// </summary>
	void HitboxTriggerStay2D(Collider2D other) {
		var thrown = other.GetComponent<ThrownWeapon>();
		if (thrown != null) {
			// A mammoth blocks a fast, undeflected, owned sword that reaches its shield side. When
			// graphicsObject's x scale is negative that side starts 0.4 units left of its centre,
			// otherwise 0.4 units right of it.
			if (thrown.thrower != null && playerNumber == -6 && !IsExecuting) {
				if (thrown.rigidbody2D.velocity.magnitude > 2f && !thrown.deflected) {
					if (graphicsObject.localScale.x < 0) {
						if (thrown.transform.position.x > transform.position.x - .4f) {
							thrown.Deflect(false);
							ShieldBlock();
							return;
						}
					} else if (graphicsObject.localScale.x > 0) {
						if (thrown.transform.position.x < transform.position.x + .4f) {
							thrown.Deflect(false);
							ShieldBlock();
							return;
						}
					}
				}		
			} 
		
			// Only throws moving faster than 2 units/s hurt. They need an owner and kills left, and
			// must not be deflected or this fighter's own. Slower thrown swords instead count as
			// pickups below.
			if (thrown.rigidbody2D.velocity.magnitude > 2f && thrown.thrower != this && !thrown.deflected) {
				if (thrown.thrower != null && thrown.killsRemaining > 0 && (thrown.thrower.isPlayer != isPlayer)) {
					thrown.killsRemaining -= 1;

					foreach (var m in InventoryManager.Instance.currentMissions) {
						if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
							if (m.type == MissionType.swordThrow) {
								m.progress += 1;

							} else if (m.type == MissionType.throwKillNumber) {
								// KillsRemaining has already been lowered, so with thrownKillMax 3
								// the first victim leaves 2 and records 1 kill.
								var kills = thrown.thrower.thrownKillMax - thrown.killsRemaining;
								if (m.progress < kills) {
									m.progress = kills;
								}
							} else if (m.type == MissionType.saveThrow) {
								// SaveThrow counts when the victim was in the middle of executing
								// someone.
								if (executing != null) {
									m.progress += 1;
								}
							} else if (m.type == MissionType.throwGiant && playerNumber == -6) {
								m.progress += 1;
							}
						}
					}

					// The hit that uses the last kill drops that sword's sprite on the corpse and
					// removes the flying sword; earlier hits let it keep flying.
					if (thrown.killsRemaining == 0) {
						KillInstantly(true, thrown.graphic.sprite);
						Destroy(thrown.gameObject);
					} else if (thrown.killsRemaining > 0) {
						KillInstantly();
					}
				}
			} else if (thrown.pickupTimer <= 0f && !hasWeapon && downCount == 0) {
				// A boomerang thrower may only pick up the sword it last threw, while that sword
				// is still tracked.
				if (boomerangeSword && lastThrownWeapon) {
					if (lastThrownWeapon == thrown) {
						PickupWeapon(thrown);
					}
				} else {
					PickupWeapon(thrown);
				}
			}
		}
	}

	/// <summary>
	/// A fast chain link touching a standing enemy turns red without tripping it; the trip itself
	/// happens when the link leaves, in OnTriggerExit2D.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		var link = other.GetComponent<ChainLink>();

		if (link != null) {
			if (!isPlayer) {
				if (link != null) {
					if (link.currentVelocity > ChainManager.chainFallSpeed && downCount == 0 && !GM.player1.dontTrip && !GM.player2.dontTrip) {
						link.GoRed();
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes the sword from the ground and re-arms the fighter.
	/// </summary>
	public void PickupWeapon(ThrownWeapon t) {
		hasWeapon = true;
		weaponSprite.enabled = true;
		Destroy(t.gameObject);
		SoundManager.SwordPickup();
	}

	/// <summary>
	/// Falls and dies in one call, then leaves five blood splats.
	/// </summary>
	public void KillInstantly(bool forceWeaponDrop = false, Sprite weaponGraphic = null) {
		Fall(false);
		Die(forceWeaponDrop, weaponGraphic);
		SoundManager.Execute(2);

		for (int i = 0; i < 5; i++) {
			var b = Instantiate(bloodSplat, transform.position, Quaternion.identity) as Transform;
			if (GM.isMobile) {
				StartCoroutine(GM.FadeAfterDuration(b.gameObject,20f,b.GetComponent<SpriteRenderer>()));
			} else {
				StartCoroutine(GM.FadeAfterDuration(b.gameObject,20f,b.GetComponent<SpriteRenderer>()));
			}
		}	
	}

	void OnTriggerExit2D(Collider2D other) {
		var link = other.GetComponent<ChainLink>();
		if (!isPlayer) {
			if (link != null) {
				if (executing == null && link != null) {
					// When a fast link leaves a standing enemy that is not executing, a roll
					// decides the outcome. If the roll is at least GM.statSpikyChainChance the
					// enemy trips toward the link, otherwise it dies. With a chance of 0.1, about
					// 10% of these contacts kill.
					if (link.currentVelocity > ChainManager.chainFallSpeed && downCount == 0 && !GM.player1.dontTrip && !GM.player2.dontTrip) {

						// SpikyChainMission
						if (Random.Range(0f, 0.999f) >= GM.statSpikyChainChance) {
							Trip(other.transform.position - transform.position);
						} else {
							StartCoroutine("ChainSpark");
							KillInstantly();
						}

						link.GoRed();
						SoundManager.CrowdCheer();

						// A trip more than 2 s after the last starts a new streak at 1; otherwise
						// the streak grows, and oneTripNumber keeps the best streak.
						if (GM.tripMissionTimer > 2f) {
							GM.tripMissionTimer = 0f;
							GM.tripMissionCounter = 1;
						} else {
							GM.tripMissionTimer = 0f;
							GM.tripMissionCounter++;
						}

						foreach (var m in InventoryManager.Instance.currentMissions) {
							if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
								if (m.type == MissionType.trip) {
									m.progress += 1;

								} else if (m.type == MissionType.oneTripNumber) {
									if (m.progress < GM.tripMissionCounter) {
										m.progress = GM.tripMissionCounter;
									}
								} else if (m.type == MissionType.tripGiant && playerNumber == -6) {
									m.progress += 1;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// enemyType 1 to 6 is stored negated as playerNumber, so positive numbers stay for human
	/// players. Any enemy type starts with collisions off until it reaches entryPoint.
	/// </summary>
	public void SetupAI(int enemyType, Vector2 entryPoint) {
		playerNumber = -enemyType;
		this.entryPoint = entryPoint;

		// Any positive enemyType makes this hold, so every enemy waits for entryPoint.
		if (playerNumber < 0) {
			GetComponent<CircleCollider2D>().enabled = false;
			GetComponentInChildren<Hitbox>().collider2D.enabled = false;
			entered = false;
		}

		// Higher tiers think faster and aim tighter: type 1 decides every 2 s with 5 units of
		// scatter, type 3 every 0.5 s with 2.
		if (playerNumber == -1) {
			var headChoice = Random.Range(0,heads1.Length);
			var shieldChoice = Random.Range(0,shields1.Length);
			head.sprite = heads1[headChoice];
			shield.sprite = shields1[shieldChoice];
			sword.sprite = swords1[0];
			thinkingTime = 2f;
			wanderAccuracy = 5f;
		} else if (playerNumber == -2) {
			var headChoice = Random.Range(0,heads2.Length);
			var shieldChoice = Random.Range(0,shields2.Length);
			head.sprite = heads2[headChoice];
			shield.sprite = shields2[shieldChoice];
			sword.sprite = swords2[0];
			thinkingTime = 1f;
			wanderAccuracy = 3f;
		} else if (playerNumber == -3) {
			var headChoice = Random.Range(0,heads3.Length);
			var shieldChoice = Random.Range(0,shields3.Length);
			head.sprite = heads3[headChoice];
			shield.sprite = shields3[shieldChoice];
			sword.sprite = swords3[0];
			thinkingTime = .5f;
			wanderAccuracy = 2f;
		} else if (playerNumber == -4) {
			var headChoice = Random.Range(0,heads4.Length);
			var shieldChoice = Random.Range(0,shields4.Length);
			head.sprite = heads4[headChoice];
			shield.sprite = shields4[shieldChoice];
			sword.sprite = swords4[0];
			thinkingTime = .5f;
			wanderAccuracy = 1f;
			// Type 4 also runs at full speed and is drawn 10% larger.
			canCharge = true;
			this.transform.localScale = new Vector3(1.1f,1.1f,1f);
		} else if (playerNumber == -5) {
			var headChoice = Random.Range(0,heads5.Length);
			var shieldChoice = Random.Range(0,shields5.Length);
			head.sprite = heads5[headChoice];
			shield.sprite = shields5[shieldChoice];
			sword.sprite = swords5[0];
			thinkingTime = .5f;
			wanderAccuracy = 1f;
			// Energy refills to energyMax as soon as the timer is idle, so the frenzy enemy gets 7
			// swings, then waits 4 s after its last.
			energyMax = 7;
			energyTimerMax = 4f;
			actionTimer = 2f;
			walkSpeed -= .4f;
			this.transform.localScale = new Vector3(1.2f,1.2f,1f);
		} else if (playerNumber == -6) {
			var headChoice = Random.Range(0,heads6.Length);
			head.sprite = heads6[headChoice];
			sword.sprite = swords6[0];
			this.transform.localScale = new Vector3(1.5f,1.5f,1f);
			thinkingTime = 2f;
			shield.transform.FindChild("MountainShield").GetComponent<SpriteRenderer>().enabled = true;
			shield.enabled = false;
			wanderAccuracy = 0.5f;
			energyMax = 10;
			energyTimerMax = 3f;
			actionTimer = 2f;
			walkSpeed -= .5f;
			// Outside single player every mammoth hit is a critical.
			if (!GM.isSinglePlayer) {
				weapon.critChance = 1f;
			}
			weapon.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			weaponScale = 1.3f;
		}
	}

	/// <summary>
	/// Shows player 1's overlay for 32 ms.
	/// </summary>
	IEnumerator Flash() {
		GM.player1.overlay.renderer.enabled = true;
		yield return StartCoroutine(Auto.Wait(32 / 1000f));
		GM.player1.overlay.renderer.enabled = false;
	}

	void ShowAButton() {
		// In single player only player 1 shows the struggle prompt.
		if (playerNumber == 1 || !GM.isSinglePlayer) {
			buttonPrompt.renderer.enabled = true;
			buttonPrompt.sprite = ASprite;
			buttonPrompt.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	void ShowBButton() {
		buttonPrompt.renderer.enabled = true;
		buttonPrompt.sprite = BSprite;
		buttonPrompt.transform.localPosition = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Raised 0.75 units so the prompt shows above a pinned enemy.
	/// </summary>
	void ShowBButtonAbove() {
		buttonPrompt.renderer.enabled = true;
		buttonPrompt.sprite = BSprite;
		buttonPrompt.transform.localPosition = new Vector3(0f, 0.75f, 1f);
	}

	void HideButton() {
		buttonPrompt.renderer.enabled = false;
	}

	public void Trip(Vector2 dir) {
		// The spark and facing change only on a fresh fall; Fall runs either way.
		if (downCount == 0) {
			lastFacing = dir;
			StartCoroutine("ChainSpark");
		}
		Fall();
	}

	/// <summary>
	/// Rotated with the same −90° rule as the weapon, so the spark points along lastFacing, and
	/// hidden again after 0.417 s.
	/// </summary>
	IEnumerator ChainSpark() {
		spark.transform.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * Mathf.Atan2(lastFacing.y, lastFacing.x) - 90);
		spark.GetComponent<SpriteRenderer>().enabled = true;
		spark.SetTrigger("Tripped");
		yield return StartCoroutine(Auto.Wait(0.417f));
		spark.GetComponent<SpriteRenderer>().enabled = false;
	}

	/// <summary>
	/// Keeps the victim down for the whole execution by setting pinned and a full downCount.
	/// </summary>
	public void Pin(Player killer) {
		pinned = true;
		downSprite.sprite = GM.downSpriteArray[0];
		downCount = maxDownCount;

		if (isPlayer) {
			HideButton();
			StartCoroutine(RingFlash());
			// Hiding the mobile attack button removes the pinned player's way to press run.
			if (playerNumber == 1 && GM.isMobile) {
				attackButton.gameObject.SetActive(false);
			}
		} else {
			// A pinned enemy shows the execute prompt only when player 1 or a second human is
			// executing it.
			if (!isPlayer && (killer.playerNumber == 1 || !GM.isSinglePlayer)) {
				ShowBButtonAbove();
			} else if (!isPlayer && killer.playerNumber == 2 && GM.isSinglePlayer) {
				HideButton();
			}
		}
	}

	/// <summary>
	/// Frees a victim whose executor was knocked down.
	/// </summary>
	public void Unpin() {
		pinned = false;
		if (isPlayer) {
			foreach (var m in InventoryManager.Instance.currentMissions) {
				if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
					if (m.type == MissionType.save) {
						// Save counts in multiplayer, or in single player when player 2 is the one
						// freed.
						if (!GM.isSinglePlayer || playerNumber == 2) {
							m.progress += 1;
						} 
					}
				}
			}
			ShowAButton();
			if (playerNumber == 1 && GM.isMobile) {
				attackButton.gameObject.SetActive(true);
				attackButton.GetComponent<Animator>().SetBool("Flash",true);
			}
		} else if (!isPlayer) {
			ShowBButton();
		}
	}

	/// <summary>
	/// Flashes the ring red and white every 0.1 s for as long as pinned stays true, then restores
	/// it.
	/// </summary>
	IEnumerator RingFlash() {
		Ring.enabled = true;
		pinnedAlert.enabled = true;
		while (pinned) {
			if (Ring.color == Color.white) {
				Ring.color = Color.red;
			} else {
				Ring.color = Color.white;
			}
			yield return StartCoroutine(Auto.Wait(0.1f));
		}
		Ring.color = Color.white;

		if (playerNumber == 2 && GM.isSinglePlayer) {
			Ring.enabled = false;
		}

		pinnedAlert.enabled = false;

		yield return 0;
	}

	/// <summary>
	/// One hit's feedback: shake, flash and one blood splat.
	/// </summary>
	void ExecuteEffects() {
		StartCoroutine(GM.cameraManager.CameraShake(.15f,.1f));
		StartCoroutine(Flash());
		var b = Instantiate(bloodSplat, transform.position, Quaternion.identity) as Transform;

		if (GM.isMobile) {
			StartCoroutine(GM.FadeAfterDuration(b.gameObject,20f,b.GetComponent<SpriteRenderer>()));
		} else {
			StartCoroutine(GM.FadeAfterDuration(b.gameObject,20f,b.GetComponent<SpriteRenderer>()));
		}
	}

	/// <summary>
	/// Kills the victim and clears executing at once, then waits 0.3 s before restoring the body.
	/// </summary>
	IEnumerator FinishExecute() {
		if (playerNumber == 1 && GM.isMobile) {
			UnfocusExecuteButton();
		}

		// ExecuteInProgress keeps the fighter frozen and blocks StartExecute during the wait.
		executeInProgress = true;
		executing.Die();
		executing = null;
		yield return StartCoroutine(Auto.Wait(0.3f));

		// The restore is skipped if the fighter was knocked down or started something else
		// meanwhile, leaving its sprites to Fall and GetUp.
		if (executing == null && downCount == 0 && !pinned) {
			rigidbody2D.mass = 1f;
			SpriteRenderer[] sprites = animator.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sprites) {
				s.enabled = true;
			}

			if (playerNumber == -6) {
				shield.enabled = false;
				rigidbody2D.mass = 20f;
			}else if (!isPlayer) {
				shieldChild.GetComponent<SpriteRenderer>().enabled = false;
			}

			executeSprite.enabled = false;
		}
		executeInProgress = false;
	}

	/// <summary>
	/// Drives player 2 in single player: it picks the nearest enemy and the nearest standing enemy,
	/// then chooses between defending a pinned partner, following player 1, and fighting.
	/// </summary>
	void GetAllyInput() {
		// Goal logic
		actionTimer -= Time.deltaTime;

		if (actionTimer < -.1f) {
			actionTimer = thinkingTime;
		}

		runPressed = false;
		run = false;
		firePressed = false;
		fireReleased = false;
		executePressed = false;

		Player closestEnemy = null;
		Player closestStandingEnemy = null;
		foreach (var p in GM.targetableEnemies) {
			if (!p.isPlayer) {
				if (closestEnemy == null) {
					closestEnemy = p;
				} else if (Vector2.Distance(p.transform.position, transform.position) < Vector2.Distance(closestEnemy.transform.position, transform.position)) {
					closestEnemy = p;
				}

				if (closestStandingEnemy == null && p.downCount == 0) {
					closestStandingEnemy = p;
				} else if (p.downCount == 0 && Vector2.Distance(p.transform.position, transform.position) < Vector2.Distance(closestStandingEnemy.transform.position, transform.position)) {
					closestStandingEnemy = p;
				}
			}
		}

		// Follow mode turns on when the ally is almost at chain length from player 1 or player 1
		// is running straight, and never while either is executing.
		if (GM.player1.executing == null && executing == null) {
			if (Vector2.Distance(transform.position, GM.player1.transform.position) > maxDistance - 0.1f || partner.followMe) {
				followMode = true;
			} else {
				followMode = false;
			}
		} else {
			followMode = false;
		}

		// A pinned partner comes first, then following, then the partner when no enemy exists. A
		// downed nearest enemy gives way to a standing one within 3 units.
		if (partner.pinned) {
			closestEnemy = partner;
		} else if (followMode) {
			closestEnemy = partner;
		} else if (closestEnemy == null) {
			closestEnemy = partner;
		} else if (closestStandingEnemy != null && closestEnemy.downCount > 0 && Vector2.Distance(closestStandingEnemy.transform.position, transform.position) < 3f) {
			closestEnemy = closestStandingEnemy;
		}

		var distance = Vector2.Distance(closestEnemy.transform.position, transform.position);

		// The ally closes in on an enemy beyond executeRange, on any target beyond 5 units, or on
		// a pinned partner. When its target is the partner within 5 units, it instead moves with
		// the partner's velocity or holds still.
		if ((distance > executeRange && !closestEnemy.isPlayer) || (distance > 5f || partner.pinned)) {
			AITarget = closestEnemy.transform.position;
		} else {
			if (followMode) {
				if (partner.rigidbody2D.velocity.magnitude > 1) {
					AITarget = (Vector2)transform.position + partner.rigidbody2D.velocity;
				} else {
					AITarget = partner.transform.position;
				}
			} else {
				AITarget = transform.position;
			}
		}

		// A downed ally struggles twice as often as it decides.
		if (downCount > 0 && actionTimer <= 0f) {
			runPressed = true;
			actionTimer += thinkingTime/2f;
		}

		if (executing != null && actionTimer <= 0f) {
			executePressed = true;
			actionTimer += thinkingTime;
		}

		// The ally runs when its aim point is over 5 units away, its partner is pinned, or it
		// trails by over 3 units in follow mode.
		if (canCharge && downCount <= 0) {
			if (Vector2.Distance(transform.position, AITarget) > 5f || partner.pinned || (followMode && Vector2.Distance(transform.position, partner.transform.position) > 3f)) {
				run = true;
			}
		}

		// Within 3 units the sword goes up. At under 1 unit from a downed, unpinned enemy the ally
		// executes it; at under 2 it swings at a standing enemy, or near the partner while the
		// partner is pinned.
		if (distance < 3f && downCount == 0) {
			if (downCount == 0) {
				firePressed = true;
				attacking = true;
			}
			if (distance < 1f && closestEnemy.downCount > 0 && !closestEnemy.pinned && executing == null && !closestEnemy.isPlayer && !executeInProgress) {
				if (actionTimer <= 0f) {
					executePressed = true;
					actionTimer += thinkingTime;
				}
			} else if (distance < 2f) {
				if (closestEnemy.downCount == 0 || partner.pinned) {
					if (executing == null && actionTimer <= 0f) {
						if (partner.pinned || !closestEnemy.isPlayer) {
							if (!executeInProgress) {
								fireReleased = true;
								attacking = false;
								actionTimer += thinkingTime;
							}
						}
					}
				} 
			} 
		}

		input = AITarget - (Vector2)transform.position;
	}

	/// <summary>
	/// True from the start of an execution through the end of FinishExecute's wait.
	/// </summary>
	public bool IsExecuting {
		get { return executing != null || executeInProgress; }
	}

	/// <summary>
	/// Treats the drag's y as forward, turns it by the main camera's rotation, and keeps the x and
	/// z parts, normalized so any drag gives full-strength input.
	/// </summary>
	void JoystickMovedEventHandler(Vector3 dragVector) {
		dragVector.z = dragVector.y;
		dragVector.y = 0;

		var finalMove = Camera.main.transform.TransformDirection(dragVector);
		currJoyInput = new Vector2(finalMove.x, finalMove.z);

		currJoyInput.Normalize();
	}

	void StopMoving() {
		currJoyInput = Vector3.zero;
	}

	/// <summary>
	/// A dead player leaves a splat each time its body moves over 0.3 units, for example while
	/// dragged by the chain.
	/// </summary>
	void DeadBehaviour() {
		if (Vector2.Distance(transform.position, prevBloodSpawnPos) > deadBloodSpawnDistance) {
			var b = Instantiate(bloodSplat, transform.position, Quaternion.identity) as Transform;
			b.GetComponent<Splat>().applyOffset = false;
			StartCoroutine(GM.FadeAfterDuration(b.gameObject,20f,b.GetComponent<SpriteRenderer>()));
			prevBloodSpawnPos = transform.position;
		}
	}

	/// <summary>
	/// Each call doubles the attack button's size, so it must be matched by exactly one
	/// UnfocusExecuteButton.
	/// </summary>
	void FocusExecuteButton() {
		// Executebutton width
		attackButton.GetComponentInChildren<SpriteRenderer>().sprite = executeButton.GetComponentInChildren<SpriteRenderer>().sprite;
		attackButton.GetComponentInChildren<SpriteRenderer>().transform.localScale = new Vector3(2f,2f,1f);
		attackButton.width *= 2f;
		attackButton.height *= 2f;
		attackButton.GetComponent<Animator>().SetBool("Flash",true);
		// Repointing executeButton makes the enlarged attack button deliver execute presses in
		// GetPlayerInput.
		executeButton = attackButton;
		originalExecuteButton.gameObject.SetActive(false);
		throwButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Halves the attack button back and restores the original execute button.
	/// </summary>
	void UnfocusExecuteButton() {
		attackButton.GetComponent<Animator>().SetBool("Flash",false);
		attackButton.GetComponentInChildren<SpriteRenderer>().sprite = originalAttackSprite;
		attackButton.GetComponentInChildren<SpriteRenderer>().transform.localScale = new Vector3(1f,1f,1f);
		attackButton.width *= 0.5f;
		attackButton.height *= 0.5f;
		executeButton = originalExecuteButton;
		executeButton.gameObject.SetActive(true);
		throwButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clearing the reference lets the boomerang thrower pick up any sword again.
	/// </summary>
	public void BoomerangDeflected() {
		lastThrownWeapon = null;
	}

	public void ShieldBlock() {
		SoundManager.ShieldBlock();
		animator.SetTrigger("ShieldBlock");
	}

	/// <summary>
	/// Sets dontTrip for 0.1 s; chain links cannot trip enemies while either player has it set.
	/// </summary>
	IEnumerator SetDontTrip() {
		dontTrip = true;
		yield return StartCoroutine(Auto.Wait(0.1f));
		dontTrip = false;
	}

	/// <summary>
	/// Checks whether velocity points within 45° of straight away from the partner. With the
	/// partner at the origin, this fighter at (5, 0) and velocity (1, 0.5), the angles are about
	/// 26.6° and 0°, so it is true. A zero velocity reads as 0°.
	/// </summary>
	public bool IsRunningAway() {
		var realAngle = mod(Mathf.Rad2Deg*Mathf.Atan2 (rigidbody2D.velocity.y, rigidbody2D.velocity.x), 360);
		var playerAngle = mod(Mathf.Rad2Deg*Mathf.Atan2 (transform.position.y - partner.transform.position.y, transform.position.x - partner.transform.position.x), 360);
		
		var diff = mod(realAngle - playerAngle, 360);

		if (diff < 45 || diff > 315) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike %, the result takes the sign of n: mod(−30, 360) gives −30 + 360 = 330.
	/// </summary>
	private float mod(float a, float n) {
		var res = a % n;
		if ((a < 0 && n > 0) || (a > 0 && n < 0)) res += n;
		return res;
	}

	/// <summary>
	/// Uses the same test as StartExecute, and also skips dead fighters.
	/// </summary>
	bool IsCloseExecute() {
		foreach (var p in GM.enemies) {
			if (p.isPlayer != isPlayer && p.downCount != 0 && !p.pinned && !p.dead) {
				if (Vector2.Distance(transform.position, p.transform.position) < executeRange) {
					return true;
				}
			}
		}
		return false;
	}
}
