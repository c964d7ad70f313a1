/*
 * Schedules a free-time beat for a row. Prepare scans the later pulse events on the same row and
 * builds three parallel arrays: pulse indexes, press beats and release beats. Run converts those
 * beats to times through the conductor and hands them to the game for this row and its shadow
 * rows. Prepare must finish before Run, since Run reads the arrays that Prepare fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using R2;
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanel_AddFreeTimeBeat : InspectorPanel
	{

	}

	[LevelEventInfo(LevelEventExecutionTime.OnPrebar)]
	public class LevelEvent_AddFreeTimeBeat : LevelEvent_Base
	{
		/// <summary>
		/// Highest pulse index; once the running pulse reaches it, the scan of later pulse events
		/// stops.
		/// </summary>
		private const int LastPulse = 6;
		/// <summary>
		/// Marker written into both the running pulse and the play list when a Remove pulse event
		/// is found; it also stops the scan.
		/// </summary>
		private const int DestroyPulse = -99;
		
		[JsonProperty(true, false, true)]
		[PulsePicker]
		[IntInfo(0, 6)]
		public int pulse { get; set; }

		[JsonProperty(true, false, true)]
		public float hold { get; set; }
		
		/// <summary>
		/// Parallel arrays filled by Prepare: entry 0 is this event and each later entry is one
		/// collected pulse event, in list order.
		/// </summary>
		private float[] pulseBeats;
		private float[] pulseReleaseBeats; // for hold cue/auto
		private int[] pulseIndexes;

		public override IEnumerator Prepare()
		{
			yield return null;
			var levelEvents = level.data.levelEvents;

			var pulse = this.pulse;
			var pulseEvents = new List<LevelEvent_PulseFreeTimeBeat>();

			// Stored values are one above the pulse, so pulse 0 is played as 1; a Remove entry is
			// stored as DestroyPulse without the offset.
			var pulsesToPlay = new List<int> { pulse + 1 };

			if (pulse != LastPulse)
			{
				foreach (var levelEvent in levelEvents)
				{
					// Only events on this row with a higher sortOrder are considered, and their
					// order in the level list decides the sequence.
					if (levelEvent.row == row && levelEvent.sortOrder > sortOrder && levelEvent is LevelEvent_PulseFreeTimeBeat pulseEvent)
					{
						pulseEvents.Add(pulseEvent);
						if (pulseEvent.action == PulseAction.Remove)
						{
							pulse = DestroyPulse;
							pulsesToPlay.Add(DestroyPulse);
						}
						else
						{
							if (pulseEvent.action == PulseAction.Increment)
							{
								pulse++;
							}
							else if (pulseEvent.action == PulseAction.Decrement)
							{
								pulse--;
							}
							else
							{
								pulse = pulseEvent.customPulse;
							}

							// Clamps to 0..6, so a Decrement at pulse 0 stays 0 and a custom pulse
							// of 9 becomes 6.
							pulse = Math.Min(Math.Max(pulse, 0), LastPulse);
							pulsesToPlay.Add(pulse + 1);
						}

						if (pulse == LastPulse) break;
						if (pulse == DestroyPulse) break;
					}
				}
			}

			foreach (var levelEvent in levelEvents)
			{
				if (levelEvent is LevelEvent_SetBeatsPerMinute setBeatsPerMinute)
				{
					var beatsPerMinute = setBeatsPerMinute.beatsPerMinute;
				}
				if (levelEvent is LevelEvent_PlaySong playSong)
				{
					var beatsPerMinute = playSong.beatsPerMinute;
				}

				if (levelEvent == this) break;
			}

			// The last SetCrotchetsPerBar before this event in the list wins; 8 is used when none
			// comes before it.
			var crotchetsPerBar = 8;
			foreach (var levelEvent in levelEvents)
			{
				if (levelEvent is LevelEvent_SetCrotchetsPerBar cpb)
				{
					crotchetsPerBar = cpb.crotchetsPerBar;
				}

				if (levelEvent == this) break;
			}

			var beats = new List<float>();
			var releaseBeats = new List<float>();
			// Beats are offsets from this event's bar, less one so that beat 1 maps to 0.
			beats.Add(beat - 1);
			releaseBeats.Add(beat + hold - 1);
			foreach (var pulseEvent in pulseEvents)
			{
				// Example: with 8 crotchets per bar, a pulse at the next bar on beat 3 gives 8 + 3
				// - 1 = 10.
				var pulseBeat = (pulseEvent.bar - bar) * crotchetsPerBar + pulseEvent.beat - 1;
				beats.Add(pulseBeat);

				// A Remove entry has no hold, so its release beat equals its press beat.
				var curHold = pulseEvent.action == PulseAction.Remove ? 0 : pulseEvent.hold;
				var pulseReleaseBeat = (pulseEvent.bar - bar) * crotchetsPerBar + pulseEvent.beat + curHold - 1;
				releaseBeats.Add(pulseReleaseBeat);
			}

			pulseBeats = beats.ToArray();
			pulseReleaseBeats = releaseBeats.ToArray();
			pulseIndexes = pulsesToPlay.ToArray();

			prepared = true;
		}

		public override void Run()
		{
			var beats = new List<float>();
			for (var i = 0; i < pulseBeats.Length; i++)
			{
				beats.Add(conductor.BeatToTime(pulseBeats[i]));
			}

			var beatsReal = beats.ToArray();

			var releaseBeats = new List<float>();
			for (var i = 0; i < pulseBeats.Length; i++)
			{
				releaseBeats.Add(conductor.BeatToTime(pulseReleaseBeats[i]));
			}

			var releaseBeatsReal = releaseBeats.ToArray();

			// Visits this row and any shadow row hosted by it; muted rows are skipped.
			for (var _ = 0; _ < game.rows.Length; _++)
			{
				var row = _;
				if (row == this.row || 
				    game.rows[row].isShadow && game.rows[row].shadowOrHostID == this.row)
				{
					if (level.data.rows[row].muted)
						continue;
					var newBeat = game.AddBeatFreeFlex(row, pulseIndexes, beatsReal, releaseBeatsReal);
					// A null result ends Run, so any later rows do not get the beat.
					if (newBeat is null)
					{
						return;
					}
					newBeat.freeTimeEvent = this;
				}
			}
		}

		public override string CustomControlName() => "FreeTimeBeat";
	}
}
