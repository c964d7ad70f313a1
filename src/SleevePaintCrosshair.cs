/*
 * Moves a crosshair image over a canvas from the mouse, arrow keys or gamepad axes, then raycasts
 * the UI at its screen position to highlight and click Buttons or pass pointer down and up to
 * EventTriggers. Each frame uses one input source: mouse movement wins, then held arrows, then the
 * gamepad. The position is kept in canvas units in currentPosition, clamped to the limit fields,
 * and converted to screenPosition for the raycast. currentButton carries the highlighted Button
 * across frames so it can be un-highlighted when the crosshair leaves it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SleevePaintCrosshair : RDBase {
	/// <summary>
	/// Canvas units subtracted from both axes of the drawn position only; currentPosition and
	/// screenPosition are unaffected.
	/// </summary>
	const int positionOffset = 6;

	public RectTransform canvas;
	public float leftLimit;
	public float rightLimit;
	public float topLimit;
	public float bottomLimit;
	public float speed;
	public float colorSpeed;
	public float gamepadSpeedMultiplier;
	public Color purple;
	public Camera currentCamera;
	public EventSystem eventSystem;

	[NonSerialized]
	public Vector2 screenPosition;

	RectTransform rt;
	Vector2 currentPosition;
	Vector3 lastMousePos;
	Image image;
	Button currentButton;
	EventTrigger currentEventTrigger;
	PointerEventData pointer;
	List<RaycastResult> raycastResult = new List<RaycastResult>();

	void Start() {
		rt = GetComponent<RectTransform>();
		image = GetComponent<Image>();
		lastMousePos = Input.mousePosition;
		currentPosition = rt.anchoredPosition;
		pointer = new PointerEventData(eventSystem);

		// A limit of -1 means use the canvas size: a 320-wide canvas gives rightLimit 319.
		if (rightLimit == -1f) {
			rightLimit = canvas.sizeDelta.x - 1f;
		}
		if (topLimit == -1f) {
			topLimit = canvas.sizeDelta.y - 1f;
		}
	}

	void Update() {
		int canvasWidth = Mathf.RoundToInt(canvas.sizeDelta.x);
		int canvasHeight = Mathf.RoundToInt(canvas.sizeDelta.y);

		float colorLerp = Mathf.Sin(Time.unscaledTime * colorSpeed);
		image.color = new Color(
			Mathf.Lerp(purple.r, Color.yellow.r, colorLerp),
			Mathf.Lerp(purple.g, Color.yellow.g, colorLerp),
			Mathf.Lerp(purple.b, Color.yellow.b, colorLerp),
			1f);

		Vector3 mousePos = Input.mousePosition;
		if (mousePos != lastMousePos) {
			// The mouse maps to canvas units by screen fraction, then shifts left by half the
			// margin beyond rightLimit: on a 320-wide canvas with rightLimit 300, the mouse at
			// mid-screen gives 160 - 10 = 150.
			currentPosition.x = Mathf.Clamp(mousePos.x, 0f, Screen.width) / Screen.width * canvasWidth;
			currentPosition.y = Mathf.Clamp(mousePos.y, 0f, Screen.height) / Screen.height * canvasHeight;
			currentPosition.x -= (canvasWidth - rightLimit) / 2f;
			currentPosition.y -= (canvasHeight - topLimit) / 2f;
		}
		else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow)) {
			// Axes are independent, so diagonals move speed on each; right beats left and up beats
			// down when both are held. Movement is per frame, not scaled by deltaTime.
			if (Input.GetKey(KeyCode.RightArrow)) {
				currentPosition.x += speed;
			}
			else if (Input.GetKey(KeyCode.LeftArrow)) {
				currentPosition.x += -speed;
			}

			if (Input.GetKey(KeyCode.UpArrow)) {
				currentPosition.y += speed;
			}
			else if (Input.GetKey(KeyCode.DownArrow)) {
				currentPosition.y += -speed;
			}
		}
		else {
			currentPosition.x += RDInput.xAxis * speed * gamepadSpeedMultiplier;
			currentPosition.y += RDInput.yAxis * speed * gamepadSpeedMultiplier;
		}

		currentPosition.x = Mathf.Clamp(currentPosition.x, leftLimit, rightLimit);
		currentPosition.y = Mathf.Clamp(currentPosition.y, bottomLimit, topLimit);

		// Rounding snaps the drawn image to whole canvas units while currentPosition keeps its
		// fraction.
		rt.anchoredPosition = new Vector2(Mathf.RoundToInt(currentPosition.x) - positionOffset, Mathf.RoundToInt(currentPosition.y) - positionOffset);

		// Inverse of the mouse mapping above, so a crosshair placed by the mouse reports the
		// mouse's own screen position unless clamping moved it.
		screenPosition = new Vector2(
			(currentPosition.x + (canvasWidth - rightLimit) / 2f) / canvasWidth * Screen.width,
			(currentPosition.y + (canvasHeight - topLimit) / 2f) / canvasHeight * Screen.height);

		bool overInteractable = false;
		pointer.position = screenPosition;
		eventSystem.RaycastAll(pointer, raycastResult);

		// Only the first hit carrying a Button or an EventTrigger counts, with the Button checked
		// first on each hit; the loop stops there.
		foreach (RaycastResult result in raycastResult) {
			Button button = result.gameObject.GetComponent<Button>();
			if (button != null) {
				overInteractable = true;
				// The highlight is applied only on change: SpriteSwap Buttons get their
				// highlighted sprite set directly, and others are selected through the
				// EventSystem.
				if (currentButton != button) {
					currentButton = button;
					if (currentButton.transition == Selectable.Transition.SpriteSwap) {
						(currentButton.targetGraphic as Image).sprite = currentButton.spriteState.highlightedSprite;
					}
					else {
						currentButton.Select();
					}
				}
				break;
			}

			currentEventTrigger = result.gameObject.GetComponent<EventTrigger>();
			if (currentEventTrigger != null) {
				overInteractable = true;
				// Moving onto a trigger drops any previous Button highlight, restoring its
				// selected sprite or clearing the selection.
				if (currentButton != null) {
					if (currentButton.transition == Selectable.Transition.SpriteSwap) {
						(currentButton.targetGraphic as Image).sprite = currentButton.spriteState.selectedSprite;
					}
					else {
						eventSystem.SetSelectedGameObject(null);
					}
					currentButton = null;
				}
				break;
			}
		}
		// The list is reused every frame, so it must be emptied after use.
		raycastResult.Clear();

		if (overInteractable) {
			// A press in the same frame as Z is ignored here.
			if (!Input.GetKeyDown(KeyCode.Z)) {
				if (RDInput.anyPlayerPress || Input.GetMouseButtonDown(0)) {
					if (currentButton != null) {
						currentButton.onClick.Invoke();
					}
					else {
						// Reached only for an EventTrigger hit, since a Button hit always leaves
						// currentButton set.
						currentEventTrigger.OnPointerDown(pointer);
					}
				}
				else if ((RDInput.anyPlayerRelease || Input.GetMouseButtonUp(0)) && currentEventTrigger != null) {
					currentEventTrigger.OnPointerUp(pointer);
				}
			}
		}
		else if (currentButton != null) {
			if (currentButton.transition == Selectable.Transition.SpriteSwap) {
				(currentButton.targetGraphic as Image).sprite = currentButton.spriteState.selectedSprite;
			}
			else {
				eventSystem.SetSelectedGameObject(null);
			}
			currentButton = null;
		}

		// Stored so that next frame only real mouse motion overrides keyboard or gamepad movement.
		lastMousePos = mousePos;
	}

	void OnGUI() {
	}
}
