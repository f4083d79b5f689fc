using UnityEngine;

public class EnemyMovementStandard : EnemyMovement {
	public float speed = 1f;
	public Vector2 direction = Vector2.left;
	public bool gravity = true;
	public bool speedInAir = true;
	/// <summary>
	/// Rolled once, within speed ± speedRandomVariation. -1 marks "unset", so a negative roll isn't
	/// kept and is drawn again on the next read.
	/// </summary>
	private float SelectedSpeed {
		get {
			if(_selectedSpeed < 0f) {
				_selectedSpeed = speed + Random.Range(-speedRandomVariation, speedRandomVariation);
			}
			return _selectedSpeed;
		}
	}
	public float speedRandomVariation;
	private Vector2 velocity;
	private RaycastHit2D[] groundedHits = new RaycastHit2D[1];
	private RaycastHit2D[] colHits = new RaycastHit2D[1];
	private bool grounded;
	private bool wasGrounded;
	private bool leftEdgeWasGrounded;
	private bool rightEdgeWasGrounded;
	private float _selectedSpeed = -1f;

	protected void FixedUpdate() {

		// Apply movement
		if(grounded || speedInAir) {
			velocity.x = direction.x * SelectedSpeed;
		}

		if(gravity) {
			velocity.y += Physics2D.gravity.y * Time.fixedDeltaTime;
		}

		// Clamp velocity
		if(velocity.magnitude > SelectedSpeed) {
			velocity = velocity.normalized * SelectedSpeed;
		}

		// Move
		rb.MovePosition(rb.position + velocity * Time.fixedDeltaTime);

		// Check if we're grounded (this frame)
		grounded = rb.IsColliding(Vector3.up * 0.5f, Vector3.down, 0.5f, 0.25f, false, groundedHits);

		if(grounded) {
			velocity.y = Mathf.Max(velocity.y, 0f); // Reset Y velocity if we were falling

			// Check if one of our points is within the ground, and adjust our pos accordingly
			for(int i = 0; i < groundedHits.Length; i++) {
				// A hit nearer than 0.25 means the circle is sunk into ground. It is lifted by the
				// difference, e.g. distance 0.1 lifts by 0.15.
				if(groundedHits[i].distance < 0.25f) {
					rb.position = new Vector2(rb.position.x, rb.position.y + (0.25f - groundedHits[i].distance));
				}
			}

			// Randomize direction so that enemies don't all move in sync (especially the shell - all the koopas will stop halfway through moving if they're synced).
			if(!wasGrounded && !speedInAir) {
				direction = Random.value >= 0.5f ? direction : -direction;
			}
		}

		// check if we're about to fall off this platform
		if(velocity.x > 0f) {
			// Check for edge on right side
			var edgeGrounded = rb.IsColliding(new Vector2(col.bounds.extents.x, 0f), Vector3.down, 0.1f, 0.25f, false, groundedHits);
			if(!edgeGrounded && rightEdgeWasGrounded) {
				direction = -direction;
			}
			rightEdgeWasGrounded = edgeGrounded;
		}
		else if(velocity.x < 0f) {
			// Check for edge on left side
			var edgeGrounded = rb.IsColliding(new Vector2(-col.bounds.extents.x, 0f), Vector3.down, 0.1f, 0.25f, false, groundedHits);
			if(!edgeGrounded && leftEdgeWasGrounded) {
				direction = -direction;
			}
			leftEdgeWasGrounded = edgeGrounded;
		}
			
		// Radius is half the smaller extent. The cast reaches the collider side in the move
		// direction and, on the Default layer only, turns the enemy at walls.
		var capsuleRadius = Mathf.Min(col.bounds.extents.y * 0.5f, col.bounds.extents.x * 0.5f);
		if(Physics2D.CircleCastNonAlloc(col.bounds.center, capsuleRadius, direction, colHits, col.bounds.extents.x - capsuleRadius, collisionMask) > 0) {
			direction = -direction;
		}

		// Rotate Sprite
		if(direction.x > 0f) {
			// A 180° Y rotation mirrors the sprite when moving right. Zero rotation is used for
			// moving left.
			transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
		else if(direction.x < 0f) {
			transform.localEulerAngles = Vector3.zero;
		}

		wasGrounded = grounded;
	}
}
