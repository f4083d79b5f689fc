/*
 * Picks the player's sprite each LateUpdate from Player and PlayerActions state. The priority
 * order is berry power, recent hit, punch, fall, jump, brake, then idle. While running or long
 * idling, the run and idleLong animations supply the frames. It also drives berry power particles,
 * invincibility transparency, the power-up outline and a short punch hit-stop that freezes time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PlayerSpriteRenderer : MonoBehaviour
{
	public const float BERRY_POWER_CONFUSED_TIME = 2f;

	[SerializeField]
	private Sprite idleShort;

	[SerializeField]
	private AnimatedSprite idleLong;

	[SerializeField]
	private Sprite jump;

	[SerializeField]
	private Sprite fall;

	[SerializeField]
	private Sprite slide;

	[SerializeField]
	private Sprite[] punches;

	[SerializeField]
	private AnimatedSprite run;

	[SerializeField]
	private Sprite gotHit;

	[SerializeField]
	private Sprite usePowerupFirstTime;

	[SerializeField]
	private Sprite usePowerup;

	[SerializeField]
	private SpriteRenderer punchRenderer;

	[SerializeField]
	private Sprite[] punchFX;

	[SerializeField]
	private ParticleSystem berryPowerFirst;

	[SerializeField]
	private ParticleSystem berryPower;

	private SpriteRenderer spriteRenderer;

	private Player player;

	private PlayerActions movement;

	private Coroutine doPunchFXCo;

	private int punchFXIndex;

	private bool wasUsingBerryPower;

	protected void Awake()
	{
		player = GetComponentInParent<Player>();
		movement = GetComponentInParent<PlayerActions>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		HidePunchFX();
	}

	protected void OnEnable()
	{
		spriteRenderer.enabled = true;
	}

	protected void OnDisable()
	{
		spriteRenderer.enabled = false;
		run.enabled = false;
		idleLong.enabled = false;
		CancelInvoke("SetUsedBerryPower");
	}

	protected void LateUpdate()
	{
		bool isLongIdling = false;
		if (movement.usingBerryPower)
		{
			// On the first berry-power frame both particle systems are stopped and cleared, so
			// each use starts from nothing.
			if (!wasUsingBerryPower)
			{
				berryPowerFirst.Stop();
				berryPowerFirst.Clear();
				berryPower.Stop();
				berryPower.Clear();
			}
			if (!GameManager.Instance.EverUsedBerryPower)
			{
				// The IsInvoking check keeps a new SetUsedBerryPower from being queued on every
				// frame of the first use.
				if (!IsInvoking("SetUsedBerryPower"))
				{
					Invoke("SetUsedBerryPower", 0.2f);
				}
				spriteRenderer.sprite = usePowerupFirstTime;
				if (!berryPowerFirst.isPlaying)
				{
					berryPowerFirst.Play();
				}
			}
			else
			{
				spriteRenderer.sprite = usePowerup;
				if (!berryPower.isPlaying)
				{
					berryPower.Play();
				}
			}
		}
		else if (player.RecentlyHit)
		{
			spriteRenderer.sprite = gotHit;
		}
		else if (movement.punching)
		{
			// The first half of the punch shows the first frame.
			if (movement.timeSincePunchStart <= PlayerActions.PUNCH_TIME / 2f)
			{
				spriteRenderer.sprite = punches[0];
			}
			else
			{
				spriteRenderer.sprite = punches[1];
			}
		}
		else if (movement.falling)
		{
			spriteRenderer.sprite = fall;
			idleLong.enabled = false;
		}
		else if (movement.jumping)
		{
			spriteRenderer.sprite = jump;
			idleLong.enabled = false;
		}
		else if (movement.braking)
		{
			spriteRenderer.sprite = slide;
			idleLong.enabled = false;
		}
		else if (!movement.running)
		{
			// An idle player shows idleShort until 15 s without input. After that, idleLong,
			// switched on below, supplies the frames.
			isLongIdling = movement.longIdle;
			if (!isLongIdling)
			{
				spriteRenderer.sprite = idleShort;
			}
		}
		if (!movement.usingBerryPower)
		{
			if (berryPowerFirst.isPlaying)
			{
				berryPowerFirst.Stop();
			}
			if (berryPower.isPlaying)
			{
				berryPower.Stop();
			}
		}
		idleLong.enabled = isLongIdling;
		run.enabled = movement.running && !movement.punching;
		// Transparency marks the invincible time after RecentlyHit ends, from 0.5 to 2 s after a
		// hit, and is skipped during berry power.
		float alpha = ((player.Invincible && !movement.usingBerryPower && !player.RecentlyHit) ? 0.67f : 1f);
		// sharedMaterial is the material asset itself, so this color and the outline settings
		// below reach every renderer that uses it.
		spriteRenderer.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
		spriteRenderer.sortingLayerName = (movement.usingBerryPower ? "Foreground" : "Default");
		if (GameManager.Instance.Powerups > 0 || movement.usingBerryPower)
		{
			spriteRenderer.sharedMaterial.SetFloat("_OutlineWidth", 0.06f);
			spriteRenderer.sharedMaterial.SetColor("_OutlineColor", Color.blue);
		}
		else
		{
			spriteRenderer.sharedMaterial.SetFloat("_OutlineWidth", 0f);
			spriteRenderer.sharedMaterial.SetColor("_OutlineColor", Color.white);
		}
		wasUsingBerryPower = movement.usingBerryPower;
	}

	public void DoPunchFX(Vector3 pos)
	{
		// A new punch stops the previous effect coroutine before starting its own.
		HidePunchFX();
		doPunchFXCo = StartCoroutine(DoPunchFXCo(pos));
	}

	private void HidePunchFX()
	{
		if (doPunchFXCo != null)
		{
			StopCoroutine(doPunchFXCo);
		}
	}

	private IEnumerator DoPunchFXCo(Vector3 pos)
	{
		punchRenderer.sprite = punchFX[punchFXIndex];
		punchFXIndex = (punchFXIndex + 1) % punchFX.Length;
		punchRenderer.transform.position = pos;
		punchRenderer.enabled = true;
		Time.timeScale = 0f;
		// WaitForSecondsRealtime keeps counting while timeScale is 0. The game freezes for 0.1 s,
		// then resumes, and the effect sprite stays 0.1 s longer.
		yield return new WaitForSecondsRealtime(0.1f);
		Time.timeScale = 1f;
		yield return new WaitForSecondsRealtime(0.1f);
		punchRenderer.enabled = false;
		doPunchFXCo = null;
	}

	private void SetUsedBerryPower()
	{
		GameManager.Instance.EverUsedBerryPower = true;
	}
}
