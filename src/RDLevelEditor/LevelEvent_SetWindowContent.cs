/*
 * Level event that changes what a window shows and moves that window's camera. The window index is
 * the event's `y`. `contentMode`, `position`, `zoom` and `angle` are nullable, and null leaves
 * that aspect alone; duration and ease are editable only while at least one camera value is set.
 * On the beat, `Run` points the window at the top layer or a chosen room, then tweens each set
 * camera value over the duration converted to seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using RDTools;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed)]
	public class LevelEvent_SetWindowContent : LevelEvent_Base
	{
		[JsonProperty("")]
		public WindowContentMode? contentMode { get; set; } = WindowContentMode.OnTop;
		[JsonProperty("", "", null, "", false, true, "EnableIfRoom"), Dropdown()]
		public int roomIndex { get; set; }
		[JsonProperty("", "", "editor.MoveCamera.cameraPosition"), PositionPicker(), Float2Info(-1000, -1000, 1000, 1000), Off]
		public Float2? position { get; set; } = new Float2(50, 50);
		[JsonProperty("", "", "editor.MoveCamera.zoom"), InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40), IntInfo(1, 9999), Off]
		public int? zoom { get; set; } = 100;
		[JsonProperty("", "", "editor.MoveCamera.angle"), InputField("°", UnityEngine.UI.InputField.LineType.SingleLine, 40), FloatInfo(-9999, 9999), Off]
		public float? angle { get; set; } = 0;
		[JsonProperty("", "", null, "", false, true, "EnableDurationIf"), InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40)]
		public float duration { get; set; } = 1;
		[JsonProperty("", "", null, "", false, true, "EnableDurationIf")]
		public Ease ease { get; set; }
		
		public int window => y;

		public bool EnableIfRoom() => contentMode == WindowContentMode.Room;
		public bool EnableDurationIf() => position != null || zoom != null || angle != null;

		public override void Run()
		{
			if (game.windowChoreographer == null)
				return;

			RunOnBeat(delegate
			{
				if (contentMode != null)
				{
					// OnTop maps to -1; any other mode passes `roomIndex`.
					game.windowChoreographer.SetWindowContentToRoom(window, contentMode == WindowContentMode.OnTop ? -1 : roomIndex);
				}

				// `window` is used directly as an index into `dancers`.
				WindowDancer dancer = game.windowChoreographer.dancers[window];
				Material windowMat = dancer.window.material;
				
				// Example: a duration of 1 beat becomes seconds at the tempo counted from `beat -
				// 1`; every tween below shares this time and ease.
				float durationSeconds = conductor.DurationBeatsToTime(beat - 1, duration);

				// Each camera value is applied only if set, so null keeps the current one.
				if (position is Float2 pos)
				{
					dancer.SetCamPosition(pos, durationSeconds, ease);
				}

				if (angle is float ang)
				{
					dancer.SetCamAngle(ang, durationSeconds, ease);
				}

				if (zoom is int zom)
				{
					dancer.SetCamZoom(zom, durationSeconds, ease);
				}
			});
		}

		public override string GetTooltipText()
		{
			var sb = new List<string>();
			if (contentMode is WindowContentMode mode)
			{
				if (mode == WindowContentMode.Room)
				{
					// `roomIndex` is zero-based, so 0 shows as index 1.
					sb.Add(RDString.Get("editor.roomIndex").Replace("[index]", (roomIndex + 1).ToString()));
				}
				else if (mode == WindowContentMode.OnTop)
				{
					sb.Add(RDString.GetEnumValue(contentMode ?? WindowContentMode.OnTop));
				}
			}
			// Listed only when set and when `Float2`'s bool conversion of it is true.
			if (position is Float2 pos && pos)
			{
				sb.Add($"{RDString.Get("editor.MoveCamera.cameraPosition")} {position}");
			}
			if (zoom is int zm)
			{
				sb.Add($"{RDString.Get("editor.MoveCamera.zoom")} {zoom}");
			}
			if (angle is float ang)
			{
				sb.Add($"{RDString.Get("editor.MoveCamera.angle")} {angle}");
			}
			return string.Join('\n', sb);
		}
	}
}
