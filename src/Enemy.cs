/*
 * Tracks an enemy's hit points and keeps every enabled enemy in a shared set. Player contact
 * resolves either as a stomp, which flattens or hits the enemy, or as damage to the player. Hit
 * removes one point, opens a short invulnerability window and destroys the object after DyingTime,
 * while Flatten is the stomp path that squashes the sprite. Subclasses tune this through the
 * virtual timing and flattening properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Maintained by OnEnable and OnDisable, so it holds only currently enabled enemies.
    /// </summary>
    public static HashSet<Enemy> AllEnemies = new();

    [SerializeField] private int HP = 1;

    protected TimeSince timeSinceHPLoss = new();
    protected TimeSince timeSinceDeath = new();
    protected bool isDying;

    public int MaxHP { get; private set; }
    public int CurHP { get { return HP; } }
    public float PercentHP { get { return (float)CurHP / MaxHP; } }
    public bool RecentlyHit { get { return timeSinceHPLoss < RecentHitTime; } }   

    protected virtual float RecentHitTime { get { return 0.5f; } }
    protected virtual float DyingTime { get { return 0.1f; } }
    protected virtual bool CanFlatten { get { return true; } }

    protected virtual void Awake()
    {
        MaxHP = HP;
        // Starting the timers at float.MaxValue means the enemy does not begin inside its
        // recent-hit window.
        timeSinceHPLoss = float.MaxValue;
        timeSinceDeath = float.MaxValue;
    }

    protected virtual void OnEnable()
    {
        AllEnemies.Add(this);
    }

    protected virtual void OnDisable()
    {
        AllEnemies.Remove(this);
    }

    public virtual void HandlePlayerCollision(Collision2D collision, PlayerActions playerActions)
    {
        // default behaviour: player jumps on enemy head
        if (Vector2.Dot(collision.contacts[0].normal, Vector2.up) > 0.66f)
        {
            // A dot above 0.66 means the normal is within about 48.7° of straight up; the player
            // is bounced at half jump force.
            playerActions.velocity.y = playerActions.jumpForce * 0.5f;
            playerActions.jumping = true;
        }
    }

    public virtual void Hit(bool force = false)
    {
        // Example with RecentHitTime 0.5: a second hit 0.3 s after the first is dropped unless
        // force is true, and nothing lands once dying.
        if ((RecentlyHit && !force) || isDying) return;

        HP--;

        timeSinceHPLoss = 0.0f;

        if (HP <= 0)
        {
            isDying = true;
            timeSinceDeath = 0.0f;

            Destroy(gameObject, DyingTime);
        }
    }

    public void BlueberryPowerHit()
    {
        // if we're gonna die from the power ball, flatten instead to make a better death animation
        if (HP == 1 && CanFlatten)
        {
            Flatten();
            return;
        }

        // for bosses (and other enemies with multiple hit points)
        Hit(true);
    }

    public bool PlayerIsWithinDist(float dist)
    {
        return Mathf.Abs(Player.Instance.transform.position.x - transform.position.x) <= dist;
    }

    public bool PlayerReachedOurPos(float xOffset = 0.0f)
    {
        return Player.Instance != null && Player.Instance.Alive && Player.Instance.transform.position.x >= transform.position.x + xOffset;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isDying) return;
        if (collision.gameObject.CompareTag("Player"))
        {
            Player player = collision.gameObject.GetComponent<Player>();

            // A normal within about 41° of straight down counts as a stomp from above; any other
            // contact hurts the player.
            if (Vector2.Dot(collision.contacts[0].normal, Vector2.down) > 0.75f)
            {
                if (CanFlatten)
                {
                    Flatten();
                }
                else
                {
                    Hit();
                }
            }
            else
            {
                player.Hit();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Shell"))
        {
            Hit();
        }
    }

    private void Flatten()
    {
        if (!CanFlatten) return;

        // Unlike Hit, this neither checks nor restarts the recent-hit window, so a multi-HP enemy
        // loses a point on every stomp.
        HP--;

        if (HP <= 0)
        {
            isDying = true;
            timeSinceDeath = 0.0f;

            GetComponentInChildren<Collider2D>().enabled = false;            
            GetComponent<EnemyMovement>().enabled = false;
            Animation animation = GetComponent<Animation>();
            if (animation != null)
            {
                animation.enabled = false;
            }

            Vector3 newScale = transform.localScale;
            // Squashes the enemy to a quarter of its height as the death look; the object is
            // removed 0.5 s later.
            newScale.y *= 0.25f;
            transform.localScale = newScale;

            Destroy(gameObject, 0.5f);
        }
    }
}
