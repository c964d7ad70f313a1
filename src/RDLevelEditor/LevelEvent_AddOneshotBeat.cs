using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// Oneshot cue event; Prepare shifts it earlier by the freeze or burn lead time and expands
	/// loops into extra events.
	/// </summary>
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar, 0, RoomsUsage.NotUsed, true, true, true, false, 0, false)]
	public class LevelEvent_AddOneshotBeat : LevelEvent_Base
	{
		private const int NotUsingSubdivisions = 0;

		[JsonProperty(null, null, null, null, false, true, null)]
		public OneshotPulseType pulseType { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableFreezeBurnModeIf")]
		public FreezeBurnMode freezeBurnMode { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableDelayIf")]
		public float delay { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableLoopIf")]
		public int loops { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableSubdivisionsIf")]
		public int subdivisions { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableSkipshotIf")]
		public bool skipshot { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableHoldIf")]
		public bool hold { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableHoldIf")]
		public HoldCueType holdCue { get; set; }

		[JsonProperty(null, null, null, null, false, true, "EnableSubdivTickOverrideIf")]
		public float subdivTickOverride { get; set; }

		public static string[] GetBeatSounds()
		{
			return (from s in RDEditorConstants.BeatSounds
			select s.ToString()).ToArray<string>();
		}

		/// <summary>
		/// Cached on first read; zero doubles as "not yet computed", so a clap truly at beat zero
		/// is recomputed on every read.
		/// </summary>
		public float absoluteClapPos
		{
			get
			{
				if (this._absoluteClapPos == 0f)
				{
					this._absoluteClapPos = this.BarAndBeatToAbsoluteBeat(new BarAndBeat(this.bar, this.beat + this.clapPosition));
				}
				return this._absoluteClapPos;
			}
		}

		public bool EnableFreezeBurnModeIf()
		{
			return this.freezeBurnMode != FreezeBurnMode.Normal;
		}

		/// <summary>
		/// Interval only matters when something uses it: loops, freeze or burn, skipshot or hold.
		/// </summary>
		public bool EnableIntervalIf()
		{
			return this.interval > 0f && (this.loops > 0 || this.freezeBurnMode != FreezeBurnMode.Normal || this.skipshot || this.hold);
		}

		public bool EnableDelayIf()
		{
			return this.freezeBurnMode == FreezeBurnMode.Freezeshot;
		}

		public bool EnableLoopIf()
		{
			return this.loops > 0;
		}

		public bool EnableSubdivisionsIf()
		{
			return this.pulseType == OneshotPulseType.Square || this.pulseType == OneshotPulseType.Triangle;
		}

		public bool EnableSubdivTickOverrideIf()
		{
			return this.subdivTickOverride > 0f;
		}

		public bool EnableSkipshotIf()
		{
			return this.skipshot;
		}

		public bool EnableHoldIf()
		{
			return this.hold;
		}

		public override IEnumerator Prepare()
		{
			// Validate first so the offset math below sees clamped tick, interval and delay.
			this.Validate();
			float num = this.BarAndBeatToAbsoluteBeat(this.barAndBeat);
			bool flag = this.freezeBurnMode == FreezeBurnMode.Freezeshot;
			bool flag2 = this.freezeBurnMode == FreezeBurnMode.Burnshot;
			float num2;
			// Freezeshot and an early hold cue start the cue interval minus tick earlier; burnshot
			// starts a full interval earlier. Example: interval 2, tick 1 gives a freeze offset of
			// 1 beat.
			if (flag || (this.hold && this.holdCue != HoldCueType.Late))
			{
				num2 = this.interval - this.tick;
			}
			else if (flag2)
			{
				num2 = this.interval;
			}
			else
			{
				num2 = 0f;
			}
			float freezeBurnOffset = num2;
			// Clamped at zero so a cue near the level start is never placed before beat zero.
			num = Mathf.Max(num - freezeBurnOffset, 0f);
			this.barAndBeat = Timeline.GetBarAndBeatWithColumn(num, LevelEvent_Base.level.cpbEvents);
			// boomOffset keeps the shift so the clap still lands at its authored time.
			this.boomOffset = freezeBurnOffset;
			if (this.sound != null)
			{
				this.soundData = this.sound.Value.ToSoundData(false);
				yield return this.soundData.Prepare();
				// Uses the conductor's filename once the sound is external or named.
				if (this.soundData.externalClip || this.soundData.filename != "None")
				{
					this.soundData.filename = this.soundData.conductorFilename;
				}
			}
			else
			{
				this.soundData = null;
			}
			// Each loop becomes its own prepared copy, spaced one interval apart after the shifted
			// start. Example: start 4, interval 2, loops 2 gives copies at 6 and 8.
			for (int i = 0; i < this.loops; i++)
			{
				BarAndBeat barAndBeat = Timeline.GetBarAndBeatWithColumn(num + this.interval * (float)(i + 1), LevelEvent_Base.level.cpbEvents);
				LevelEvent_AddOneshotBeat levelEvent_AddOneshotBeat = new LevelEvent_AddOneshotBeat
				{
					prepared = true,
					barAndBeat = barAndBeat,
					tick = this.tick,
					pulseType = this.pulseType,
					subdivisions = this.subdivisions,
					executionTime = LevelEventExecutionTime.OnPrebar,
					row = this.row,
					delay = this.delay,
					freezeBurnMode = this.freezeBurnMode,
					interval = this.interval,
					sortOrderOffset = this.sortOrderOffset,
					subdivSound = this.subdivSound,
					boomOffset = freezeBurnOffset,
					hold = this.hold
				};
				LevelEvent_Base.level.dynamicallyAddedEvents.Add(levelEvent_AddOneshotBeat);
			}
			this.prepared = true;
			yield return null;
		}

		public void Validate()
		{
			bool flag = this.freezeBurnMode == FreezeBurnMode.Freezeshot;
			// Negative loop counts become zero.
			this.loops = Mathf.Max(0, this.loops);
			if (flag)
			{
				// Freezeshot needs a positive delay; 0.5 beats is the fallback.
				if (this.delay <= 0f)
				{
					this.delay = 0.5f;
				}
			}
			else
			{
				this.delay = 0f;
			}
			this.tick = Mathf.Max(0f, this.tick);
			if (this.freezeBurnMode != FreezeBurnMode.Normal || this.loops > 0 || this.skipshot || this.hold)
			{
				this.interval = Mathf.Max(0f, this.interval);
			}
			else
			{
				// A plain oneshot has no interval setting, so it is kept at twice the tick.
				this.interval = 2f * this.tick;
			}
			// Square always uses one subdivision, triangle 1 to 10, other pulse types none.
			if (this.pulseType == OneshotPulseType.Square)
			{
				this.subdivisions = 1;
			}
			else if (this.pulseType == OneshotPulseType.Triangle)
			{
				this.subdivisions = Mathf.Clamp(this.subdivisions, 1, 10);
			}
			else
			{
				this.subdivisions = 0;
			}
			// The tick override only applies to a subdivided burnshot.
			if (this.subdivisions <= 1 || this.freezeBurnMode != FreezeBurnMode.Burnshot)
			{
				this.subdivTickOverride = 0f;
			}
		}

		public override string Encode()
		{
			this.Validate();
			return base.Encode();
		}

		public override void Decode(Dictionary<string, object> dict)
		{
			// Older data used "squareSound" for what is now "subdivSound".
			if (dict.ContainsKey("squareSound"))
			{
				dict["subdivSound"] = dict["squareSound"];
			}
			base.Decode(dict);
			// Older burnshots stored the lead as a delay; it is folded into tick.
			if (this.freezeBurnMode == FreezeBurnMode.Burnshot && this.delay > 0f)
			{
				this.tick -= this.delay;
				this.delay = 0f;
			}
			else if (this.freezeBurnMode == FreezeBurnMode.Normal && this.delay > 0f)
			{
				this.freezeBurnMode = FreezeBurnMode.Freezeshot;
				this.interval -= this.delay;
				this.beat += this.interval - this.tick;
			}
			// Before version 59 a plain skipshot kept interval 2 regardless of tick; it is reset
			// to twice the tick.
			if (RDLevelData.current.settings.version < 59 && this.freezeBurnMode == FreezeBurnMode.Normal && this.loops == 0 && this.skipshot && this.interval == 2f)
			{
				this.interval = this.tick * 2f;
			}
			this.Validate();
		}

		private float clapPosition
		{
			get
			{
				// Beats from the event start to the clap: all loops, the lead offset, tick and
				// freeze delay.
				return this.interval * (float)this.loops + this.boomOffset + this.tick + this.actualDelay;
			}
		}

		public float actualDelay
		{
			get
			{
				if (this.freezeBurnMode != FreezeBurnMode.Freezeshot)
				{
					return 0f;
				}
				return this.delay;
			}
		}

		public override void RunPrebar()
		{
			// Muted-beat rows get no prebar cues at all.
			if (LevelEvent_Base.level.data.rows[this.row].muteBeats)
			{
				return;
			}
			Row targetRow = this.game.rows[this.row];
			if (this.skipshot)
			{
				foreach (Row row in this.game.rows)
				{
					if (LevelEvent_Base.level.RowGetsBeat(this.row, row.id, this.tag))
					{
						PlaySkipshotCue(row);
					}
				}
			}
			if (this.pulseType == OneshotPulseType.Square || this.pulseType == OneshotPulseType.Triangle)
			{
				Row[] rows = this.game.rows;
				for (int i = 0; i < rows.Length; i++)
				{
					Row row = rows[i];
					if (LevelEvent_Base.level.RowGetsBeat(this.row, row.id, this.tag) && row.rowCountingVoiceEnabled)
					{
						float countOffset = GetCountOffset();
						scrExecuteOnCertainBeat.Add(delegate()
						{
							row.ent.targetCharacterRowEnt.subdivisionSpotlightController.DoSubdiv(this.bar, this.beat, this.subdivisions);
						}, this.beat - 1f - countOffset, null, false, false, LevelEventType.None);
						PlayCountingSound(countOffset, row);
					}
				}
			}

			void PlaySkipshotCue(Row row)
			{
				// With subdivisions the skipshot sound waits for the last one. Example: tick 1, 4
				// subdivisions gives 0.75 beats.
				float subdivOffset = (this.subdivisions > 1) ? (this.tick * (1f - 1f / (float)this.subdivisions)) : 0f;
				RDGameSoundData rdgamesoundData = RDGameSounds.Get(GameSoundType.Skipshot);
				float pan = (row.rowSoundPan == 0f && rdgamesoundData.pan != 0f) ? RDUtils.OverridePanFor2P(row, rdgamesoundData.pan) : row.rowSoundPanAdjustedFor2P;
				this.prebarAudioSrcs.Add(this.conductor.PlayBeatInCrotchets(rdgamesoundData.filename, this.beat - 1f + this.clapPosition + subdivOffset, row.rowSoundVolMultiplier * rdgamesoundData.volume, RDUtils.GetMixerGroup("SpecialOneshotCues"), rdgamesoundData.maxPitch, pan));
			}

			float GetCountOffset()
			{
				// Burnshot counts subdivisions over the override, or half the interval, instead of
				// the tick.
				float subdivTick = (this.freezeBurnMode == FreezeBurnMode.Burnshot) ? ((this.subdivTickOverride > 0f) ? this.subdivTickOverride : (this.interval / 2f)) : this.tick;
				float offset = (this.subdivisions == 1) ? 0f : (targetRow.rowCountingVoiceSubdivOffset * subdivTick);
				if (this.freezeBurnMode == FreezeBurnMode.Freezeshot)
				{
					offset -= this.interval - this.tick;
				}
				else if (this.freezeBurnMode == FreezeBurnMode.Burnshot)
				{
					offset -= this.interval;
				}
				return offset;
			}

			void PlayCountingSound(float countOffset, Row row)
			{
				// Indexed by subdivisions minus one, so it relies on Validate having kept
				// subdivisions at 1 or more for these pulse types.
				SoundData countingSound = row.countingSounds[this.subdivisions - 1];
				float pan = (row.rowSoundPan == 0f && countingSound.panPercentage != 0f) ? RDUtils.OverridePanFor2P(row, countingSound.panPercentage) : row.rowSoundPanAdjustedFor2P;
				this.prebarAudioSrcs.RDAdd(this.conductor.PlayBeatInCrotchets(countingSound.filename, this.beat - 1f - countOffset, countingSound.volumePercentage, RDUtils.GetMixerGroup("RDGSVoice"), countingSound.pitchPercentage, pan));
			}
		}

		public override void Run()
		{
			this.RunOnBeat(delegate()
			{
				Row[] rows = this.game.rows;
				for (int i = 0; i < rows.Length; i++)
				{
					if (LevelEvent_Base.level.RowGetsBeat(this.row, i, this.tag) && !LevelEvent_Base.level.data.rows[i].muted)
					{
						RowEntity ent = this.game.rows[i].ent;
						string text = this.soundData?.filename ?? string.Empty;
						if (this.pulseType == OneshotPulseType.Square && this.subdivSound)
						{
							text = "sndSquareshot";
						}
						bool flag = this.pulseType == OneshotPulseType.Triangle;
						bool flag2 = this.freezeBurnMode == FreezeBurnMode.Burnshot;
						float num3 = 0f;
						// Early cue, or Auto when the tick lasts 0.666 seconds or less, moves the
						// hold cue forward by the lead time.
						if (this.holdCue == HoldCueType.Early || (this.holdCue == HoldCueType.Auto && this.conductor.DurationBeatsToTime(this.beat - 1f, this.tick, false) <= 0.666f))
						{
							num3 = (flag2 ? this.interval : (this.interval - this.tick));
						}
						if (flag)
						{
							float num4 = this.beat - 1f;
							float num5 = this.tick;
							if (flag2)
							{
								if (this.subdivTickOverride > 0f)
								{
									num5 = this.subdivTickOverride;
								}
								else
								{
									num5 = this.interval / 2f;
								}
							}
							// Each triangle subdivision is an equal slice of the tick. Example:
							// tick 1, 4 subdivisions gives 0.25 beats.
							float num6 = num5 / (float)this.subdivisions;
							num3 += num6 * (float)(this.subdivisions - 1);
							float num7 = num4 + this.tick;
							List<BeatOneshot> oldList = new List<BeatOneshot>();
							List<BeatOneshot> oldList2 = new List<BeatOneshot>();
							for (int j = 0; j < this.subdivisions; j++)
							{
								bool flag3 = j == this.subdivisions - 1;
								// Only the last subdivision carries the hold length, reduced by
								// where that subdivision starts.
								float addSec = (this.hold & flag3) ? (this.interval - (this.tick + this.delay + num6 * (float)j)) : 0f;
								float beatOffset = num4 + num6 * (float)j;
								string newElem = this.subdivSound ? string.Format("sndTriangleshot{0}", j + 1) : text;
								ValueTuple<BeatOneshot, BeatOneshot> valueTuple = LevelEvent_Base.level.AddBeatOneshot(i, beatOffset, this.tick, this.pulseType, newElem, this.actualDelay, this.boomOffset, num7, this.subdivisions, j, flag2, addSec, num3);
								if (valueTuple.Item1 != null)
								{
									oldList.Add(valueTuple.Item1);
									// All subdivision beats of this row share one list, so each
									// sees the whole group.
									valueTuple.Item1.subdivBuddies = oldList;
									if (valueTuple.Item2 != null)
									{
										oldList2.Add(valueTuple.Item2);
										valueTuple.Item2.subdivBuddies = oldList2;
									}
									// Copied per iteration so each callback keeps its own index.
									int subdivIndex = j;
									scrExecuteOnCertainBeat.Add(delegate()
									{
										ent.targetCharacterRowEnt.subdivisionSpotlightController.AdvanceSubdiv(this.bar, this.beat, subdivIndex);
									}, beatOffset + this.actualDelay + this.tick + this.boomOffset, null, false, false, LevelEventType.None);
								}
							}
						}
						else
						{
							float addSec2 = this.hold ? (this.interval - (this.tick + this.delay)) : 0f;
							LevelEvent_Base.level.AddBeatOneshot(i, this.beat - 1f, this.tick, this.pulseType, text, this.actualDelay, this.boomOffset, 0f, 1, 0, flag2, addSec2, num3);
							if (this.pulseType == OneshotPulseType.Square)
							{
								scrExecuteOnCertainBeat.Add(delegate()
								{
									ent.targetCharacterRowEnt.subdivisionSpotlightController.AdvanceSubdiv(this.bar, this.beat, 0);
								}, this.beat - 1f + this.actualDelay + this.tick + this.boomOffset, null, false, false, LevelEventType.None);
							}
						}
						if (this.skipshot)
						{
							float num8 = flag ? (this.tick * (1f - 1f / (float)this.subdivisions)) : 0f;
							scrExecuteOnCertainBeat.Add(delegate()
							{
								float num9 = this.conductor.DurationBeatsToTime(this.beat, this.interval - num8, false);
								ent.oneshotRowController.PlaySkipshotAnimation(num9);
							}, this.beat - 1f + this.clapPosition + num8, null, false, false, LevelEventType.None);
						}
					}
				}
			}, false, null, -1f, false, false, false);
		}

		public void CapXPosForPositiveFreezeBurnCueTime()
		{
			if (this.freezeBurnMode == FreezeBurnMode.Normal)
			{
				return;
			}
			// Freeze and burn cues start earlier than their marker, so the marker is pushed right
			// until that start is not before zero.
			float num = (this.freezeBurnMode == FreezeBurnMode.Freezeshot) ? (this.interval - this.tick) : this.interval;
			Timeline timeline = this.editor.timeline;
			float posXFromBarAndBeat = timeline.GetPosXFromBarAndBeat(this.barAndBeat, false);
			this.barAndBeat = timeline.GetBarAndBeatWithPosX(posXFromBarAndBeat, null, num * timeline.cellWidth);
		}

		public override string CustomControlName()
		{
			return "AddOneshotBeat";
		}

		private const float floatingError = 0.001f;

		[JsonProperty(null, null, null, null, false, true, "EnableIntervalIf")]
		public float interval { get; set; } = 2f;

		[JsonProperty(null, null, null, null, false, true, null)]
		public float tick { get; set; } = 1f;

		[JsonProperty(null, null, null, null, false, true, "EnableSubdivisionsIf")]
		public bool subdivSound { get; set; } = true;

		[JsonProperty(null, null, null, null, false, true, null)]
		[Sound(null, true, true, false, true, "GetBeatSounds")]
		[SoundDataInfo(false)]
		[Off]
		public SoundDataStruct? sound { get; set; } = new SoundDataStruct?(new SoundDataStruct("Shaker", 100, 100, 0, 0));

		public float boomOffset;

		private SoundData soundData;

		public List<AudioSource> prebarAudioSrcs = new List<AudioSource>();

		private float _absoluteClapPos;
	}
}
