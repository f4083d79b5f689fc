/*
 * Makes a block react when the player strikes it from below. The block is shown, may spawn an
 * item, spends one of its hits and bumps up 0.5 units and back over 0.25 s. Further strikes are
 * ignored while the bump runs or once the hit count reaches zero.
 */
using System.Collections;
using UnityEngine;

public class BlockHit : MonoBehaviour
{
    public GameObject item;
    public Sprite emptyBlock;
    /// <summary>
    /// -1 never reaches 0 by decrementing (-2, -3, ...), so the block never empties; a positive
    /// value such as 3 empties it on the third hit.
    /// </summary>
    public int maxHits = -1;

    private bool animating;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (animating || maxHits == 0) return;
        if (collision.gameObject.CompareTag("Player"))
        {
            if (Vector2.Dot(collision.contacts[0].normal, Vector2.up) > 0.75f)
            {
                Hit();
            }
        }
    }

    private void Hit()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // Makes a hidden block visible once it is hit.
        spriteRenderer.enabled = true;
        maxHits--;

        if (maxHits == 0)
        {
            spriteRenderer.sprite = emptyBlock;
        }

        if (item != null)
        {
            Instantiate(item, transform.position, Quaternion.identity);
        }

        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        animating = true;

        Vector3 restingPosition = transform.localPosition;
        Vector3 animatedPosition = restingPosition + Vector3.up * 0.5f;
        yield return Move(restingPosition, animatedPosition);
        yield return Move(animatedPosition, restingPosition);

        animating = false;
    }

    private IEnumerator Move(Vector3 from, Vector3 to)
    {
        float elapsed = 0f;
        float duration = 0.125f;

        while (elapsed < duration)
        {
            float t = elapsed / duration;

            transform.localPosition = Vector3.Lerp(from, to, t);
            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = to;
    }
}
