/*
 * Routes sounds through the first enabled manager: one-shot clips overlap on one source, while the
 * stoppable source holds a single clip. Instance throws when no manager is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance => instances[0];

	[SerializeField]
	private AudioSource oneshotSource;

	[SerializeField]
	private AudioSource stoppableSource;

	private static List<SoundManager> instances = new List<SoundManager>();

	protected void OnEnable()
	{
		instances.Add(this);
	}

	protected void OnDisable()
	{
		instances.Remove(this);
	}

	public void PlaySound(AudioClip clip, float volume = 1f)
	{
		oneshotSource.PlayOneShot(clip, volume);
	}

	public void PlayStoppableSound(AudioClip clip, float volume = 1f)
	{
		stoppableSource.clip = clip;
		stoppableSource.volume = volume;
		stoppableSource.Play();
	}

	public void StopStoppableSound(AudioClip clip)
	{
		// Stops only while that clip is still assigned, so a newer stoppable sound is not cut off.
		if (stoppableSource.clip == clip)
		{
			stoppableSource.Stop();
		}
	}
}
