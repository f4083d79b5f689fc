/// <summary>
/// Extension helpers for 2D physics. IsColliding casts from a rigidbody's position plus an offset
/// against the Default layer, or Default and Enemy, fills the caller's hit buffer and reports
/// whether anything was hit. SetIgnoreCollisionWith turns off collisions between every collider
/// pair across two object hierarchies.
/// </summary>
public static class CollisionEx {
	private static UnityEngine.LayerMask collisionMask = UnityEngine.LayerMask.GetMask("Default");
	private static UnityEngine.LayerMask collisionMaskWithEnemy = UnityEngine.LayerMask.GetMask("Default", "Enemy");

	public static bool IsColliding(this UnityEngine.Rigidbody2D rigidbody, UnityEngine.Vector2 offset, UnityEngine.Vector2 vector, float distance, float radius, bool includeEnemyLayer, UnityEngine.RaycastHit2D[] hits) {
		var mask = includeEnemyLayer? collisionMaskWithEnemy : collisionMask;
		int overlapCount = 0;
		// A zero radius selects a thin ray; any other radius sweeps a circle of that size along
		// vector for distance. Hits beyond the length of hits are not stored.
		if (radius == 0) {
			overlapCount = UnityEngine.Physics2D.RaycastNonAlloc(rigidbody.position + offset, vector, hits, distance, mask);
		}
		else {
			overlapCount = UnityEngine.Physics2D.CircleCastNonAlloc(rigidbody.position + offset, radius, vector, hits, distance, mask);
		}

		// The line is drawn green when nothing was hit along the segment and red when anything
		// was.
		var debugRayColour = overlapCount == 0 ? UnityEngine.Color.green : UnityEngine.Color.red;
		UnityEngine.Debug.DrawLine(rigidbody.position + offset, rigidbody.position + offset + vector * distance, debugRayColour);
		return overlapCount > 0;
	}

	/// <summary>
	/// Every collider of this object and its children ignores every collider of the other object and its children.
	/// </summary>
	public static void SetIgnoreCollisionWith(this UnityEngine.GameObject gameObject, UnityEngine.GameObject other) {
		foreach (var collider in gameObject.GetComponentsInChildren<UnityEngine.Collider2D>()) {
			foreach (var otherCollider in other.GetComponentsInChildren<UnityEngine.Collider2D>()) {
				UnityEngine.Physics2D.IgnoreCollision(collider, otherCollider);
			}
		}
	}
}
