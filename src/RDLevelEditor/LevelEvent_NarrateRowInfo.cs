/*
 * A level event that has a row's information narrated through Narration.NarrateRowInfo and plays a
 * cue sound picked from infoType. RunPrebar schedules the cue at the event's beat, and Run
 * narrates on the beat. TaggedActionVariant plays the cue and narrates at once. All three return
 * early while the conductor is scrubbing or narration is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(
		LevelEventExecutionTime.OnBar,
		-1,
		RoomsUsage.NotUsed,
		true, true, true, false
	)]
	public class LevelEvent_NarrateRowInfo : LevelEvent_Base
	{
		[JsonProperty]
		public NarrateInfoType infoType { get; set; }

		[JsonProperty]
		[Checkbox]
		public bool soundOnly { get; set; }

		[JsonProperty(enabledIf: nameof(EnableNarrateSkipBeatsIf))]
		[ToggleGroup]
		public NarrateSkipBeats narrateSkipBeats { get; set; }

		[Checkbox]
		[JsonProperty(enabledIf: nameof(EnableSkipsUnstableIf))]
		public bool skipsUnstable { get; set; }

		/// <summary>
		/// Passed to the narration only when narrateSkipBeats is Custom.
		/// </summary>
		[BeatModifiers(true)]
		[JsonProperty(enabledIf: nameof(EnableCustomPatternIf))]
		public string customPattern { get; set; } = "------";

		[ToggleGroup(true, null, null, new string[] { "AutoDetect", "P1", "P2" })]
		[JsonProperty]
		public RDPlayer customPlayer { get; set; } = RDPlayer.AutoDetect;

		/// <summary>
		/// Editable only in dev builds, but always passed to NarrateRowInfo, including its default
		/// of 7.
		/// </summary>
		[IntInfo(1, 7)]
		[Off]
		[JsonProperty(enabledIf: nameof(EnableLengthIf))]
		public int? customRowLength { get; set; } = 7;


		public bool EnableNarrateSkipBeatsIf() => infoType != NarrateInfoType.Disconnect;
		public bool EnableSkipsUnstableIf() => EnableNarrateSkipBeatsIf() && narrateSkipBeats != NarrateSkipBeats.Off;
		public bool EnableCustomPatternIf() => EnableNarrateSkipBeatsIf() && narrateSkipBeats == NarrateSkipBeats.Custom;
		public bool EnableLengthIf() => RDBase.isDev;
		/// <summary>
		/// Marks the event as having the tagged variant below.
		/// </summary>
		public override bool hasTaggedSpecialMethod => true;

		public override void TaggedActionVariant()
		{
			if (conductor.isScrubbing || !Narration.IsEnabled)
				return;

			Row rowToNarrate = level.rows[row];
			// The immediate cue always uses the row's 2P-adjusted pan and ignores customPlayer,
			// unlike RunPrebar.
			scrConductor.PlayImmediately(
				GetSoundName(),
				1f,
				RDUtils.GetMixerGroup("CuesoundsParent"),
				1f,
				rowToNarrate.rowSoundPanAdjustedFor2P);

			NarrateNow();
		}
		
		public override void RunPrebar()
		{
			if (conductor.isScrubbing || !Narration.IsEnabled)
				return;

			Row rowToNarrate = level.rows[row];
			RunOnBeat(() =>
			{
				// Scheduled in crotchets at beat - 1, so the cue lands on the event's beat and not
				// when this closure runs.
				conductor.PlayBeatInCrotchets(
					GetSoundName(),
					beat - 1,
					1f,
					RDUtils.GetMixerGroup("CuesoundsParent"),
					1f,
					customPlayer == RDPlayer.AutoDetect
						? rowToNarrate.rowSoundPanAdjustedFor2P
						: RDUtils.OverridePanFor2P(customPlayer, rowToNarrate.rowSoundPan));
			}, true);
		}
		public override void Run()
		{
			if (conductor.isScrubbing || !Narration.IsEnabled)
				return;

			RunOnBeat(NarrateNow);
		}

		private void NarrateNow()
		{
			// Skipping turns on for any mode other than Off, and the pattern is null unless the
			// mode is Custom.
			Narration.NarrateRowInfo(level.rows[row],
				infoType,
				soundOnly,
				narrateSkipBeats != NarrateSkipBeats.Off,
				narrateSkipBeats == NarrateSkipBeats.Custom ? customPattern : null,
				skipsUnstable,
				customPlayer,
				customRowLength);
		}

		private string GetSoundName()
		{
			// Any infoType without a case keeps sndError.
			string sound = "sndError";
			switch (infoType)
			{
				case NarrateInfoType.Connect:
					sound = "sndPatientConnect";
					break;
				case NarrateInfoType.Update:
					sound = "sndPatientUpdate";
					break;
				case NarrateInfoType.Disconnect:
					sound = "sndPatientDisconnect";
					break;
				case NarrateInfoType.Online:
					sound = "sndOttoActivate";
					break;
				case NarrateInfoType.Offline:
					sound = "sndOttoDeactivate";
					break;
			}
			return sound;
		}

		public override string GetTooltipText()
		{
			if (editor.rowsData == null || editor.rowsData.Count == 0 || row >= editor.rowsData.Count)
				return string.Empty;

			string rowStr = editor.rowsData[row].GetRowString();
			List<string> lines = new() { rowStr, RDString.GetEnumValue(infoType) };
			if (soundOnly)
				lines.Add("(" + RDString.Get("editor.NarrateRowInfo.soundOnly") + ")");

			if (customPlayer != RDPlayer.AutoDetect)
				lines.Add(RDString.Get($"enum.RDPlayer.{customPlayer}") ?? "");

			return string.Join('\n', lines);
		}
	}
}
