/*
 * Moves the player with its own velocity vector instead of Rigidbody2D forces. Update reads input
 * and integrates horizontal speed, jumps and gravity into velocity. FixedUpdate turns that
 * velocity into a MovePosition target kept inside the camera view. Punch and berry power are timed
 * by public timers that other components poll. Berry power halts both loops, slows time and, after
 * a delay, hits enemies near the screen.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerActions : MonoBehaviour
{
	public const float PUNCH_TIME = 0.25f;

	public const float BERRY_POWER_TIME = 3f;

	public const float BERRY_POWER_TIMESCALE = 0.1f;

	[SerializeField]
	private float moveSpeed = 10f;

	[SerializeField]
	private float accelerateSpeed = 15f;

	[SerializeField]
	private float brakeSpeed = 25f;

	[SerializeField]
	private float maxJumpHeight = 5f;

	[SerializeField]
	private float maxJumpTime = 1f;

	[SerializeField]
	private CapsuleCollider2D sideColCapsule;

	public UnscaledTimeSince timeSinceLastInput = new UnscaledTimeSince();

	private PlayerSpriteRenderer playerSpriteRenderer;

	private Camera cam;

	private Rigidbody2D rb;

	private CapsuleCollider2D col;

	public UnscaledTimeSince timeSincePunchStart = new UnscaledTimeSince();

	public UnscaledTimeSince timeSinceBerryPower = new UnscaledTimeSince();

	public Vector2 velocity;

	private Collider2D[] punchHits = new Collider2D[4];

	private float prevTargetX;

	private float inputAxis;

	private int enemyMask;

	private int collisionMask;

	private RaycastHit2D[] groundedResult = new RaycastHit2D[1];

	private RaycastHit2D[] capsuleCastResult = new RaycastHit2D[1];

	/// <summary>
	/// With the defaults, jumpForce is 2·5/0.5 = 20 and gravity is −2·5/0.25 = −40. Rising at 20
	/// under −40 stops after 0.5 s at height 5, so the apex is maxJumpHeight at half of
	/// maxJumpTime.
	/// </summary>
	public float jumpForce => 2 * maxJumpHeight / (maxJumpTime / 2f);

	private float gravity => -2 * maxJumpHeight / Mathf.Pow(maxJumpTime / 2f, 2f);

	public bool grounded { get; private set; }

	public bool jumping { get; set; }

	public bool punching => timeSincePunchStart < PUNCH_TIME;

	public bool running => Mathf.Abs(velocity.x) > 0.25f || Mathf.Abs(inputAxis) > 0.25f;

	/// <summary>
	/// Braking holds when input is zero or opposes current motion. With velocity.x at 0 both tests
	/// fail, so standing still is never braking.
	/// </summary>
	public bool braking => (inputAxis >= 0f && velocity.x < 0f) || (inputAxis <= 0f && velocity.x > 0f);

	public bool falling => velocity.y < 0f && !grounded;

	public bool usingBerryPower => timeSinceBerryPower < BERRY_POWER_TIME;

	public bool facingRight => transform.eulerAngles.y == 0f;

	public bool longIdle => timeSinceLastInput > 15f;

	public PhysicsMaterial2D CurGroundMat { get; private set; }

	protected void Awake()
	{
		cam = Camera.main;
		playerSpriteRenderer = GetComponentInChildren<PlayerSpriteRenderer>();
		rb = GetComponent<Rigidbody2D>();
		col = GetComponent<CapsuleCollider2D>();
		enemyMask = LayerMask.GetMask("Enemy");
		collisionMask = LayerMask.GetMask("Default");
	}

	protected void OnEnable()
	{
		rb.isKinematic = false;
		col.enabled = true;
		velocity = Vector2.zero;
		prevTargetX = rb.position.x;
		jumping = false;
		timeSincePunchStart = float.MaxValue;
		timeSinceBerryPower = float.MaxValue;
		timeSinceLastInput = 0f;
	}

	protected void OnDisable()
	{
		rb.isKinematic = true;
		col.enabled = false;
		velocity = Vector2.zero;
		jumping = false;
		CancelInvoke("BerryPowerEnd");
	}

	protected void Update()
	{
		// During berry power no input is read, and FixedUpdate returns early too, so the player
		// stays in place until it ends.
		if (usingBerryPower)
		{
			return;
		}
		bool isShowingDialog = QuitDialog.IsShowing;
		inputAxis = (isShowingDialog ? 0f : Input.GetAxis("Horizontal"));
		bool jumpButtonDown = !isShowingDialog && Input.GetButtonDown("Jump");
		bool jumpButtonHeld = !isShowingDialog && Input.GetButton("Jump");
		if (!isShowingDialog)
		{
			if (Input.anyKey)
			{
				timeSinceLastInput = 0f;
			}
			if (Input.GetButtonDown("Fire1") && !punching)
			{
				DoPunch();
			}
			else if (Input.GetButtonDown("Fire2") && !usingBerryPower)
			{
				TryDoBerryPower();
			}
		}
		HorizontalMovement();
		// When grounded, the first cast result supplies the ground material that Player checks for
		// hurt surfaces.
		grounded = rb.IsColliding(Vector3.up * 0.7f, Vector2.down, 0.25f, 0.5f, true, groundedResult);
		if (grounded)
		{
			CurGroundMat = groundedResult[0].collider.sharedMaterial;
			GroundedMovement(jumpButtonDown);
		}
		else
		{
			CurGroundMat = null;
			ApplyGravity(jumpButtonHeld);
		}
	}

	protected void FixedUpdate()
	{
		// timeScale is set on every fixed step, so berry power slows the whole game to 0.1 and the
		// first step after it ends restores 1.
		Time.timeScale = (usingBerryPower ? BERRY_POWER_TIMESCALE : 1f);
		if (usingBerryPower)
		{
			return;
		}
		if (Physics2D.CapsuleCastNonAlloc(sideColCapsule.bounds.center, sideColCapsule.size, sideColCapsule.direction, 0f, facingRight ? Vector2.right : (-Vector2.right), capsuleCastResult, 0.5f, collisionMask) > 0)
		{
			velocity.x = 0f;
		}
		// x continues from the stored target rather than the body's current x, while y starts from
		// the body.
		Vector2 targetPos = rb.position;
		targetPos.x = prevTargetX;
		targetPos += velocity * Time.fixedDeltaTime;
		Vector2 bottomLeft = cam.ScreenToWorldPoint(Vector2.zero);
		Vector2 topRight = cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
		// Keeps x inside the visible screen with a 0.5 unit margin on each side.
		targetPos.x = Mathf.Clamp(targetPos.x, bottomLeft.x + 0.5f, topRight.x - 0.5f);
		rb.MovePosition(targetPos);
		float maxDistanceDelta = Mathf.Abs(velocity.x) * Time.fixedDeltaTime;
		// Keeps the stored target within one step's travel of the body. At velocity.x 10 and a
		// 0.02 s step it stays within 0.2 of rb.position.x, so a blocked body cannot let the
		// target run ahead.
		targetPos.x = Mathf.Clamp(targetPos.x, rb.position.x - maxDistanceDelta, rb.position.x + maxDistanceDelta);
		prevTargetX = targetPos.x;
	}

	private void HorizontalMovement()
	{
		if (braking)
		{
			// MoveTowards changes speed by at most brakeSpeed·deltaTime per frame. At the default
			// 25, a speed of 10 brakes to 0 in 0.4 s, against 15 per second when accelerating.
			velocity.x = Mathf.MoveTowards(velocity.x, inputAxis * moveSpeed, brakeSpeed * Time.deltaTime);
		}
		else
		{
			velocity.x = Mathf.MoveTowards(velocity.x, inputAxis * moveSpeed, accelerateSpeed * Time.deltaTime);
		}
		if (velocity.x > 0f)
		{
			transform.eulerAngles = Vector3.zero;
		}
		else if (velocity.x < 0f)
		{
			transform.eulerAngles = new Vector3(0f, 180f, 0f);
		}
	}

	private void GroundedMovement(bool jump)
	{
		velocity.y = Mathf.Max(velocity.y, 0f);
		jumping = velocity.y > 0f;
		if (jump)
		{
			velocity.y = jumpForce;
			jumping = true;
		}
	}

	private void ApplyGravity(bool jumpHeld)
	{
		// Falling or releasing jump doubles gravity to −80, which cuts a jump short when the
		// button is let go. Fall speed is capped at gravity/2, which is −20.
		float multiplier = ((velocity.y < 0f || !jumpHeld) ? 2f : 1f);
		velocity.y += gravity * multiplier * Time.deltaTime;
		velocity.y = Mathf.Max(velocity.y, gravity / 2f);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			collision.gameObject.GetComponentInParent<Enemy>().HandlePlayerCollision(collision, this);
		}
		else if (collision.gameObject.layer != LayerMask.NameToLayer("PowerUp") && Vector2.Dot(collision.contacts[0].normal, Vector2.down) > 0.75f)
		{
			velocity.y = 0f;
		}
	}

	private void DoPunch()
	{
		timeSincePunchStart = 0f;
		// The box is 2 units wide and as tall as the collider. It is raised by half that height
		// and pushed forward by 1 plus half the collider width. Only four overlaps fit in
		// punchHits; more go unseen.
		Vector2 hitboxExtents = new Vector2(2f, col.bounds.size.y);
		Vector3 hitboxCenter = transform.position + Vector3.up * col.bounds.extents.y;
		Vector3 playerForward = (facingRight ? Vector3.right : (-Vector3.right));
		hitboxCenter += playerForward * (1f + col.bounds.extents.x);
		int hitCount = Physics2D.OverlapBoxNonAlloc(hitboxCenter, hitboxExtents, 0f, punchHits, enemyMask);
		for (int i = 0; i < hitCount; i++)
		{
			Enemy enemy = punchHits[i].GetComponentInParent<Enemy>();
			if (enemy != null)
			{
				enemy.Hit();
				playerSpriteRenderer.DoPunchFX(hitboxCenter);
			}
		}
	}

	private bool TryDoBerryPower()
	{
		if (GameManager.Instance.Powerups <= 0)
		{
			return false;
		}
		timeSinceBerryPower = 0f;
		GameManager.Instance.Powerups--;
		// Invoke counts scaled time, so once timeScale drops to 0.1 the 0.3 s delay takes about 3
		// s of real time.
		Invoke("BerryPowerEnd", 0.3f);
		return true;
	}

	private void BerryPowerEnd()
	{
		foreach (Enemy enemy in Enemy.AllEnemies)
		{
			// The active boss is hit wherever it is. Other enemies are hit only inside the
			// viewport widened by 0.2 on every side.
			if (GameManager.Instance.ActiveBoss == enemy)
			{
				enemy.BlueberryPowerHit();
				continue;
			}
			Vector3 viewport = cam.WorldToViewportPoint(enemy.transform.position);
			if (viewport.x >= -0.2f && viewport.x <= 1.2f && viewport.y >= -0.2f && viewport.y <= 1.2f)
			{
				enemy.BlueberryPowerHit();
			}
		}
	}
}
