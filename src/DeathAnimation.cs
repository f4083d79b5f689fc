/*
 * When enabled, this turns an object into a corpse. It shows the dead sprite, disables its
 * colliders, physics response and any player or enemy controller, then tosses it upward and lets
 * it fall for three seconds. Disabling stops that motion.
 */
using System.Collections;
using UnityEngine;

public class DeathAnimation : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public Sprite deadSprite;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the renderer slot
    /// comes prefilled.
    /// </summary>
    private void Reset() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable() {
        UpdateSprite();
        DisablePhysics();

        // stop any current animations from playing
        Animation animation = GetComponent<Animation>();
        if (animation != null) {
            animation.Stop();
        }

        StartCoroutine(Animate());
    }

    private void OnDisable() {
        // prevents the coroutine continue previous flip
        StopAllCoroutines();
    }

    private void UpdateSprite() {
        spriteRenderer.enabled = true;
        // Order 10 draws the body above sprites in the same sorting layer with lower order while
        // it falls.
        spriteRenderer.sortingOrder = 10;

        if (deadSprite != null) {
            spriteRenderer.sprite = deadSprite;
        }
    }

    private void DisablePhysics() {
        Collider2D[] cols = GetComponents<Collider2D>();
        foreach (Collider2D col in cols) {
            col.enabled = false;
        }

        // A kinematic body ignores gravity and forces, so the coroutine alone drives the position.
        GetComponent<Rigidbody2D>().isKinematic = true;

        PlayerActions player = GetComponent<PlayerActions>();
        EnemyMovement enemy = GetComponent<EnemyMovement>();

        if (player != null) {
            player.enabled = false;
        }

        if (enemy != null) {
            enemy.enabled = false;
        }
    }

    private IEnumerator Animate() {
        float elapsed = 0f;
        float duration = 3f;

        float jumpStrength = 10f;
        float gravity = -36f;
        // At 10 up and -36 per second squared, upward speed reaches zero after about 0.28 s at a
        // peak near 1.4 units, then it falls.
        Vector3 velocity = Vector3.up * jumpStrength;

        // animate over 3 seconds
        while (elapsed < duration) {
            transform.position += velocity * Time.deltaTime;
            velocity.y += gravity * Time.deltaTime;

            elapsed += Time.deltaTime;
            yield return null;
        }
    }  
}
