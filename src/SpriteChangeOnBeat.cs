/*
 * Shows onBeatSprite during the last quarter of each second since level load and the original
 * sprite otherwise; at 3.8 s it shows onBeatSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChangeOnBeat : RDBase {
	public Image spriteRenderer;

	Sprite originalSprite;

	public Sprite onBeatSprite;

	void Awake() {
		originalSprite = spriteRenderer.sprite;
	}

	void LateUpdate() {
		spriteRenderer.sprite = Time.timeSinceLevelLoad % 1f > 0.75f ? onBeatSprite : originalSprite;
	}
}
