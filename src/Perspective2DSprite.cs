/*
 * Each frame, places one tk2d sprite from a 3D position through its room's projection and hides
 * the sprite when the room rejects that position. It also projects a matching shadow onto the
 * floor.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class Perspective2DSprite : MonoBehaviour {
	[Header("Transform")]
	public Perspective2DRoom room;
	public Vector3 position;
	public Vector3 scale = Vector3.one;

	[Header("Visual")]
	public Vector3 spritePivot;
	public Color shadowColor;
	public bool renderShadow = true;

	[Header("References")]
	public tk2dSprite sprite;
	public tk2dSprite shadow;


	[NonSerialized] public new Renderer renderer;
	[NonSerialized] public Renderer shadowRenderer;

	void Awake () {
		renderer = GetComponent<Renderer>();
		shadowRenderer = shadow?.GetComponent<Renderer>();
		if (shadow) {
			// Moves the shadow up to this object's parent, so the sprite's transform no longer
			// affects it.
			shadow.transform.parent = transform.parent;
		}
	}

	// control sprite visuals
	public void Update () {
		// apply perspective
		bool visible = room.ApplyPerspective(transform, position, scale);
		transform.position -= spritePivot * transform.localScale.y;

		// toggle rendering
		renderer.enabled = visible;

		// control shadow
		if (shadow) {
			shadowRenderer.enabled = visible && renderShadow;
			if (visible) {
				// Uses the same projection with the height zeroed, which places the shadow on the
				// floor under the sprite.
				room.ApplyPerspective(shadow.transform, position.WithY(0), scale);
				shadow.color = shadowColor.WithAlpha(shadowColor.a * sprite.color.a);
				shadow.transform.localEulerAngles = Vector3.zero;
			}
		}

		sprite.SortingOrder = position.z > 0 ? -10 : 10;
	}

	void OnEnable () {
		Toggle(true);
	}

	void OnDisable () {
		Toggle(false);
	}

	void Toggle (bool on) {
		if (shadow) {
			shadowRenderer.enabled = on;
		}
	}

	void OnDestroy () {
		if (shadow) {
			// The shadow was reparented in Awake, so it is not destroyed along with this object.
			Destroy(shadow.gameObject);
		}
	}
}
