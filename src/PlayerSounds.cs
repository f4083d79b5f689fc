/*
 * Plays the player's sounds by comparing each frame's Player and PlayerActions state with copies
 * saved at the end of LateUpdate, so most sounds fire once on a rising edge. Clips go through
 * SoundManager, and the clip arrays rotate one index per play.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
	[SerializeField]
	private Player player;

	[SerializeField]
	private PlayerActions actions;

	[SerializeField]
	private AudioClip fall;

	[SerializeField]
	private AudioClip go;

	[SerializeField]
	private AudioClip[] hurt;

	[SerializeField]
	private AudioClip idle;

	[SerializeField]
	private AudioClip[] punch;

	[SerializeField]
	private AudioClip[] jump;

	[SerializeField]
	private AudioClip bbPowerFirst;

	[SerializeField]
	private AudioClip bbPower;

	[SerializeField]
	private AudioClip yay;

	[SerializeField]
	private AudioClip dead;

	private TimeSince timeSinceFallStarted = new TimeSince();

	private TimeSince timeSinceLongIdleStarted = new TimeSince();

	private bool playedFallSound;

	private bool wasFalling;

	private int prevHealth;

	private int hurtIndex;

	private float nextIdleSoundTime;

	private bool wasLongIdling;

	private bool wasJumping;

	private int jumpIndex;

	private bool wasPunching;

	private int punchIndex;

	private bool wasUsingBerryPower;

	private bool wasDead;

	protected void OnEnable()
	{
		// Snapshotting HP here keeps the first LateUpdate from treating the starting health as a
		// loss.
		prevHealth = player.HP;
		Invoke("SayGo", 0.25f);
	}

	protected void LateUpdate()
	{
		if (actions.falling)
		{
			if (!wasFalling)
			{
				timeSinceFallStarted = 0f;
				playedFallSound = false;
			}
			// The fall clip waits until a fall has lasted over 1 s, plays once, and is stopped
			// when the fall ends.
			if (!playedFallSound && timeSinceFallStarted > 1f)
			{
				PlayStoppable(fall);
				playedFallSound = true;
			}
		}
		else if (wasFalling)
		{
			StopStoppable(fall);
		}
		// HP is rounded up, so a 0.5 hit from 4 to 3.5 plays nothing; the next one, down to 3,
		// plays a hurt clip.
		if (!player.Dead && player.HP < prevHealth)
		{
			PlayOneshot(hurt[hurtIndex]);
			hurtIndex = (hurtIndex + 1) % hurt.Length;
		}
		if (actions.longIdle)
		{
			if (!wasLongIdling)
			{
				timeSinceLongIdleStarted = 0f;
				PlayOneshot(idle);
				// Idle clips play on entering long idle and then every 10 s after that: at 0, 10,
				// 20 s and so on.
				nextIdleSoundTime = 10f;
			}
			if (timeSinceLongIdleStarted >= nextIdleSoundTime)
			{
				PlayOneshot(idle);
				nextIdleSoundTime += 10f;
			}
		}
		if (actions.punching && !wasPunching)
		{
			PlayOneshot(punch[punchIndex], Random.Range(0.2f, 0.6f));
			punchIndex = (punchIndex + 1) % punch.Length;
		}
		if (actions.jumping && !wasJumping)
		{
			PlayOneshot(jump[jumpIndex], Random.Range(0.1f, 0.5f));
			jumpIndex = (jumpIndex + 1) % jump.Length;
		}
		if (actions.usingBerryPower && !wasUsingBerryPower)
		{
			// PlayerSpriteRenderer sets this flag 0.2 s after the power starts, so on the first
			// use it is still false at this rising edge.
			if (!GameManager.Instance.EverUsedBerryPower)
			{
				PlayOneshot(bbPowerFirst);
				Invoke("PlayBBPower", 0.2f);
			}
			else
			{
				PlayOneshot(bbPower);
				Invoke("SayYay", 0.2f);
			}
		}
		if (player.Dead && !wasDead)
		{
			PlayOneshot(dead);
		}
		wasFalling = actions.falling;
		prevHealth = player.HP;
		wasLongIdling = actions.longIdle;
		wasJumping = actions.jumping;
		wasPunching = actions.punching;
		wasUsingBerryPower = actions.usingBerryPower;
		wasDead = player.Dead;
	}

	private void SayGo()
	{
		PlayOneshot(go);
	}

	private void SayYay()
	{
		PlayOneshot(yay);
	}

	private void PlayBBPower()
	{
		PlayOneshot(bbPower);
	}

	private void PlayOneshot(AudioClip clip, float vol = 1f)
	{
		SoundManager.Instance.PlaySound(clip, vol);
	}

	private void PlayStoppable(AudioClip clip)
	{
		SoundManager.Instance.PlayStoppableSound(clip);
	}

	private void StopStoppable(AudioClip clip)
	{
		SoundManager.Instance.StopStoppableSound(clip);
	}
}
