/*
 * Tracks the player's fractional health, hit timing and death, reading ground material and berry
 * power from PlayerActions. Standing on a listed hurt material calls Hit every frame, but Hit only
 * subtracts while not invincible, so ground damage lands at most once per two-second window.
 * Reaching zero enables the death animation and asks GameManager to reset the level after 3 s.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PlayerActions))]
[RequireComponent(typeof(CapsuleCollider2D))]
[RequireComponent(typeof(DeathAnimation))]
public class Player : MonoBehaviour
{
	[Serializable]
	public class HurtMat
	{
		public enum Hurtiness
		{
			Low,
			High
		}

		public PhysicsMaterial2D mat;

		public Hurtiness hurtiness;
	}

	[SerializeField]
	private HurtMat[] hurtMats;

	private const int MAX_HP = 4;

	private const float RECENT_HIT_TIME = 0.5f;

	private const float INVINCIBLE_TIME = 2f;

	public static Player Instance { get; private set; }

	public PlayerActions Movement { get; private set; }

	public CapsuleCollider2D Col { get; private set; }

	public DeathAnimation DeathAnim { get; private set; }

	/// <summary>
	/// Health is a float rounded up, so a Low hit from 4 leaves trueHp at 3.5 and HP still 4, and
	/// death needs trueHp at or below 0.
	/// </summary>
	public int HP => Mathf.CeilToInt(trueHp);

	public bool Dead => DeathAnim.enabled;

	public bool Alive => !Dead;

	/// <summary>
	/// True for INVINCIBLE_TIME seconds after a hit, and while berry power runs.
	/// </summary>
	public bool Invincible => timeSinceHPLoss < INVINCIBLE_TIME || Movement.usingBerryPower;

	/// <summary>
	/// While recently hit, enemy collision stays on even though Invincible is true.
	/// </summary>
	public bool RecentlyHit => timeSinceHPLoss < RECENT_HIT_TIME;

	private TimeSince timeSinceHPLoss = new TimeSince();

	private float trueHp;

	private int playerLayer;

	private int enemyLayer;

	protected void Awake()
	{
		Col = GetComponent<CapsuleCollider2D>();
		DeathAnim = GetComponent<DeathAnimation>();
		Movement = GetComponent<PlayerActions>();
		trueHp = MAX_HP;
		timeSinceHPLoss = float.MaxValue;
		playerLayer = LayerMask.NameToLayer("Player");
		enemyLayer = LayerMask.NameToLayer("Enemy");
	}

	protected void OnEnable()
	{
		Instance = this;
	}

	protected void OnDisable()
	{
		Instance = null;
	}

	protected void Update()
	{
		if (Movement.CurGroundMat != null)
		{
			foreach (HurtMat hurtMat in hurtMats)
			{
				if (hurtMat.mat == Movement.CurGroundMat)
				{
					switch (hurtMat.hurtiness)
					{
						case HurtMat.Hurtiness.Low:
							Hit(0.5f);
							break;
						case HurtMat.Hurtiness.High:
							Hit(1f);
							break;
					}
				}
			}
		}
		// Enemy collisions are switched off while invincible except during the first
		// RECENT_HIT_TIME after a hit; for example, they are ignored 1 s after a hit but not 0.3 s
		// after.
		Physics2D.IgnoreLayerCollision(playerLayer, enemyLayer, Invincible && !RecentlyHit);
	}

	public void Hit()
	{
		Hit(1f);
	}

	public void Hit(float damage)
	{
		if (!Invincible && !Dead)
		{
			trueHp -= damage;
			timeSinceHPLoss = 0f;
			if (HP <= 0)
			{
				Death();
			}
		}
	}

	public bool TryHeal()
	{
		return TryHeal(1);
	}

	public bool TryHeal(int amount)
	{
		if (Dead)
		{
			return false;
		}
		if (trueHp == MAX_HP)
		{
			return false;
		}
		trueHp += amount;
		// Healing from 3.5 gives 4.5, which is clamped back to MAX_HP. A player exactly at MAX_HP
		// gets false and nothing changes.
		trueHp = Mathf.Clamp(trueHp, 0f, MAX_HP);
		return true;
	}

	public void Death()
	{
		DeathAnim.enabled = true;
		GameManager.Instance.ResetLevel(3f);
	}
}
