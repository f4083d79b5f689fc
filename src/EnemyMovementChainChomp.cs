/*
 * Lunging chain enemy. FixedUpdate extends while the player is within attackDist and retracts
 * otherwise. Update eases each piece toward its authored local position, or its parent origin when
 * retracted. While extended, it rotates the first piece to face a point 1 unit above where the
 * player stood when the lunge began.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Enemy))]
public class EnemyMovementChainChomp : EnemyMovement {
	[SerializeField] private float attackDist = 5f;
	[SerializeField] private float speed = 10f;
	[SerializeField] private AnimatedSprite spriteAnim;
	[SerializeField] private Transform[] chompPieces;

	/// <summary>
	/// chompPieces needs at least one element; index 0 is the rotated pivot and the last element is
	/// the head.
	/// </summary>
	private Transform chompPivot {
		get {
			return chompPieces[0].transform;
		}
	}

	private Transform chompHead {
		get {
			return chompPieces[chompPieces.Length - 1].transform;
		}
	}

	private Vector3[] chompPieceExtendPos;
	private bool extend;
	private Vector3 extendTarget;

	protected override void Awake() {
		base.Awake();

		// Get extension path
		chompPieceExtendPos = new Vector3[chompPieces.Length];
		for(int i = 0; i < chompPieces.Length; i++) {
			// Authored local positions become the extended pose; retracting collapses every piece
			// to zero.
			chompPieceExtendPos[i] = chompPieces[i].localPosition;
		}
	}

	protected void FixedUpdate() {

		if(enemy.PlayerIsWithinDist(attackDist)) {
			Extend();
		}
		else {
			Retract();
		}
	}

	protected void Update() {
		// Move pieces towards position
		for(int i = 0; i < chompPieces.Length; i++) {
			if(extend) {
				// Each frame covers a fraction of the remaining gap, e.g. 0.016 s times 10 is 16%,
				// so pieces slow near the target; Lerp clamps factors above 1.
				chompPieces[i].localPosition = Vector3.Lerp(chompPieces[i].localPosition, chompPieceExtendPos[i], Time.deltaTime * speed);
			}
			else {
				chompPieces[i].localPosition = Vector3.Lerp(chompPieces[i].localPosition, Vector3.zero, Time.deltaTime * speed);
			}
		}

		// Move Chomp towards target
		if(extend) {
			var chompTarget = extendTarget + Vector3.up * 1f;
			var pos = chompPivot.position - chompTarget;
			var angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
			chompPivot.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
			// Angles beyond ±90 mean the target lies right of the pivot, so the head is mirrored
			// vertically.
			if(angle < -90 || angle > 90) {
				chompHead.localScale = new Vector3(0.66f, -0.66f, 0.66f);
			}
			else {
				chompHead.localScale = new Vector3(0.66f, 0.66f, 0.66f);
			}
		}
	}

	private void Extend() {
		if(extend) {
			// The target is sampled once per lunge and is not updated until a retract and a new
			// extend.
			return;
		}

		extendTarget = Player.Instance.transform.position;

		// Open mouth
		spriteAnim.enabled = true;

		extend = true;
	}

	private void Retract() {
		if(!extend) {
			return;
		}

		// Close mouth
		spriteAnim.enabled = false;

		extend = false;
	}
}
