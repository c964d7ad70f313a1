/*
 * Moves one window along a dance path over the dance area. A preset gives an offset over time
 * around a centre; each frame UpdatePreset adds it to the centre, eases there from the last
 * position, and turns the result into pixel size and position. ChangePreset swaps or adjusts the
 * preset and restarts that easing. SetScale and SetPivot change how the window sits on its point.
 * Camera, scale, pivot and time-shift changes tween their fields, or set them at once when the
 * duration is zero or less. Positions are fractions of the dance area, with y measured upward.
 */
using DG.Tweening;
using DG.Tweening.Core;
using RDLevelEditor;
using UnityEngine;

public class WindowDancer
{
	public Window window;

	/// <summary>
	/// Multiplies the canvas size and the choreographer's scale to give the window's pixel size on
	/// each axis.
	/// </summary>
	public Vector2 windowScale = Vector2.one;

	/// <summary>
	/// Stays at -1 until assigned, and here appears only in the window's content text.
	/// </summary>
	public int roomIndex = -1;

	/// <summary>
	/// Under Wrap, stops x from being folded back into 0..1; forceNoYWrap does the same for y.
	/// </summary>
	public bool forceNoXWrap;

	public bool forceNoYWrap;

	/// <summary>
	/// True only while the pivot target is the centre with Game references on both axes; SetScale
	/// with an anchor clears it.
	/// </summary>
	public bool pivotIsInCenterMode = true;

	/// <summary>
	/// The running preset's settings; pos is the dance centre, as a fraction of the dance area.
	/// </summary>
	public WindowDancePresetInfo info = new WindowDancePresetInfo { pos = new Vector2(0.5f, 0.5f) };

	// The point of the window, from its bottom left corner in window sizes, that sits at the dance position.
	public Vector2 pivot = new Vector2(0.5f, 0.5f);

	public Vector2 camPosition = new Vector2(50f, 50f);

	public float camAngle;

	public float camZoom = 100f;

	/// <summary>
	/// Added to the preset clock in UpdatePreset, which shifts the dance forward or back in time
	/// without restarting it.
	/// </summary>
	public float timeShift;

	/// <summary>
	/// Time.time when the current preset's clock began; only a rebuilt preset in ChangePreset
	/// resets it.
	/// </summary>
	private float presetStart;

	/// <summary>
	/// blendStart and blendFrom record when, and from where, the current ease toward the dance path
	/// began.
	/// </summary>
	private float blendStart;

	private Vector2 blendFrom = new Vector2(0.5f, 0.5f);

	/// <summary>
	/// The last computed position, y upward; it becomes blendFrom on the next preset change.
	/// </summary>
	private Vector2 position = new Vector2(0.5f, 0.5f);

	// A new preset starts its clock again unless it is the running one kept by Keep; the rates and eases of a kept
	// preset stay. The flagged parts (position, angle, amplitude) are overwritten either way. Move only moves the
	// dance's centre. From where the window is, it eases to its new path over the easing duration.
	public void ChangePreset(WindowDancePresetInfo info, bool positionX, bool positionY, bool angle, bool amplitudeX, bool amplitudeY)
	{
		WindowDancePresetInfo next = this.info;
		// A new info is built when the preset differs or Reset is requested; Move never rebuilds,
		// so the running clock and info stay.
		if (info.preset != WindowDancePreset.Move && (info.preset != this.info.preset || info.samePresetBehavior == SamePresetBehavior.Reset))
		{
			// The rebuilt info keeps the current centre, amplitude and angle, so unflagged parts
			// carry over, while rates and eases come from the incoming info.
			next = new WindowDancePresetInfo
			{
				preset = info.preset,
				pos = this.info.pos,
				amplitude = this.info.amplitude,
				angle = this.info.angle,
				speed = info.speed,
				frequency = info.frequency,
				period = info.period,
				easeType = info.easeType,
				subEase = info.subEase,
			};
			presetStart = Time.time;
		}
		// Flagged axes take the incoming values: positionX alone, with an incoming pos of (0.2,
		// 0.9) over a centre of (0.5, 0.5), gives (0.2, 0.5).
		next.pos = new Vector2(positionX ? info.pos.x : next.pos.x, positionY ? info.pos.y : next.pos.y);
		next.amplitude = new Vector2(amplitudeX ? info.amplitude.x : next.amplitude.x, amplitudeY ? info.amplitude.y : next.amplitude.y);
		if (angle)
			next.angle = info.angle;
		// The easing duration and ease always come from the incoming info, even when the preset is
		// kept.
		next.easeDur = info.easeDur;
		next.ease = info.ease;
		this.info = next;
		// Easing from the last computed position stops the window from jumping when its path
		// changes.
		blendFrom = position;
		blendStart = Time.time;
	}

