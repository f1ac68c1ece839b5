/*
 * Drives the runner character: it reads touch input each frame to jump, boost or dive, switches
 * gravity for gliding, runs the magnet and double-coin timers, and collects coins. Start must run
 * before any input is handled, because it caches the Animator, the Rigidbody2D and DefaultGravity,
 * which Update, the jump paths and the collision handlers all use. Every jump path follows one
 * pattern: it adds an upward force, clears the ground flags, then schedules holdJump and glideDown
 * to switch into the glide state. Contact with layer 19 resets those flags and recomputes jumpPos,
 * which FixedUpdate uses to stop the rise at jumpHeigh above that contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	/// <summary>
	/// Swipe angle tolerance in degrees: a swipe within 50° of an axis counts as a swipe along that
	/// axis.
	/// </summary>
	private const float mAngleRange = 50f;
	/// <summary>
	/// Screen-distance threshold: movement at or below 10 counts as a tap, and movement above it as
	/// a possible swipe.
	/// </summary>
	private const float mMinSwipeDist = 10f;
	/// <summary>
	/// Minimum swipe speed in screen units per second; slower releases are treated as taps.
	/// </summary>
	private const float mMinVelocity = 100f;

	[HideInInspector] public Animator anim;
	[HideInInspector] public Rigidbody2D rigidBody2D;

	/// <summary>
	/// Spawn position captured in Start; setItDown moves the player back here.
	/// </summary>
	[HideInInspector] public Vector3 FirstPosition = Vector3.zero;
	public float jumpForce = 1000.0f;
	int fromWhere = 0;
	/// <summary>
	/// Gravity scale read from the Rigidbody2D in Start; gliding divides it and landing restores
	/// it.
	/// </summary>
	[HideInInspector] public float DefaultGravity;
	bool justOne = false;

	public Transform coinPoint;
	public bool jump = false;

	private Vector2 firstTouch = Vector2.zero;
	private Vector2 lastTouch = Vector2.zero;
	public bool groundCollision;
	public AudioClip[] jumpClips;
	[HideInInspector] public Vector3 jumpPos;
	/// <summary>
	/// Height above the last ground contact at which FixedUpdate stops upward velocity.
	/// </summary>
	public float jumpHeigh = 19f;
	bool turnDown = false;
	public bool MagnetOn;
	public GameObject MagnetCollider;
	/// <summary>
	/// Set in Awake; PlayerHealth reaches the animator through it.
	/// </summary>
	public static PlayerControl instance;

	private Collider2D ColliderPlayer;

	public UtilitiesButton utilitiesButton;

	[System.Serializable]
	public class UtilitiesButton
	{
		public GameObject DoubleBanana;
		public GameObject Boost;
		public GameObject DoubleBoost;
		public GameObject Magnet;
	}

	public RuntimeAnimatorController[] controller;

	bool canFly;
	bool groundPosible;
	[HideInInspector] public bool disableElse;
	private Vector2 mStartPosition;
	private float mSwipeStartTime;
	/// <summary>
	/// Set by tap jumps and cleared by glideDown; tap jumps are refused while it is set.
	/// </summary>
	public bool UdahLoncat;
	bool downBefore;
	/// <summary>
	/// Cleared on each jump and set again by holdJump 0.3 s later or by any ongoing collision; only
	/// the release-tap jump checks it.
	/// </summary>
	public bool canJump;
	private readonly Vector2 mXAxis = new Vector2(1f, 0f);
	private readonly Vector2 mYAxis = new Vector2(0f, 1f);
	/// <summary>
	/// Remaining seconds of the magnet effect, counted down in Update while MagnetOn is set.
	/// </summary>
	private float timer1 = 10f;
	/// <summary>
	/// Remaining seconds of the double-coin effect; useDoubleBanana resets it to 10.
	/// </summary>
	private float timer2 = 10f;
	private Vector2 JumpForce = new Vector2();

	/// <summary>
	/// Registers the instance and makes sure the default character and parachute are owned,
	/// equipping each one when getEquip returns an empty string for its slot.
	/// </summary>
	void Awake()
	{
		instance = this;
		GameData.instance.buyNonConsumable("Parachute0");
		GameData.instance.buyNonConsumable("Player0");
		if (GameData.instance.getEquip("Player") == "")
			GameData.instance.equip("Player", "Player0");
		if (GameData.instance.getEquip("Parachute") == "")
			GameData.instance.equip("Parachute", "Parachute0");
	}

	void Start()
	{
		// Permanent ownership keeps double coins on, because Update only switches them off when
		// this item is not owned.
		if (GameData.instance.isOwned("DoubleBananaPermanent"))
		{
			GameData.instance.doubleBanana = true;
		}
		// The box collider becomes a trigger during a downward dive so the player drops through
		// solid colliders.
		ColliderPlayer = GetComponent<BoxCollider2D>();
		// Each utility button is shown only while at least one of its consumables remains.
		if (GameData.instance.getConsumableItem("DoubleBanana") > 0)
		{
			utilitiesButton.DoubleBanana.SetActive(true);
		}
		else
		{
			utilitiesButton.DoubleBanana.SetActive(false);
		}

		if (GameData.instance.getConsumableItem("Boost1") > 0)
		{
			utilitiesButton.Boost.SetActive(true);
		}
		else
		{
			utilitiesButton.Boost.SetActive(false);
		}

		if (GameData.instance.getConsumableItem("Boost2") > 0)
		{
			utilitiesButton.DoubleBoost.SetActive(true);
		}
		else
		{
			utilitiesButton.DoubleBoost.SetActive(false);
		}

		if (GameData.instance.getConsumableItem("Magnet") > 0)
		{
			utilitiesButton.Magnet.SetActive(true);
		}
		else
		{
			utilitiesButton.Magnet.SetActive(false);
		}

		canJump = true;
		FirstPosition = transform.position;
		anim = GetComponent<Animator>();
		rigidBody2D = GetComponent<Rigidbody2D>();
		// X is frozen so the player only moves vertically; rotation is frozen so collisions cannot
		// tip it over.
		rigidBody2D.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
		DefaultGravity = rigidBody2D.gravityScale;
		// Height cap for the first jump, jumpHeigh above the spawn point.
		jumpPos = new Vector3(transform.position.x, transform.position.y + jumpHeigh, transform.position.z);
		equipItem();
	}

	/// <summary>
	/// Applies the equipped cosmetics: the player string picks an animator controller, with any
	/// unmatched value falling back to controller[0], and the parachute string sets the Parachute
	/// animator integer to 0–3. It reads GameData each time, so calling it again after equipment
	/// changes takes effect.
	/// </summary>
	public void equipItem()
	{
		switch (GameData.instance.getEquip("Player"))
		{
			case "Player1":
				anim.runtimeAnimatorController = controller[1];
				break;
			case "Player2":
				anim.runtimeAnimatorController = controller[2];
				break;
			default:
			anim.runtimeAnimatorController = controller[0];
			break;
		}
		switch (GameData.instance.getEquip("Parachute"))
		{
			case "Parachute1":
				anim.SetInteger("Parachute", 1);
				break;
			case "Parachute2":
				anim.SetInteger("Parachute", 2);
				break;
			case "Parachute3":
				anim.SetInteger("Parachute", 3);
				break;
			default:
			anim.SetInteger("Parachute", 0);
			break;
		}
	}

	/// <summary>
	/// Spends one magnet, hides its button and enables the pull collider; Update switches the
	/// collider off once timer1 runs out.
	/// </summary>
	public void useMagnet()
	{
		GameData.instance.consumeConsumableItem("Magnet", 1);
		utilitiesButton.Magnet.SetActive(false);
		MagnetCollider.SetActive(true);
		MagnetOn = true;
	}

	/// <summary>
	/// Spends one double-coin item; getCoin awards 2 per coin until timer2 reaches zero.
	/// </summary>
	public void useDoubleBanana()
	{
		GameData.instance.consumeConsumableItem("DoubleBanana", 1);
		GameData.instance.doubleBanana = true;
		timer2 = 10f;
	}

	/// <summary>
	/// Invoked 0.3 s after each jump: it removes the remaining upward speed and sets canFly, so
	/// holding the screen afterwards slows the fall.
	/// </summary>
	void glideDown()
	{
		rigidBody2D.velocity = Vector3.zero;
		canFly = true;
		UdahLoncat = false;
		anim.SetBool("Jump Up", false);
		anim.SetBool("Jump Down", true);
	}

	void Update()
	{

		// While paused, or after death (PlayerHealth.dead sets timeScale to 0), no timers, physics
		// flags or input are processed.
		if (Time.timeScale < 1f)
		{
			return;
		}
		if (MagnetOn && timer1 > 0)
		{
			timer1 -= Time.deltaTime;
		}
		else if (MagnetOn)
		{
			MagnetCollider.SetActive(false);
			MagnetOn = false;
		}
		// When timer2 reaches zero the effect ends, unless the permanent upgrade is owned.
		if (GameData.instance.doubleBanana && timer2 > 0)
		{
			timer2 -= Time.deltaTime;
		}
		else if (GameData.instance.doubleBanana && !GameData.instance.isOwned("DoubleBananaPermanent"))
		{
			GameData.instance.doubleBanana = false;
		}
		// Below local y −20 and outside a boost, this restores the solid collider that a dive
		// turns into a trigger.
		if (gameObject.transform.localPosition.y <= -20f && !endLessController.instance.isBoosting)
		{
			ColliderPlayer.isTrigger = false;
		}
		if (!groundCollision)
		{
			anim.SetBool("Grounded", false);
			if (canFly)
			{
				groundPosible = true;

				// Holding the primary button while gliding divides gravity by 4, so a
				// DefaultGravity of 8 becomes 2 for a slow descent; releasing the button restores
				// it.
				if (Input.GetMouseButton(0))
				{
					anim.SetBool("Fly", true);
					rigidBody2D.gravityScale = DefaultGravity / 4f;
				}
				else
				{
					anim.SetBool("Fly", false);
					rigidBody2D.gravityScale = DefaultGravity;
				}
			}
		}
		else if (groundPosible)
		{
			// Landing after a glide or dive (groundPosible set) clears the flight animation flags
			// and restores normal gravity.
			canFly = false;
			anim.SetBool("Jump Up", false);
			anim.SetBool("Jump Down", false);
			anim.SetBool("Fly", false);
			rigidBody2D.gravityScale = DefaultGravity;
		}

		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// The start position and time of the press are recorded for both the hold-jump
				// check and the swipe check below.
				mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				mSwipeStartTime = Time.time;
			}
			if (Input.GetTouch(0).phase == TouchPhase.Stationary)
			{
				float timeDelta = Time.time - mSwipeStartTime;
				Vector2 currentPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				Vector2 delta = currentPosition - mStartPosition;

				// 0.01 - 0.04
				if (timeDelta > 0.01f && timeDelta < 0.04f)
				{
					// Jumps only from the ground, only when no jump is already under way, and only
					// if the finger moved at most mMinSwipeDist; FreezeAll constraints block
					// jumping entirely.
					if (!jump && !UdahLoncat && delta.magnitude <= mMinSwipeDist && rigidBody2D.constraints != RigidbodyConstraints2D.FreezeAll && groundCollision)
					{
						// Clearing the ground flags lets the landing logic run again, and setting
						// UdahLoncat stops a second tap jump before glideDown runs.
						groundCollision = false;
						jump = false;
						canJump = false;
						groundPosible = false;
						UdahLoncat = true;
						downBefore = true;
						rigidBody2D.AddForce(new Vector2(0, jumpForce));
						anim.SetBool("Jump Up", true);
						anim.SetBool("Jump Down", false);
						anim.SetBool("Fly", false);
						anim.SetBool("Grounded", false);
						int index = Random.Range(0, jumpClips.Length);
						if (SoundManagers.instance != null)
						{
							SoundManagers.instance.PlaySFX(jumpClips[index]);
						}
						// After 0.3 s, holdJump and glideDown both run, which re-enables jumping
						// and switches to the glide state.
						Invoke("holdJump", 0.3f);
						Invoke("glideDown", 0.3f);
					}
				}
			}

			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				float timeDelta = Time.time - mSwipeStartTime;
				Vector2 currentPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				Vector2 delta = currentPosition - mStartPosition;
				// Example: moving 60 units in 0.2 s gives a speed of 300, above mMinVelocity of
				// 100, and 60 is above 10, so the release counts as a swipe.
				float speed = delta.magnitude / timeDelta;

				if (speed > mMinVelocity && delta.magnitude > mMinSwipeDist)
				{
					delta.Normalize();
					// Angle between the normalized delta and +X: under 50° is a right swipe, over
					// 130° is a left swipe. A delta of (0,−1) gives 90°, which is neither, so it
					// is then tested against +Y.
					float direction = Vector2.Dot(delta, mXAxis);
					direction = Mathf.Acos(direction) * Mathf.Rad2Deg;
					if (direction < mAngleRange)
					{
						OnSwipeRight();
					}
					else if ((180.0f - direction) < mAngleRange)
					{
						OnSwipeLeft();
					}
					else
					{
						direction = Vector2.Dot(delta, mYAxis);
						direction = Mathf.Acos(direction) * Mathf.Rad2Deg;
						// With the angle to +X between 50° and 130°, an angle to +Y of at least
						// 50° means the swipe points downward; (0,−1) gives 180°. Upward swipes do
						// nothing here.
						if (!(direction < mAngleRange))
						{
							// Dives are only allowed above world y 8.
							if(gameObject.transform.position.y > 8)
								OnSwipeBottom();
						}
					}
				}
				else
				{
					// A short or slow release acts as a tap jump, which, unlike the hold jump,
					// also requires canJump.
					if (!jump && canJump && !UdahLoncat && delta.magnitude <= mMinSwipeDist && rigidBody2D.constraints != RigidbodyConstraints2D.FreezeAll && groundCollision)
					{
						groundCollision = false;
						jump = false;
						canJump = false;
						groundPosible = false;
						UdahLoncat = true;
						rigidBody2D.AddForce(new Vector2(0, jumpForce));
						downBefore = true;
						anim.SetBool("Jump Up", true);
						anim.SetBool("Jump Down", false);
						anim.SetBool("Fly", false);
						anim.SetBool("Grounded", false);
						int index = Random.Range(0, jumpClips.Length);
						if (SoundManagers.instance != null)
						{
							SoundManagers.instance.PlaySFX(jumpClips[index]);
						}
						Invoke("holdJump", 0.3f);
						Invoke("glideDown", 0.3f);
					}
				}
			}
		}
	}

	/// <summary>
	/// A right swipe starts a boost at speed 50 only when the boost meter is full; otherwise it
	/// acts as a plain jump.
	/// </summary>
	void OnSwipeRight()
	{
		firstTouch = Vector2.zero;
		lastTouch = Vector2.zero;
		if (endLessController.instance.fillBoostImage.fillAmount >= 1f)
		{
			disableElse = true;
			endLessController.instance.boostingSpeed(50);
		}
		else {
			OnSwipeLeft();
		}
	}

	/// <summary>
	/// Jump used by swipes and as the fallback of a right swipe; it needs ground contact and
	/// unfrozen physics but ignores canJump and UdahLoncat.
	/// </summary>
	void OnSwipeLeft()
	{
		if(rigidBody2D.constraints != RigidbodyConstraints2D.FreezeAll && groundCollision)
		{
			downBefore = true;
			rigidBody2D.AddForce(new Vector2(0, jumpForce));
			groundCollision = false;
			jump = false;
			canJump = false;
			groundPosible = false;
			anim.SetBool("Jump Up", true);
			anim.SetBool("Jump Down", false);
			anim.SetBool("Fly", false);
			anim.SetBool("Grounded", false);
			int index = Random.Range(0, jumpClips.Length);
			if (SoundManagers.instance != null)
			{
				SoundManagers.instance.PlaySFX(jumpClips[index]);
			}
			Invoke("holdJump", 0.3f);
			Invoke("glideDown", 0.3f);
		}
	}

	void OnSwipeTop()
	{
		OnSwipeLeft();
	}

	/// <summary>
	/// Dive: the collider becomes a trigger so the player falls through solid colliders at 50
	/// units/s, and setItNormal makes it solid again 0.2 s later. Setting groundPosible lets the
	/// next landing reset the flight state.
	/// </summary>
	void OnSwipeBottom()
	{
		turnDown = false;
		disableElse = true;
		ColliderPlayer.isTrigger = true;
		rigidBody2D.velocity = Vector2.down * 50f;
		firstTouch = Vector2.zero;
		lastTouch = Vector2.zero;
		Invoke("setItNormal", 0.2f);
		groundPosible = true;
		anim.SetBool("Jump Down", true);
		anim.SetBool("Jump Up", false);
	}

	/// <summary>
	/// Restores normal gravity, a solid collider and zero velocity, which ends a dive.
	/// </summary>
	void setItNormal()
	{
		rigidBody2D.gravityScale = DefaultGravity;
		ColliderPlayer.isTrigger = false;
		rigidBody2D.velocity = Vector2.zero;
		turnDown = false;
		disableElse = false;
	}

	/// <summary>
	/// Puts the player back at the spawn point at normal speed and recomputes the height cap from
	/// there.
	/// </summary>
	public void setItDown()
	{
		endLessController.instance.normalingSpeed();
		setItNormal();
		rigidBody2D.velocity = Vector2.zero;
		transform.position = FirstPosition;
		jumpPos = new Vector3(transform.position.x, transform.position.y + jumpHeigh, transform.position.z);
	}

	void holdJump()
	{
		canJump = true;
	}

	bool jumpPosDone = false;
	/// <summary>
	/// Once per ground contact, stops upward motion when the player reaches jumpPos.y; for example,
	/// landing at y 2 with jumpHeigh 19 caps the rise at 21. The collision handlers clear
	/// jumpPosDone.
	/// </summary>
	void FixedUpdate()
	{
		if (transform.position.y >= jumpPos.y && !jumpPosDone)
		{
			jumpPosDone = true;
			rigidBody2D.velocity = Vector2.zero;
		}
	}

	/// <summary>
	/// Magnet pickup: moves the coin toward the player's current position each frame and reaches it
	/// after about 0.25 s, since timer grows by 4 per second. It then restores the Coin tag, so a
	/// reactivated coin counts again, and hides the coin.
	/// </summary>
	IEnumerator claimCoin(Collider2D coin)
	{
		Vector3 startPos = coin.transform.position;
		float timer = 0f;

		while (timer < 1)
		{
			coin.transform.position = Vector3.Lerp(startPos, gameObject.transform.position, timer);
			timer += Time.deltaTime * 4;
			yield return null;
		}
		if (timer >= 1)
		{
			coin.tag = "Coin";
			coin.gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.CompareTag("Coin"))
		{
			// The coin is counted at once; with the magnet on it is untagged first, so it cannot
			// trigger a second pickup while it flies to the player.
			Scores.instance.getCoin();
			if (MagnetOn)
			{
				col.tag = "Untagged";
				StartCoroutine(claimCoin(col));
			}
			else
			{
				col.gameObject.SetActive(false);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Only layer 19 counts as ground: landing stops a slowed glide, restores gravity, re-arms
		// the height cap and recomputes jumpPos from the landing height.
		if (col.gameObject.layer == 19)
		{
			anim.SetBool("Grounded", true);
			if(rigidBody2D.gravityScale < DefaultGravity )
			{
				rigidBody2D.velocity = Vector2.zero;
				rigidBody2D.gravityScale = DefaultGravity;
			}
			jumpPosDone = false;
			groundCollision = true;
			jumpPos = new Vector3(transform.position.x, transform.position.y + jumpHeigh, transform.position.z);
		}
	}

	void OnCollisionStay2D(Collision2D col)
	{
		// Any ongoing contact, not only layer 19, re-enables jumping.
		canJump = true;
		if (col.gameObject.layer == 19)
		{
			anim.SetBool("Grounded", true);
			if(rigidBody2D.gravityScale < DefaultGravity)
			{
				rigidBody2D.velocity = Vector2.zero;
				rigidBody2D.gravityScale = DefaultGravity;
			}
			jumpPosDone = false;
			groundCollision = true;
			jumpPos = new Vector3(transform.position.x, transform.position.y + jumpHeigh, transform.position.z);
		}
		if (col.gameObject.CompareTag("floatingGround"))
		{
			turnDown = true;
		}
	}

	void OnCollisionExit2D(Collision2D col)
	{
		// Leaving layer 19 marks the player airborne, so Update applies the glide logic.
		if (col.gameObject.layer == 19)
		{
			groundCollision = false;
		}
	}

	void OnTriggerExit2D(Collider2D col)
	{
		// Leaving a floatingGround trigger also marks the player airborne.
		if (col.CompareTag("floatingGround"))
		{
			groundCollision = false;
		}
	}
}
