/*
 * Adds or cancels a stutter on the stutter component of each room the event lists. Decode clamps
 * the loaded values through Validate. Prepare switches each room's stutter component on before
 * playback. Run forwards the beat and parameters to AddStutter or EndStutterOnBeat.
 */
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRooms, forcedOrder: -10)]
	public class LevelEvent_Stutter : LevelEvent_Base
	{
		[JsonProperty] [ToggleGroup]
		public StutterAction action { get; set; }

		[JsonProperty(Function = nameof(EnableIfAdd))]
		[FloatInfo(Hard = true, Min = 1)]
		public float sourceBeat { get; set; } = 1f;

		[JsonProperty(Function = nameof(EnableIfAdd))]
		[FloatInfo(Hard = true, Min = 0)]
		public float length { get; set; } = 1f;

		[JsonProperty(Function = nameof(EnableIfAdd))]
		[IntInfo(Hard = true, Min = 1)]
		public int loops { get; set; } = 1;

		/// <summary>
		/// sourceBeat, length and loops only apply to Add.
		/// </summary>
		public bool EnableIfAdd() => action is StutterAction.Add;

		public override void Decode(Dictionary<string, object> dict)
		{
			base.Decode(dict);
			// Validate runs after base.Decode so the clamps see the loaded values.
			Validate();
		}
		
		public void Validate()
		{
			// Keeps the source between 1 and the event's own beat, e.g. sourceBeat 9 on an event
			// at beat 5 becomes 5.
			sourceBeat = Mathf.Clamp(sourceBeat, 1f, beat);
			length = Mathf.Max(length, 0f);
			loops = Math.Max(loops, 1);

			// A zero length passes the Max above, so it is reset to 1; e.g. -3 becomes 0 and then
			// 1.
			if (Math.Abs(length) == 0)
			{
				length = 1;
			}
		}

		public override IEnumerator Prepare()
		{
			foreach (int roomID in rooms)
			{
				game.rooms[roomID].stutter.enabled = true;
			}
			prepared = true;
			yield return null;
		}

		public override void Run()
		{
			foreach (int roomID in rooms)
			{
				var stutter = game.rooms[roomID].stutter;
				switch (action)
				{
					case StutterAction.Add:
						// Both beats are shifted down by one before reaching the stutter
						// component, matching the beat - 1 used by the other events here.
						stutter.AddStutter(beat - 1, sourceBeat - 1, length, loops);
						break;
					case StutterAction.Cancel:
						stutter.EndStutterOnBeat(beat - 1);
						break;
					default:
						// Only Add and Cancel are handled; any other value throws.
						throw new ArgumentOutOfRangeException(nameof(action), action, null);
				}
			}
		}

		public override string GetTooltipText()
		{
			if (action is StutterAction.Cancel)
			{
				return RDString.GetEnumValue(action);
			}
			
			// Each line pairs a localized label with its value; the char ' ' and '\n' concatenate
			// as a space and a line break.
			return RDString.Get("editor.Stutter.sourceBeat") + ' ' + sourceBeat + '\n' +
			       RDString.Get("editor.Stutter.length") + ' ' + length + '\n' +
			       RDString.Get("editor.Stutter.loops") + ' ' + loops;
		}
	}
}
