/*
 * Level event that triggers a bass drop effect in each of its rooms on its beat, with the strength
 * chosen from three fixed levels.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
	public class LevelEvent_BassDrop : LevelEvent_Base
	{
		/// <summary>
		/// Has no setter and always returns false; its Description attribute carries the editor
		/// text key.
		/// </summary>
		[JsonProperty(null, null, null, null, false, true, null)]
		[Description("editor.BassDrop.description", 42, 16, TextAnchor.MiddleCenter)]
		public bool description
		{
			get
			{
				return false;
			}
		}

		public override void Run()
		{
			float num;
			// Low, Medium and High map to 0.15, 0.4 and 1; any other value throws before anything
			// is scheduled.
			switch (this.strength)
			{
			case StrengthLevel.Low:
				num = 0.15f;
				break;
			case StrengthLevel.Medium:
				num = 0.4f;
				break;
			case StrengthLevel.High:
				num = 1f;
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			float strengthValue = num;
			int[] array = this.rooms;
			for (int i = 0; i < array.Length; i++)
			{
				// Copied on each pass so each callback targets its own room. One callback is
				// scheduled per room, and an empty rooms array schedules none.
				int room = array[i];
				this.RunOnBeat(delegate()
				{
					this.vfx.BassDropNew(room, strengthValue, 0.35f, 0.5f, 14);
				}, false, null, -1f, false, false, false);
			}
		}

		[JsonProperty(null, null, null, null, false, true, null)]
		[Slider(null, "BassDrop", false, null, 0f)]
		public StrengthLevel strength { get; set; } = StrengthLevel.High;
	}
}
