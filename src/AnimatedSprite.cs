using UnityEngine;

/// <summary>
/// While enabled, steps the SpriteRenderer on this object through its sprites at frameRate frames
/// per second, from the first sprite each time it is enabled.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class AnimatedSprite : MonoBehaviour
{
	[SerializeField]
	private Sprite[] sprites;

	[SerializeField]
	private float frameRate = 10f;

	private SpriteRenderer spriteRenderer;

	private TimeSince timeSinceEnable = new TimeSince();

	protected void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	protected void OnEnable()
	{
		timeSinceEnable = 0f;
	}

	protected void Update()
	{
		int frame = (int)(timeSinceEnable * frameRate) % sprites.Length;
		spriteRenderer.sprite = sprites[frame];
	}
}
