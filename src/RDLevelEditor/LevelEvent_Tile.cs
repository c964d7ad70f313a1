/*
 * Changes the texture tiling of a custom sprite when the event fires, tweening tile offset and
 * tile amount and setting a tile scroll or pulse speed. tiling, position and speed are each
 * nullable, and each axis has its own used flag, so an event can touch any subset of the six
 * components. The editor enable checks expose tiling type, interval and the description rows only
 * when a speed is set. Decode negates position for level data older than settings version 60.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, forcedOrder: -10, checkLead: true)]
	public class LevelEvent_Tile : LevelEvent_Base, IDurationHaver
	{
		[JsonProperty] [PositionPicker] 
		public Float2? tiling { get; set; } = new Float2(2f, 2f);

		[JsonProperty] [PositionPicker] [Off]
		public Float2? position { get; set; } = new Float2(0f, 0f);

		[JsonProperty] [PositionPicker] [Off]
		public Float2? speed { get; set; } = new Float2(0f, 0f);

		/// <summary>
		/// Always false; these exist to carry the Description attribute, shown when their enable
		/// check passes.
		/// </summary>
		[JsonProperty(Function = nameof(EnableSpeedDescriptionIf))] [Description("editor.SetBackgroundColor.speedDescription", fontSize: 14, alignment: TextAnchor.UpperCenter)]
		public bool speedDescription => false;

		[JsonProperty(Function = nameof(EnablePulseDescriptionIf))] [Description("editor.SetBackgroundColor.pulseDescription", fontSize: 14, alignment: TextAnchor.UpperCenter)]
		public bool pulseDescription => false;

		[JsonProperty(Function = nameof(EnableIntervalIf))] [InputField("beats")] [FloatInfo(Hard = true, Min = 0.01f)]
		public float interval { get; set; } = 1f;

		[JsonProperty(Function = nameof(EnableTilingIf))] [ToggleGroup(false, null, null, null, false)]
		public TilingType tilingType { get; set; }

		[JsonProperty] [InputField("beats")] [FloatInfo(Hard = true, Min = 0)]
		public float duration { get; set; }

		[JsonProperty]
		public Ease ease { get; set; } = Ease.Linear;

		/// <summary>
		/// Tiling type and the fields that depend on it appear only when speed is set; interval and
		/// the pulse text also need Pulse.
		/// </summary>
		public bool EnableTilingIf() => speed.HasValue;
		public bool EnableIntervalIf() => EnableTilingIf() && tilingType == TilingType.Pulse;
		public bool EnableSpeedDescriptionIf() => EnableTilingIf() && tilingType == TilingType.Scroll;
		public bool EnablePulseDescriptionIf() => EnableTilingIf() && tilingType == TilingType.Pulse;

		public override void Decode(Dictionary<string, object> dict)
		{
			base.Decode(dict);

			// For level data with settings.version below 60, position is negated on load, e.g.
			// (0.5, -1) is read as (-0.5, 1).
			if (RDLevelData.current.settings.version < 60)
			{
				position = position * -1f;
			}
		}

		public override void Run()
		{
			RunOnBeat(() =>
			{
				// An unknown target is logged and the event does nothing.
				if (!level.sprites.ContainsKey(target))
				{
					Debug.Log($"Tile R - didn't found matching id {target}");
					return;
				}

				CustomSprite sprite = level.sprites[target];
				Material material = sprite.renderer.material;
				// Seconds for duration beats from beat - 1f, shared by every tween below.
				float realDuration = conductor.DurationBeatsToTime(beat - 1f, duration);

				// With no material texture, the animation's texture is assigned first so the
				// wrapMode line below has a texture to set.
				if (material.mainTexture == null)
				{
					material.mainTexture = sprite.customAnimation.data.mainTexture;
				}

				// Repeat wrap makes offsets and tiling outside 0–1 repeat the texture instead of
				// clamping its edge.
				if (tiling is not null || position is not null || speed is not null)
				{
					material.mainTexture.wrapMode = TextureWrapMode.Repeat;
				}

				if (position is {} pos)
				{
					if (pos.xUsed)
					{
						// Any running tween on the same axis is killed first, so the newest event
						// owns tileOffset.x.
						sprite.positionTweenX?.Kill();
						sprite.positionTweenX = DOTween.To(
							() => sprite.tileOffset.x,
							(float s) => { sprite.tileOffset.x = s; },
							pos.x, realDuration).SetEase(ease).Done();
					}

					if (pos.yUsed)
					{
						sprite.positionTweenY?.Kill();
						sprite.positionTweenY = DOTween.To(
							() => sprite.tileOffset.y,
							(float s) => { sprite.tileOffset.y = s; },
							pos.y, realDuration).SetEase(ease).Done();
					}
				}

				// tileAmount follows the same per-axis kill-then-tween pattern as tileOffset.
				if (tiling is {} til)
				{
					if (til.xUsed)
					{
						sprite.tilingTweenX?.Kill();
						sprite.tilingTweenX = DOTween.To(
							() => sprite.tileAmount.x,
							(float s) => { sprite.tileAmount.x = s; },
							til.x, realDuration).SetEase(ease).Done();
					}

					if (til.yUsed)
					{
						sprite.tilingTweenY?.Kill();
						sprite.tilingTweenY = DOTween.To(
							() => sprite.tileAmount.y,
							(float s) => { sprite.tileAmount.y = s; },
							til.y, realDuration).SetEase(ease).Done();
					}
				}

				if (speed is {} spe)
				{
					if (spe.xUsed)
					{
						// The sprite gets the speed along with tilingType, interval and the start
						// beat; the scroll or pulse motion is applied there.
						sprite.SetTileSpeedX(spe.x, tilingType, realDuration, ease, interval, beat - 1f);
					}
					if (spe.yUsed)
					{
						sprite.SetTileSpeedY(spe.y, tilingType, realDuration, ease, interval, beat - 1f);
					}
				}
			});
		}

		public override string GetTooltipText()
		{
			var texts = new List<string>();

			// A component is listed only when it is set and its explicit bool conversion returns
			// true.
			if (tiling.HasValue && (bool)tiling.Value)
			{
				texts.Add($"{RDString.Get("editor.Tile.tiling")} {tiling}");
			}

			if (position.HasValue && (bool)position.Value)
			{
				texts.Add($"{RDString.Get("editor.Tile.position")} {position}");
			}

			if (speed.HasValue && (bool)speed.Value)
			{
				texts.Add($"{RDString.Get("editor.Tile.speed")} {speed}");
			}

			// Returns an empty string when no component qualifies.
			return string.Join('\n', texts);
		}
	}
}
