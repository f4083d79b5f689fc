/*
 * End-of-level treasure: it shows itself and enables its collider only once the boss is beaten.
 * Collecting it opens it, plays a win sound and completes the level without destroying it.
 */
using UnityEngine;

public class PickupTreasureEndLevel : Pickup {
	[SerializeField] private SpriteRenderer spriteRenderer;
	[SerializeField] private Collider2D col;
	[SerializeField] private Sprite openSprite;
	[SerializeField] private AudioClip levelWinYay;

	protected void Update() {
		var beatBoss = GameManager.Instance.BeatBoss;
		if(beatBoss != spriteRenderer.enabled) {
			spriteRenderer.enabled = beatBoss;
			col.enabled = beatBoss;
		}
	}

	protected override void PostCollect() {
		spriteRenderer.sprite = openSprite;
		SoundManager.Instance.PlaySound(levelWinYay, 1);
		GameManager.Instance.LevelComplete();
	}
}
