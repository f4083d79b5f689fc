/*
 * Keeps the boss idle until the player's x passes its own x minus dropInOffset. It then claims
 * GameManager.ActiveBoss, starts its animator and slides its parent in along the dropIn curve.
 * Once active, each LateUpdate keeps the colliders off during the three-second hit window and
 * flashes the sprites. While dying, it swaps from the defeated object to the explosion object
 * halfway through the five-second death, playing each sound once. Destroying the active boss
 * clears ActiveBoss and reports the defeat.
 */
using UnityEngine;

public class EnemyBoss : Enemy
{
    /// <summary>
    /// Selects how GetLoopState maps remaining HP onto loop states 1 to 3.
    /// </summary>
    private enum StateMode
    {
        GroupState1,
        GroupState2,
        GroupState3
    }

    [SerializeField] protected SpriteRenderer[] spriteRenderers;
    [SerializeField] protected Animator bossAnim;
    [SerializeField] protected AnimationCurve dropIn;
    [SerializeField] private bool horizontalDropIn;
    [SerializeField] protected float dropInOffset = 0.0f;
    [SerializeField] protected float repelDist = 5.0f;
    [SerializeField] private StateMode stateMode = StateMode.GroupState3;
    [SerializeField] private GameObject normalGO;
    [SerializeField] private GameObject defeatedGO;
    [SerializeField] private GameObject explodeGO;
    [SerializeField] private AudioClip defeatedSound;
    [SerializeField] private AudioClip explodeSound;

    private TimeSince timeSinceDropInStart = new();
    private bool droppingIn;
    private Collider2D[] allColliders;
    private bool playedDefeatedSound;
    private bool playedExplodeSound;

    protected override bool CanFlatten { get { return false; } }
    protected override float RecentHitTime { get { return 3.0f; } }
    protected override float DyingTime { get { return 5.0f; } }

    protected override void Awake()
    {
        base.Awake();
        // Cached once, so colliders added to the hierarchy later are not toggled by LateUpdate.
        allColliders = GetComponentsInChildren<Collider2D>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            spriteRenderer.enabled = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            spriteRenderer.enabled = false;
    }

    protected void OnDestroy()
    {
        // Only the registered active boss reports a defeat, and nothing is reported when no
        // GameManager exists.
        if (GameManager.Instance != null && GameManager.Instance.ActiveBoss == this)
        {
            GameManager.Instance.ActiveBoss = null;
            GameManager.Instance.BossDefeated();
        }
    }

    protected void Update()
    {
        if (droppingIn)
        {
            // The curve's time axis is seconds since the drop-in began, and its value is the
            // parent's local offset on the chosen axis.
            float progress = dropIn.Evaluate(timeSinceDropInStart);
            if (horizontalDropIn)
            {
                transform.parent.localPosition = new Vector3(progress, 0f, 0f);
            }
            else
            {
                transform.parent.localPosition = new Vector3(0f, progress, 0f);
            }

            if (timeSinceDropInStart > dropIn.keys[^1].time)
            {
                // droppingIn must be cleared before GetLoopState runs, or that method would return
                // 0 instead of an HP-based state.
                droppingIn = false;
                bossAnim.SetInteger("LoopState", GetLoopState());
            }
        }
    }

    protected void LateUpdate()
    {
        // Only one boss can be active; the others keep waiting while any boss holds the slot.
        if (!GameManager.Instance.BossIsActive)
        {
            if (PlayerReachedOurPos(-dropInOffset))
            {
                GameManager.Instance.ActiveBoss = this;
                StartBossMovement();
            }

            return;
        }

        bool enableColliders = !RecentlyHit;

        foreach (Collider2D col in allColliders)
        {
            // A disabled collider is enabled briefly so its bounds can be tested against the
            // player's. If they overlap, all colliders stay off and the hit timer restarts, giving
            // another three seconds so the boss does not turn solid inside the player.
            if (!col.enabled && enableColliders && Player.Instance != null)
            {
                col.enabled = true;

                if (col.bounds.Intersects(Player.Instance.Col.bounds))
                {
                    enableColliders = false;
                    timeSinceHPLoss = 0.0f;
                    break;
                }

                col.enabled = false;
            }
        }

        foreach (Collider2D col in allColliders)
        {
            col.enabled = enableColliders;
        }

        // flashing when damaged
        float alpha = (!isDying && RecentlyHit) ? 0.5f : 1.0f;
        // RGB is taken from the first renderer and copied to all of them, with alpha 0.5 during
        // the hit window and 1 otherwise.
        Color color = spriteRenderers[0].color;
        color.a = alpha;
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            spriteRenderer.color = color;
        }

        if (isDying)
        {
            // With DyingTime 5, the defeated object shows for the first 2.5 s and the explosion
            // for the rest, until the Destroy scheduled by Enemy.Hit removes the boss.
            bool hasExploded = timeSinceDeath >= DyingTime * 0.5f;

            normalGO.SetActive(false);
            defeatedGO.SetActive(!hasExploded);
            explodeGO.SetActive(hasExploded);

            if (hasExploded)
            {
                if (!playedExplodeSound)
                {
                    SoundManager.Instance.PlaySound(explodeSound);
                    playedExplodeSound = true;
                }
            }

            else
            {
                if (!playedDefeatedSound)
                {
                    SoundManager.Instance.PlaySound(defeatedSound);
                    playedDefeatedSound = true;
                }
            }
        }
    }

    public override void HandlePlayerCollision(Collision2D collision, PlayerActions playerActions)
    {
        // Looser than the base threshold: any normal within 60° of straight up bounces the player.
        if (Vector2.Dot(collision.contacts[0].normal, Vector2.up) > 0.5f)
        {
            playerActions.velocity.y = playerActions.jumpForce * 0.5f;
            playerActions.jumping = true;
        }
    }

    // animation events
    public void AnimCamShake()
    {
        MainCam.Instance.CamShake(0.5f);
    }

    // animation events
    public void AnimCamShakeSmall()
    {
        MainCam.Instance.CamShake(0.25f);
    }

    public override void Hit(bool force)
    {
        // Hits are ignored until this boss has been activated by the player's approach.
        if (GameManager.Instance == null || GameManager.Instance.ActiveBoss != this)
            return;

        base.Hit(force);

        if (isDying)
        {
            bossAnim.enabled = false;
        }
        else
        {
            bossAnim.SetTrigger("GotHit");
            bossAnim.SetInteger("LoopState", GetLoopState());
        }
    }

    private void StartBossMovement()
    {
        bossAnim.SetBool("Active", true);
        droppingIn = true;
        timeSinceDropInStart = 0.0f;
    }

    private int GetLoopState()
    {
        if (droppingIn)
        {
            return 0;
        }
        else
        {
            // Example with MaxHP 4: for HP 4 down to 1, GroupState3 gives 1, 2, 3, 3; GroupState2
            // gives 1, 2, 2, 3; and GroupState1 gives 1, 1, 2, 3.
            switch (stateMode)
            {
                case StateMode.GroupState1:
                    if (CurHP == 2) return 2;
                    else if (CurHP == 1) return 3;
                    else return 1;

                case StateMode.GroupState2:
                    if (CurHP == MaxHP) return 1;
                    else if (CurHP == 1) return 3;
                    else return 2;

                default:
                case StateMode.GroupState3:
                    if (CurHP == MaxHP) return 1;
                    else if (CurHP == MaxHP - 1) return 2;
                    else return 3;
            }
        }
    }
}
