/*
 * Trigger volume: a Player-tagged object is deactivated and the level reset after 3 seconds, and
 * anything else entering is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DeathBarrier : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            other.gameObject.SetActive(false);
            GameManager.Instance.ResetLevel(3f);
        }
        else {
            Destroy(other.gameObject);
        }

    }
}
