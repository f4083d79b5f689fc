/*
 * When a Player-tagged collider enters, the pickup applies its Type to GameManager counters,
 * spawns the effect slightly in front and plays an optional sound. It then calls PostCollect,
 * which destroys the object unless a subclass overrides it.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {
	public enum Type {
		Coin,
		Health,
		Powerup,
		Collectable
	}
	[SerializeField] private Type type;
	[SerializeField] private GameObject pickupEffect;
	[SerializeField] private AudioClip pickupSound;

    private bool collected;

    private void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Player")) {
			Player player = other.GetComponent<Player>();
			Collect(player);
		}
	}

	private void Collect(Player player) {
		// This stops a second trigger entry from counting twice, for example when another player
		// collider enters or a subclass keeps the object alive.
		if (collected) {
			return;
		}
		collected = true;
		
		// Process logic before destroying
		switch(type) {
			case Type.Coin:
				GameManager.Instance.CoinsThisLevel++;
				GameManager.Instance.CoinsTotal++;
				break;
			case Type.Health:
				// A heal the player cannot use is counted as a coin instead.
				if(!player.TryHeal()) {
					GameManager.Instance.CoinsThisLevel++;
					GameManager.Instance.CoinsTotal++;
				}
				break;
			case Type.Powerup:
				GameManager.Instance.Powerups++;
				break;
			case Type.Collectable:
				GameManager.Instance.CollectablesThisLevel++;
				GameManager.Instance.CollectablesTotal++;
				break;
		}

		// Spawn effect
		Instantiate(pickupEffect, transform.position - Vector3.forward * 0.1f, Quaternion.identity);

		// Play sound
		if(pickupSound != null) {
			SoundManager.Instance.PlaySound(pickupSound, 1);
		}

		PostCollect();
	}

	// Called after the pickup has been collected
	protected virtual void PostCollect() {
		Destroy(gameObject);
	}
}
