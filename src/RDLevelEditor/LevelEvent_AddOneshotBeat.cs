/*
 * Defines the level event that adds a oneshot beat to rows, with freeze, burn, loop, skipshot,
 * hold and square or triangle subdivision variants. Validate normalises the settings; it runs
 * before Encode, after Decode and at the start of Prepare. Prepare moves the event earlier by the
 * freeze or burn offset, records that offset in boomOffset, and expands loops into extra events
 * added to the level. RunPrebar schedules the skipshot cue and counting voice ahead of time. Run
 * creates the beat oneshots for each receiving row, with clapPosition tying these timings
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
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
		/// Cached on first read. Because 0 doubles as the not-yet-computed marker, a real value of
		/// 0 is recomputed on every read.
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
		/// True only when interval is positive and some mode uses it; in every other case Validate
		/// replaces interval with twice the tick.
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

		/// <summary>
		/// Validate runs first so the offsets below use normalised values. The start moves earlier
		/// by freezeBurnOffset, and boomOffset keeps that amount so clapPosition can add it back.
		/// Example: a freezeshot with interval 2 and tick 1 has an offset of 1, so an event at
		/// absolute beat 10 moves to 9.
		/// </summary>
		public override IEnumerator Prepare()
		{
			this.Validate();
			float startBeat = this.BarAndBeatToAbsoluteBeat(this.barAndBeat);
			bool isFreezeshot = this.freezeBurnMode == FreezeBurnMode.Freezeshot;
			bool isBurnshot = this.freezeBurnMode == FreezeBurnMode.Burnshot;
			float freezeBurnOffset;
			// Checked before burnshot, so a held burnshot with a non-late cue takes interval minus
			// tick.
			if (isFreezeshot || (this.hold && this.holdCue != HoldCueType.Late))
			{
				freezeBurnOffset = this.interval - this.tick;
			}
			else if (isBurnshot)
			{
				freezeBurnOffset = this.interval;
			}
			else
			{
				freezeBurnOffset = 0f;
			}
			// Clamped so the moved event never starts before beat 0.
			startBeat = Mathf.Max(startBeat - freezeBurnOffset, 0f);
			this.barAndBeat = Timeline.GetBarAndBeatWithColumn(startBeat, LevelEvent_Base.level.cpbEvents);
			this.boomOffset = freezeBurnOffset;
			if (this.sound != null)
			{
				this.soundData = this.sound.Value.ToSoundData(false);
				yield return this.soundData.Prepare();
				// External clips and any named sound switch to the conductor's filename for
				// playback.
				if (this.soundData.externalClip || this.soundData.filename != "None")
				{
					this.soundData.filename = this.soundData.conductorFilename;
				}
			}
			else
			{
				this.soundData = null;
			}
			// Each loop becomes its own event at startBeat plus interval times (i + 1); start 10,
			// interval 2 and two loops give 12 and 14. Copies leave loops at 0, so they add no
			// further copies, and they reuse this event's offset as boomOffset.
			for (int i = 0; i < this.loops; i++)
			{
				BarAndBeat barAndBeat = Timeline.GetBarAndBeatWithColumn(startBeat + this.interval * (float)(i + 1), LevelEvent_Base.level.cpbEvents);
				LevelEvent_AddOneshotBeat loopEvent = new LevelEvent_AddOneshotBeat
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
				LevelEvent_Base.level.dynamicallyAddedEvents.Add(loopEvent);
			}
			this.prepared = true;
			yield return null;
		}

		/// <summary>
		/// Normalises the settings in place. Example: a plain beat with tick 1 ends with interval
		/// 2, delay 0 and no subdivisions.
		/// </summary>
		public void Validate()
		{
			bool isFreezeshot = this.freezeBurnMode == FreezeBurnMode.Freezeshot;
			this.loops = Mathf.Max(0, this.loops);
			if (isFreezeshot)
			{
				// A freezeshot always ends with a positive delay, 0.5 if none was set.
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
				this.interval = 2f * this.tick;
			}
			// Square always gets one subdivision and triangle 1 to 10; every other pulse type gets
			// 0.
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
			// The tick override survives only for a burnshot with at least two subdivisions, which
			// after the step above means a triangle.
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

		/// <summary>
		/// Migrates older data around the base decode, then validates. The legacy squareSound key
		/// is copied to subdivSound in the caller's dictionary.
		/// </summary>
		public override void Decode(Dictionary<string, object> dict)
		{
			if (dict.ContainsKey("squareSound"))
			{
				dict["subdivSound"] = dict["squareSound"];
			}
			base.Decode(dict);
			// A burnshot with a delay folds that delay into tick.
			if (this.freezeBurnMode == FreezeBurnMode.Burnshot && this.delay > 0f)
			{
				this.tick -= this.delay;
				this.delay = 0f;
			}
			else if (this.freezeBurnMode == FreezeBurnMode.Normal && this.delay > 0f)
			{
				// A normal beat with a delay becomes a freezeshot. Example: delay 0.5, interval 2
				// and tick 1 give interval 1.5, and beat moves 0.5 later.
				this.freezeBurnMode = FreezeBurnMode.Freezeshot;
				this.interval -= this.delay;
				this.beat += this.interval - this.tick;
			}
			// When the settings version is below 59, a plain skipshot with interval 2 gets its
			// interval set to twice the tick.
			if (RDLevelData.current.settings.version < 59 && this.freezeBurnMode == FreezeBurnMode.Normal && this.loops == 0 && this.skipshot && this.interval == 2f)
			{
				this.interval = this.tick * 2f;
			}
			this.Validate();
		}

		/// <summary>
		/// Beats from the event's start to the clap: loops times interval, plus boomOffset, tick
		/// and any freezeshot delay. Example: interval 2, loops 1, boomOffset 0 and tick 1 give 3.
		/// </summary>
		private float clapPosition
		{
			get
			{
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

		/// <summary>
		/// Schedules the skipshot cue sound and, for square and triangle pulses, the counting voice
		/// and spotlight start for each receiving row. Nothing is scheduled when this event's row
		/// mutes beats.
		/// </summary>
		public override void RunPrebar()
		{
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
						// Computed from targetRow's settings, so it is the same for every
						// receiving row.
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
				// Places the cue at the last subdivision: tick 1 with 4 subdivisions adds 0.75.
				float subdivOffset = (this.subdivisions > 1) ? (this.tick * (1f - 1f / (float)this.subdivisions)) : 0f;
				RDGameSoundData rdgamesoundData = RDGameSounds.Get(GameSoundType.Skipshot);
				// A centred row takes the sound's own pan adjusted for two players when that pan
				// is nonzero; otherwise the row's adjusted pan is used.
				float pan = (row.rowSoundPan == 0f && rdgamesoundData.pan != 0f) ? RDUtils.OverridePanFor2P(row, rdgamesoundData.pan) : row.rowSoundPanAdjustedFor2P;
				this.prebarAudioSrcs.Add(this.conductor.PlayBeatInCrotchets(rdgamesoundData.filename, this.beat - 1f + this.clapPosition + subdivOffset, row.rowSoundVolMultiplier * rdgamesoundData.volume, RDUtils.GetMixerGroup("SpecialOneshotCues"), rdgamesoundData.maxPitch, pan));
			}

			float GetCountOffset()
			{
				// Burnshot subdivisions span the override, or half the interval if there is none;
				// other modes span tick.
				float subdivTick = (this.freezeBurnMode == FreezeBurnMode.Burnshot) ? ((this.subdivTickOverride > 0f) ? this.subdivTickOverride : (this.interval / 2f)) : this.tick;
				float offset = (this.subdivisions == 1) ? 0f : (targetRow.rowCountingVoiceSubdivOffset * subdivTick);
				// Subtracting the freeze or burn offset schedules the count later, matching
				// Prepare's shift. Example: a freezeshot with interval 2, tick 1 and one
				// subdivision gives -1, so the count lands at beat.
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
				// subdivisions is at least 1 here, because Validate sets square to 1 and clamps
				// triangle to 1 to 10.
				SoundData countingSound = row.countingSounds[this.subdivisions - 1];
				float pan = (row.rowSoundPan == 0f && countingSound.panPercentage != 0f) ? RDUtils.OverridePanFor2P(row, countingSound.panPercentage) : row.rowSoundPanAdjustedFor2P;
				this.prebarAudioSrcs.RDAdd(this.conductor.PlayBeatInCrotchets(countingSound.filename, this.beat - 1f - countOffset, countingSound.volumePercentage, RDUtils.GetMixerGroup("RDGSVoice"), countingSound.pitchPercentage, pan));
			}
		}

		/// <summary>
		/// On the event's beat, adds oneshots to each row that gets this beat and is not muted. A
		/// missing sound gives an empty hit sound.
		/// </summary>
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
						string hitSound = this.soundData?.filename ?? string.Empty;
						if (this.pulseType == OneshotPulseType.Square && this.subdivSound)
						{
							hitSound = "sndSquareshot";
						}
						bool isTriangle = this.pulseType == OneshotPulseType.Triangle;
						bool isBurnshot = this.freezeBurnMode == FreezeBurnMode.Burnshot;
						float holdCueOffset = 0f;
						// Early cues, and auto cues whose tick lasts at most 0.666 seconds, move
						// the hold cue earlier by the freeze or burn offset.
						if (this.holdCue == HoldCueType.Early || (this.holdCue == HoldCueType.Auto && this.conductor.DurationBeatsToTime(this.beat - 1f, this.tick, false) <= 0.666f))
						{
							holdCueOffset = (isBurnshot ? this.interval : (this.interval - this.tick));
						}
						if (isTriangle)
						{
							float startBeat = this.beat - 1f;
							float subdivTick = this.tick;
							if (isBurnshot)
							{
								if (this.subdivTickOverride > 0f)
								{
									subdivTick = this.subdivTickOverride;
								}
								else
								{
									subdivTick = this.interval / 2f;
								}
							}
							// Each subdivision is one slice of subdivTick. Tick 1 with 3
							// subdivisions puts oneshots at startBeat, +1/3 and +2/3, and
							// holdCueOffset grows by 2/3.
							float subdivLength = subdivTick / (float)this.subdivisions;
							holdCueOffset += subdivLength * (float)(this.subdivisions - 1);
							float visualFreezeBeat = startBeat + this.tick;
							List<BeatOneshot> subdivBuddies = new List<BeatOneshot>();
							List<BeatOneshot> shadowSubdivBuddies = new List<BeatOneshot>();
							for (int j = 0; j < this.subdivisions; j++)
							{
								bool isLastSubdiv = j == this.subdivisions - 1;
								// Only the last subdivision holds, for the rest of the interval.
								// Example: interval 4, tick 1, delay 0 and 2 subdivisions give 4 −
								// (1 + 0.5) = 2.5.
								float holdDuration = (this.hold & isLastSubdiv) ? (this.interval - (this.tick + this.delay + subdivLength * (float)j)) : 0f;
								float beatOffset = startBeat + subdivLength * (float)j;
								string subdivHitSound = this.subdivSound ? string.Format("sndTriangleshot{0}", j + 1) : hitSound;
								ValueTuple<BeatOneshot, BeatOneshot> oneshots = LevelEvent_Base.level.AddBeatOneshot(i, beatOffset, this.tick, this.pulseType, subdivHitSound, this.actualDelay, this.boomOffset, visualFreezeBeat, this.subdivisions, j, isBurnshot, holdDuration, holdCueOffset);
								// All oneshots of this row share one list object, so each sees all
								// its siblings; shadow oneshots get their own shared list.
								if (oneshots.Item1 != null)
								{
									subdivBuddies.Add(oneshots.Item1);
									oneshots.Item1.subdivBuddies = subdivBuddies;
									if (oneshots.Item2 != null)
									{
										shadowSubdivBuddies.Add(oneshots.Item2);
										oneshots.Item2.subdivBuddies = shadowSubdivBuddies;
									}
									// Copied so each scheduled callback keeps its own index rather
									// than the single loop variable.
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
							float holdDuration = this.hold ? (this.interval - (this.tick + this.delay)) : 0f;
							LevelEvent_Base.level.AddBeatOneshot(i, this.beat - 1f, this.tick, this.pulseType, hitSound, this.actualDelay, this.boomOffset, 0f, 1, 0, isBurnshot, holdDuration, holdCueOffset);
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
							// Uses the same offset as the prebar cue, so the animation starts at
							// the last triangle subdivision and lasts the rest of the interval.
							float skipshotOffset = isTriangle ? (this.tick * (1f - 1f / (float)this.subdivisions)) : 0f;
							scrExecuteOnCertainBeat.Add(delegate()
							{
								ent.oneshotRowController.PlaySkipshotAnimation(this.conductor.DurationBeatsToTime(this.beat, this.interval - skipshotOffset, false));
							}, this.beat - 1f + this.clapPosition + skipshotOffset, null, false, false, LevelEventType.None);
						}
					}
				}
			}, false, null, -1f, false, false, false);
		}

		/// <summary>
		/// Applies only to freeze and burn modes. Converts the offset (interval minus tick for
		/// freezeshot, interval for burnshot) to pixels with the timeline's cellWidth. That amount
		/// is passed when mapping the event's x position back to bar and beat. Example: a
		/// freezeshot with interval 2 and tick 1 gives one cell width.
		/// </summary>
		public void CapXPosForPositiveFreezeBurnCueTime()
		{
			if (this.freezeBurnMode == FreezeBurnMode.Normal)
			{
				return;
			}
			float freezeBurnOffset = (this.freezeBurnMode == FreezeBurnMode.Freezeshot) ? (this.interval - this.tick) : this.interval;
			Timeline timeline = this.editor.timeline;
			float posXFromBarAndBeat = timeline.GetPosXFromBarAndBeat(this.barAndBeat, false);
			this.barAndBeat = timeline.GetBarAndBeatWithPosX(posXFromBarAndBeat, null, freezeBurnOffset * timeline.cellWidth);
		}

		public override string CustomControlName()
		{
			return "AddOneshotBeat";
		}

		private const float floatingError = 0.001f;

		/// <summary>
		/// Default 2 is twice the default tick, the value Validate derives for a plain beat.
		/// </summary>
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

		/// <summary>
		/// Set by Prepare to how far the event moved earlier; added back in clapPosition and passed
		/// to each oneshot.
		/// </summary>
		public float boomOffset;

		private SoundData soundData;

		/// <summary>
		/// Audio sources started by RunPrebar.
		/// </summary>
		public List<AudioSource> prebarAudioSrcs = new List<AudioSource>();

		private float _absoluteClapPos;
	}
}