	// Puts the window where its dance is now, at its size, and records what it shows.
	public void UpdatePreset()
	{
		// The preset clock is seconds since presetStart plus timeShift.
		Vector2 target = info.pos + DanceOffset(Time.time - presetStart + timeShift);
		if (info.preset == WindowDancePreset.Wrap)
		{
			// Wrap folds each axis into 0..1 unless forced off, so 1.3 becomes 0.3 and -0.2
			// becomes 0.8.
			target = new Vector2(forceNoXWrap ? target.x : Repeat(target.x, 1f), forceNoYWrap ? target.y : Repeat(target.y, 1f));
		}
		// A zero or negative easing duration jumps straight onto the path; otherwise the eased
		// fraction of easeDur elapsed, clamped to 0..1, weights the mix.
		float blend = info.easeDur <= 0f ? 1f : DOVirtual.EasedValue(0f, 1f, Mathf.Clamp01((Time.time - blendStart) / info.easeDur), info.ease);
		// blendFrom (0.5, 0.5), a target of (0.9, 0.5) and a blend of 0.25 give (0.6, 0.5).
		position = blendFrom + (target - blendFrom) * blend;
		Vector2Int monitor = scnGame.instance.windowChoreographer.DanceArea;
		int scale = scnGame.instance.windowChoreographer.GetWindowScaleForDancing();
		// A 400x200 canvas, scale 2 and windowScale (1, 1.5) give an 800x600 window.
		var size = new Vector2Int(Mathf.RoundToInt(scrVfxControl.CanvasWidth * scale * windowScale.x), Mathf.RoundToInt(scrVfxControl.CanvasHeight * scale * windowScale.y));
		var os = window.osWindow;
		os.size = size;
		// Flips y to a downward pixel axis; position (0.5, 0.5) on a 1920x1080 area, with an
		// 800x600 window and centre pivot, gives (560, 240).
		os.position = new Vector2Int(Mathf.RoundToInt(position.x * monitor.x - size.x * pivot.x), Mathf.RoundToInt((1f - position.y) * monitor.y - size.y * (1f - pivot.y)));
		// Invariant formatting keeps the decimal point the same whatever the system locale.
		os.content = string.Format(System.Globalization.CultureInfo.InvariantCulture, "preset={0} room={1} scale=({2:0.##}, {3:0.##}) cam=({4:0.##}, {5:0.##}) zoom={6:0.##} angle={7:0.##} ui={8}",
			info.preset, roomIndex, windowScale.x, windowScale.y, camPosition.x, camPosition.y, camZoom, camAngle, window.shouldRenderUI);
	}

	// How far from the dance's centre the window is t seconds into its preset, in monitor sizes.
	private Vector2 DanceOffset(float t)
	{
		// direction points along info.angle in radians, and across is direction turned a quarter
		// turn counterclockwise.
		var direction = new Vector2(Mathf.Cos(info.angle), Mathf.Sin(info.angle));
		var across = new Vector2(-direction.y, direction.x);
		switch (info.preset)
		{
			case WindowDancePreset.Sway:
			{
				// The swing starts from the centre.
				bool mirror = info.easeType == EasingType.Mirror;
				// Mirror starts at phase 0.25 and folds it into a triangle 0..1..0, so 0.25
				// becomes 0.5; without Mirror the phase starts at 0.5 and runs from 0 to 1 once
				// per cycle.
				float phase = Repeat(t * info.frequency + (mirror ? 0.25f : 0.5f), 1f);
				if (mirror)
					phase = phase < 0.5f ? phase * 2f : 2f - phase * 2f;
				// EasedValue maps the phase from 0..1 to -1..1 through subEase, then amplitude.x
				// scales it along direction.
				return direction * info.amplitude.x * DOVirtual.EasedValue(-1f, 1f, phase, info.subEase);
			}
			case WindowDancePreset.Wrap:
				// Travels speed units per second along direction while weaving across it,
				// amplitude.x wide, at frequency cycles per second; UpdatePreset then wraps the
				// result.
				return direction * info.speed * t + across * info.amplitude.x * Mathf.Sin(2f * (float)System.Math.PI * info.frequency * t);
			case WindowDancePreset.Ellipse:
			{
				// Makes one full turn every 1/speed seconds, with radius amplitude.x along
				// direction and amplitude.y across it, starting at the direction end.
				float turn = 2f * (float)System.Math.PI * info.speed * t;
				return direction * info.amplitude.x * Mathf.Cos(turn) + across * info.amplitude.y * Mathf.Sin(turn);
			}
			case WindowDancePreset.ShakePer:
			{
				// Within each period the shake fades from full to nothing along subEase, then
				// starts over; a period of zero or less keeps it at full.
				float fade = info.period > 0f ? 1f - DOVirtual.EasedValue(0f, 1f, Repeat(t, info.period) / info.period, info.subEase) : 1f;
				float wave = 2f * (float)System.Math.PI * info.frequency * t;
				// Ignores angle and shakes along the screen axes instead.
				return new Vector2(info.amplitude.x * Mathf.Sin(wave), info.amplitude.y * Mathf.Cos(wave)) * fade;
			}
			default:
				// Any other preset adds no offset, leaving the window on its centre.
				return Vector2.zero;
		}
	}

