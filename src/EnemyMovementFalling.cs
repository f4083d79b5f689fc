using UnityEngine;

// This enemy will fall once the player has moved past its position horizontally
public class EnemyMovementFalling : EnemyMovement {
	[SerializeField] private float dropSpeed = 5f;
	[SerializeField] private float preDropDist;
	[SerializeField] private bool groundCollision = true;
	private Vector2 velocity;
	private RaycastHit2D[] groundedResult = new RaycastHit2D[1];
	private bool grounded;
	private bool fall;

	protected void FixedUpdate() {
		if(!fall) {
			// Held still until the player reaches preDropDist past this enemy. After that, fall
			// stays set for good.
			if(enemy.PlayerReachedOurPos(-preDropDist)) {
				fall = true;
			}
			else {
				rb.velocity = Vector3.zero;
				return;
			}
		}

		// Check if we've hit the ground
		if(groundCollision) {
			// Circle cast of radius 0.25 reaching 0.1 down, ignoring the Enemy layer. Once landed,
			// velocity is cleared every step.
			grounded = rb.IsColliding(Vector3.zero, Vector3.down, 0.1f, 0.25f, false, groundedResult);
			if(grounded) {
				velocity = Vector3.zero;
				rb.velocity = Vector3.zero;
				return;
			}
		}

		// dropSpeed scales gravity, so 5 gives five times the normal fall acceleration.
		velocity.y += Physics2D.gravity.y * Time.fixedDeltaTime * dropSpeed;
		rb.MovePosition(rb.position + velocity * Time.fixedDeltaTime);
	}
}
