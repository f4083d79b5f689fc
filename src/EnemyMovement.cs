/*
 * Base enemy mover. Awake caches the body, first child collider, Enemy, a Default mask and half
 * height, then disables itself so movement waits until enabled. OnEnable wakes the body; OnDisable
 * zeroes velocity and sleeps it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Enemy))]
public class EnemyMovement : MonoBehaviour {
	protected Rigidbody2D rb;
	protected Collider2D col;
	protected Enemy enemy;
	protected int collisionMask;
	protected float halfHeight;

	protected virtual void Awake() {
		rb = GetComponent<Rigidbody2D> ();
		col = GetComponentInChildren<Collider2D> ();
		enemy = GetComponent<Enemy> ();
		enabled = false;
		collisionMask = LayerMask.GetMask ("Default");

		halfHeight = col.bounds.extents.y;
	}

	protected void OnEnable() {
		rb.WakeUp();
	}

	protected void OnDisable() {
		rb.velocity = Vector2.zero;
		rb.Sleep();
	}
}
