/*
 * Drives one character each frame by reading per-player input, turning it into 2D rigidbody
 * velocity, aiming and firing the weapon, and feeding speed to the animators. If this character
 * and its partner are far apart and their velocities differ enough, both fall. While down, input
 * and firing are cleared until Run has been pressed enough times.
 */
using UnityEngine;

public class PlayerBackup : MonoBehaviour
{
	public int playerNumber = 1;
	public bool isPlayer = true;
	public float acceleration = 55f;
	public float decceleration = 50f;
	public float walkSpeed = 10f;
	public float runSpeed = 20f;
	public float deadZone = 0.3f;
	
	private float maxDistance = 7.5f;
	public float fallSpeed = 5f;
	public int maxDownCount = 6;
	private int downCount = 0;
	
	public Player partner;
	public Weapon weapon;
	public Animator animator;
	public Animator bodyAnimator;
	
	private Vector2 input;
	private bool fire;
	private bool run;
	private bool runPressed;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(isPlayer == true)
			GetPlayerInput();
		else GetAIInput();
		
		// Each new Run press while down takes one off the count. With maxDownCount 6, the sixth
		// press stands the character up.
		if(downCount > 0)
		{
			input = Vector2.zero;
			fire = false;
			if(runPressed)
			{
				downCount--;
				if(downCount == 0) GetUp();
			}
		}
		
		float currentSpeed;
		if(run == true) currentSpeed = runSpeed;
		else currentSpeed = walkSpeed;

		rigidbody2D.velocity += input * acceleration * Time.deltaTime;
		// The cap applies to total speed, so diagonal movement is no faster than straight
		// movement.
		if(rigidbody2D.velocity.magnitude > currentSpeed)
			rigidbody2D.velocity = rigidbody2D.velocity.normalized * currentSpeed;
		
		if(Mathf.Abs(input.x) < deadZone)
		{
			if(Mathf.Abs(rigidbody2D.velocity.x) > 0)
			{
				// Each frame removes decceleration*deltaTime toward zero. At 50 * 0.02 that is 1,
				// so 1.4 becomes 0.4, and the check below then snaps it to 0 instead of letting it
				// overshoot.
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x - Mathf.Sign(rigidbody2D.velocity.x) * decceleration * Time.deltaTime, rigidbody2D.velocity.y);
				if(Mathf.Abs(rigidbody2D.velocity.x) < decceleration * Time.deltaTime)
					rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
			}
		}
		
		if(Mathf.Abs(input.y) < deadZone)
		{
			if(Mathf.Abs(rigidbody2D.velocity.y) > 0)
			{
				rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, rigidbody2D.velocity.y - Mathf.Sign(rigidbody2D.velocity.y) * decceleration * Time.deltaTime);
				if(Mathf.Abs(rigidbody2D.velocity.y) < decceleration * Time.deltaTime)
					rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0);
			}
		}

		float angle = (Mathf.Atan2(input.y, input.x) * Mathf.Rad2Deg);
		// Up input (0,1) gives 0 degrees and right (1,0) gives -90. With no input, Atan2 returns
		// 0, so the weapon points at -90.
		angle -= 90;
		weapon.transform.eulerAngles = new Vector3(0, 0, angle);
		if(fire == true)
			weapon.Attack();
		
		// This is relative speed, not distance.
		float distance = (rigidbody2D.velocity - partner.rigidbody2D.velocity).magnitude;
		float distancePlayers = Vector2.Distance(partner.transform.position, transform.position);
		Debug.Log(distancePlayers);
		if(distancePlayers > maxDistance && distance > fallSpeed)
		{
			Fall();
			partner.Fall(true);
		}
		
		animator.SetFloat("Speed", rigidbody2D.velocity.magnitude);
		bodyAnimator.SetFloat("Speed", rigidbody2D.velocity.magnitude);
	
		if(input.x > 0) animator.transform.localScale = new Vector3(-1, 1, 1);
		else animator.transform.localScale = new Vector3(1, 1, 1);
	}
	
	private void GetPlayerInput()
	{	
		input = new Vector2(Input.GetAxisRaw("Horizontal" + playerNumber), Input.GetAxisRaw("Vertical" + playerNumber));
		fire = Input.GetButtonDown("Fire" + playerNumber);
		run = Input.GetButton("Run" + playerNumber);
		// GetButtonDown is true only on the press frame, so holding Run counts just once.
		runPressed = Input.GetButtonDown("Run" + playerNumber);
	}
	
	private void GetAIInput()
	{
		
	}
	
	public void Fall()
	{
		downCount = maxDownCount;
		transform.eulerAngles = new Vector3(0, 0, -90);
	}
	
	private void GetUp()
	{
		transform.eulerAngles = new Vector3(0, 0, 0);
	}
}
