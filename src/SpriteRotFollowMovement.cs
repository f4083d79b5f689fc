using UnityEngine;

// Sprite rotates or flips based on direction of movement
// Requires sprite to face left by default
[ExecuteInEditMode]
public class SpriteRotFollowMovement : MonoBehaviour {

	[SerializeField] private SpriteRenderer spriteRenderer;

	[SerializeField] private bool rotate = true;
	[SerializeField] private bool flip = true;
	private Vector3 prevPos;

	private void Start() {
		prevPos = transform.position;
	}

	private void Update() {
		// Set rotation based on direction
		var velocity = transform.position - prevPos;
		var xDiff = velocity.x / Time.deltaTime;
		var angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
		// With no displacement the angle means nothing, so the last rotation is kept.
		if(rotate && velocity != Vector3.zero) {
			// The +180 turns a left-facing sprite toward the movement direction.
			transform.rotation = Quaternion.Euler(0f, 0f, angle + 180f);
		}
		// Below 0.25 units/s the last facing is kept, so standing still or jitter doesn't flip.
		// When rotating, a Y flip keeps the sprite upright on rightward motion.
		if(flip && Mathf.Abs(xDiff) > 0.25f) {
			if(rotate) {

				var shouldFlip = angle < 90 && angle > -90;
				transform.localScale = new Vector3(1, shouldFlip ? -1 : 1, 1);
			}
			else {
				var shouldFlip = angle >= 90 || angle <= -90;
				transform.localScale = new Vector3(shouldFlip ? -1 : 1, 1, 1);
			}
		}

		prevPos = transform.position;
	}
}