	public void SetPivot(Float2 pivot, ReferenceType referenceX, ReferenceType referenceY, float duration, Ease ease)
	{
		// Axes not marked as used keep the current pivot.
		var target = new Vector2(pivot.xUsed ? pivot.x : this.pivot.x, pivot.yUsed ? pivot.y : this.pivot.y);
		// Centre mode is judged from the target, not from the pivot part-way through a tween.
		pivotIsInCenterMode = target == new Vector2(0.5f, 0.5f) && referenceX == ReferenceType.Game && referenceY == ReferenceType.Game;
		TweenTo(() => this.pivot, v => this.pivot = v, target, duration, ease);
	}

	// An anchored edge stays where it is while the window grows or shrinks.
	public void SetScale(Float2 scale, float duration, Ease ease, PivotAnchorType anchorType)
	{
		if (anchorType != PivotAnchorType.None)
		{
			Vector2 anchor = pivot;
			switch (anchorType)
			{
				case PivotAnchorType.LeftEdge: anchor.x = 0f; break;
				case PivotAnchorType.RightEdge: anchor.x = 1f; break;
				case PivotAnchorType.BottomEdge: anchor.y = 0f; break;
				case PivotAnchorType.TopEdge: anchor.y = 1f; break;
			}
			Vector2Int monitor = scnGame.instance.windowChoreographer.DanceArea;
			Vector2 size = (Vector2)window.osWindow.size;
			// Shifts the centre by the pivot's move so the window does not jump; pivot 0.5 to
			// LeftEdge with an 800-pixel window on a 1920 area moves pos.x by about -0.208.
			info.pos += new Vector2((anchor.x - pivot.x) * size.x / monitor.x, (anchor.y - pivot.y) * size.y / monitor.y);
			// Setting position and blendFrom as well places the window on its new centre at once,
			// with no easing.
			position = blendFrom = info.pos;
			pivot = anchor;
			pivotIsInCenterMode = false;
		}
		TweenTo(() => windowScale, v => windowScale = v, new Vector2(scale.xUsed ? scale.x : windowScale.x, scale.yUsed ? scale.y : windowScale.y), duration, ease);
	}

	public void SetCamPosition(Float2 position, float duration, Ease ease)
	{
		TweenTo(() => camPosition, v => camPosition = v, new Vector2(position.xUsed ? position.x : camPosition.x, position.yUsed ? position.y : camPosition.y), duration, ease);
	}

	public void SetCamAngle(float angle, float duration, Ease ease)
	{
		TweenTo(() => camAngle, v => camAngle = v, angle, duration, ease);
	}

	public void SetCamZoom(float zoom, float duration, Ease ease)
	{
		TweenTo(() => camZoom, v => camZoom = v, zoom, duration, ease);
	}

	public void SetTimeShift(float shift, float easeDuration, Ease ease)
	{
		TweenTo(() => timeShift, v => timeShift = v, shift, easeDuration, ease);
	}

	public void SetVisible(bool visible)
	{
		window.osWindow.visible = visible;
	}

	private static float Repeat(float t, float length)
	{
		// Unlike %, the result stays in 0..length for negative t, so Repeat(-0.25, 1) is 0.75.
		return t - Mathf.Floor(t / length) * length;
	}

	private static void TweenTo(DOGetter<Vector2> get, DOSetter<Vector2> set, Vector2 end, float duration, Ease ease)
	{
		// A zero or negative duration sets the value at once instead of starting a tween.
		if (duration <= 0f)
			set(end);
		else
			DOTween.To(get, set, end, duration).SetEase(ease);
	}

	private static void TweenTo(DOGetter<float> get, DOSetter<float> set, float end, float duration, Ease ease)
	{
		if (duration <= 0f)
			set(end);
		else
			DOTween.To(get, set, end, duration).SetEase(ease);
	}
}
