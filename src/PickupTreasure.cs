/*
 * Treasure pickup that stays in the scene after collection and shows its open sprite.
 */
using UnityEngine;

public class PickupTreasure : Pickup {
	[SerializeField] private SpriteRenderer spriteRenderer;
	[SerializeField] private Sprite openSprite;

	protected override void PostCollect() {
		spriteRenderer.sprite = openSprite;
	}
}
