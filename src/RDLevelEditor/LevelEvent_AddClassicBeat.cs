/*
 * Classic beat event. Prepare validates tick and swing, builds a SetRowXs helper and loads the
 * held-beat sounds when a held beat has an X pattern, and prepares the optional custom sound. Run
 * then adds a held beat, or a regular and possibly swung beat, to each row that gets it. The
 * Enable...If methods decide which inspector fields are shown. BreakIntoFreeTimeBeats replaces the
 * event with one AddFreeTimeBeat plus PulseFreeTimeBeat events, placed using the same swing and
 * syncopation offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using R2;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar)]
	public class LevelEvent_AddClassicBeat : LevelEvent_Base
	{
		[JsonProperty(true, false, true)] 
		[FloatInfo(0, float.PositiveInfinity)]
		public float tick { get; set; } = 1f;

		[JsonProperty(true, false, true, "EnableSwingIf")]
		[Slider(0, 2, false, null, 0f)]
		[FloatInfo(0, float.PositiveInfinity)]
		public float swing { get; set; }

		[JsonProperty(true, false, true, null)]
        [InputField("beats", InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public float hold { get; set; }

		[JsonProperty(true, false, true, "EnableXsIf")]
		[ToggleGroup(false, null, null, null, false, null, 14)]
		public SetXs setXs { get; set; }
		[JsonProperty(true, false, true, "EnableLegacyIf")]
		[DontShow]
		public bool legacy { get; set; }

		/// <summary>
		/// Defaults to 7 pulses; GetLength and EnableXsIf also treat null as 7.
		/// </summary>
		[JsonProperty(true, false, true, "EnableLengthIf")]
		[IntInfo(1, 7)]
		[Off]
		public int? length { get; set; } = 7;

		[JsonProperty(true, false, true, null, "editor.MakeRow.pulseSound")]
		[Sound(null, true, true, false, true, "GetBeatSounds")]
		[SoundDataInfo(false)]
		[Off]
		public SoundDataStruct? sound { get; set; } = new SoundDataStruct("Shaker", 100, 100, 0, 0);

		private SoundData soundData;
		
		/// <summary>
		/// Built by Prepare only for held beats with an X pattern, and placed one sortOrder below
		/// this event.
		/// </summary>
		public LevelEvent_SetRowXs setRowXs;

		public static string[] GetBeatSounds() => RDEditorConstants.BeatSounds.Select(s => s.ToString()).ToArray();

		[JsonProperty(true, false, true, "EnableSwitchIf")]
		[Button("SwitchControlToSetRowXs", "editor.AddClassicBeat.switchToSetRowXs")]
		public bool switchToSetRowXs => false;

		[JsonProperty(true, false, true)]
		[Button("BreakIntoFreeTimeBeats", "editor.AddClassicBeat.breakIntoFreeTime")]
		public bool breakIntoFreeTime => false;

		/// <summary>
		/// X patterns apply only to held beats that have the full length of 7.
		/// </summary>
		public bool EnableXsIf() => hold != 0 && (length ?? 7) == 7;

		public bool EnableLegacyIf() => legacy;

		public bool EnableSwitchIf() => !EnableXsIf();

		public bool EnableSwingIf() => hold == 0;

		public static bool EnableLengthIf() => RDBase.isDev;

		public override void Decode(Dictionary<string, object> dict)
		{
			// Files without a legacy key are marked legacy when their settings version is below 29
			// and their swing is nonzero.
			if (!dict.ContainsKey("legacy"))
				legacy = RDLevelData.current.settings.version < 29 && dict.ContainsKey("swing") && Convert.ToSingle(dict["swing"]) != 0;
			base.Decode(dict);
			Validate();
		}

		public override IEnumerator Prepare()
		{
			Validate();

			if (hold != 0 && setXs != SetXs.Off)
			{
				setRowXs = new LevelEvent_SetRowXs();
				setRowXs.Init();
				setRowXs.bar = bar;
				setRowXs.beat = beat;
				setRowXs.sortOrderOffset = -1;
				setRowXs.row = row;
				setRowXs.pattern = setXs == SetXs.FourBeat ? "-x-x-x" : "-xx-xx";
				setRowXs.prepared = true;

				// Held-beat sounds load once per level; the P2 variants load only in two-player
				// mode.
				if (!level.loadedHeldBeatSounds)
				{
					var beatsoundFolder = "Sfx/Beatsounds/";
					var clapsAndExplosionFolder = "Sfx/ClapsAndExplosions/";
					LoadSound(GameSoundType.PulseSoundHoldStart, beatsoundFolder);
					LoadSound(GameSoundType.PulseSoundHoldStartAlt, beatsoundFolder);
					LoadSound(GameSoundType.ClapSoundHoldLongStart, clapsAndExplosionFolder);
					if (GC.twoPlayerMode)
					{
						LoadSound(GameSoundType.PulseSoundHoldStartP2, beatsoundFolder);
						LoadSound(GameSoundType.PulseSoundHoldStartAltP2, beatsoundFolder);
						LoadSound(GameSoundType.ClapSoundHoldLongStartP2, clapsAndExplosionFolder);
					}
					level.loadedHeldBeatSounds = true;
				}
			}
			
			if (sound != null)
			{
				soundData = sound.Value.ToSoundData();
				yield return soundData.Prepare();
				// For external clips, or any file name other than None, the conductor's filename
				// replaces the file name.
				if (soundData.externalClip || soundData.filename != "None")
				{
					soundData.filename = soundData.conductorFilename;
				}
			}
			else
			{
				soundData = null;
			}

			prepared = true;
			yield return null;
		}

		public void Validate()
		{
			tick = Mathf.Max(0, tick);
			// Swing is kept within 0..2*tick, e.g. tick 0.5 caps swing at 1.
			swing = Mathf.Clamp(swing, 0, tick * 2);
		}

		public int GetLength() => length ?? 7;

		public override void Run()
		{
			RunOnBeat(() =>
			{
				for (var row = 0; row < game.rows.Length; row++)
				{
					if (!level.RowGetsBeat(this.row, row, tag) || level.data.rows[row].muted)
						continue;

					// The custom sound only belongs to this event's own row; other rows that get
					// the beat fall back to the default sound.
					var rowSoundData = this.row == row ? soundData : null;
					var length = GetLength();

					// Held beats ignore swing and take the hold path.
					if (hold != 0)
					{
						game.AddBeatHold(row, beat - 1, tick, hold, length, rowSoundData);
						continue;
					}

					// 0: no swing
					// 3: legacy swing
					// 4: free-flow (ver. 29+) swing
					var swingMode = swing == 0 ? SwingBeatType.Default : this.legacy ? SwingBeatType.LegacySwinging : SwingBeatType.Swinging;

					game.AddBeat(row, beat - 1, tick, swingMode, swing, length: length, sound: rowSoundData);
				}
			});
		}

		public void SwitchControlToSetRowXs()
		{
			using var _1 = new SaveStateScope();
			
			inspectorPanel.LevelEditorPlaySound("sndEditorEventCreate", "LevelEditorActive");
			
			editor.SetLevelEventControlType(LevelEventType.SetRowXs, true);
		}

		public void BreakIntoFreeTimeBeats()
		{
			using var _1 = new SaveStateScope();
			inspectorPanel.LevelEditorPlaySound("sndEditorEventBreak", "LevelEditorActive");
			// Index of the last pulse; a syncopated beat counts only when it lies before this
			// index.
			var length = GetLength() - 1;
			
			var lastSyncopatedBeat = -1;
			var syncopationAmount = 0f;
			var hasSyncopatedBeats = false;
			var timeline = inspectorPanel.timeline;
			var setBeatModifiersForRow = timeline.GetClosestSetBeatModifiersEventWithRow(row, barAndBeat);
			if (setBeatModifiersForRow != null)
			{
				lastSyncopatedBeat = setBeatModifiersForRow.syncoBeat;
				hasSyncopatedBeats = lastSyncopatedBeat != -1 && lastSyncopatedBeat < length;
				if (hasSyncopatedBeats)
				{
					var syncoSwing = setBeatModifiersForRow.syncoSwing;
					syncopationAmount = syncoSwing > 0 ? -syncoSwing : -0.5f; // if it's zero, make it as syncopated as it can be
				}
			}
			
			var firstFreeBeat = new LevelEvent_AddFreeTimeBeat();
			firstFreeBeat.CopyBasePropertiesFrom(this, true, true);
			// Starts at pulse 7 - length so a shorter beat still ends on the last pulse; e.g.
			// length 5 starts at 2 and four increments reach 6.
			firstFreeBeat.pulse = 7 - GetLength();
			firstFreeBeat.hold = hold;
			editor.CreateEventControl(firstFreeBeat, firstFreeBeat.defaultTab, skipSaveState: true);

			for (var i = 1; i < GetLength(); i++)
			{
				// With held X patterns, only every second or third pulse gets an event, and that
				// event jumps straight to its pulse through Custom.
				if (hold > 0 && setXs != SetXs.Off)
				{
					var offsetI = setXs == SetXs.FourBeat ? 2 : 3;
					if (i % offsetI != 0)
					{
						continue;
					}
				}
				
				var newPulse = new LevelEvent_PulseFreeTimeBeat();
				newPulse.CopyBasePropertiesFrom(this, true, true);
				var control = editor.CreateEventControl(newPulse, newPulse.defaultTab, skipSaveState: true);
				newPulse.action = PulseAction.Increment;
				newPulse.hold = hold;
				if (hold > 0 && setXs != SetXs.Off)
				{
					newPulse.action = PulseAction.Custom;
					newPulse.customPulse = i;
				}
				
				// Pulses after the syncopated beat are moved by syncopationAmount ticks, which is
				// negative, so they come earlier.
				var offset = GetOffsetFromSwingNew(i, this);
				if (hasSyncopatedBeats && i > lastSyncopatedBeat)
				{
					offset += syncopationAmount * tick;
				}

				control.beat = (float)(control.beat + offset);
				var pos = timeline.GetPosXFromBarAndBeat(control.levelEvent.barAndBeat);
				control.levelEvent.barAndBeat = timeline.GetBarAndBeatWithPosX(pos);
				control.UpdateUI();
			}
			
			
			if (hold > 0 && setXs != SetXs.Off)
			{
				var freeSetRowXs = new LevelEvent_SetRowXs();
				freeSetRowXs.CopyBasePropertiesFrom(this, true, true);
				freeSetRowXs.pattern = setXs == SetXs.FourBeat ? "-x-x-x" : "-xx-xx";
				editor.CreateEventControl(freeSetRowXs, freeSetRowXs.defaultTab, skipSaveState: true);
			}

			editor.DeleteEventControl(inspectorPanel.currentEventControl);
		}
		
		public static double GetOffsetFromSwing(int pulseIndex, LevelEvent_AddClassicBeat data)
		{
			// Odd pulses, counted from the event's starting tick position, land at tick*(i+1) -
			// swing, e.g. tick 1, swing 0.5 and pulse 1 give 1.5; other pulses land at tick*i
			// rounded to four decimals.
			if (data.swing != 0 && Mathf.RoundToInt((data.beat - 1) / data.tick + pulseIndex) % 2 == 1)
				return data.tick * (pulseIndex + 1) - data.swing;
			else
				return Math.Round(data.tick * pulseIndex * 10000) / 10000;
		}

		public static double GetOffsetFromSwingNew(int pulseIndex, LevelEvent_AddClassicBeat data)
		{
			// Unlike GetOffsetFromSwing, the parity uses only the pulse index, and held beats
			// never swing.
			if (data.swing != 0 && pulseIndex % 2 == 1 && data.hold == 0)
				return data.tick * (pulseIndex + 1) - data.swing;
			else
				return Math.Round(data.tick * pulseIndex * 10000) / 10000;
		}

		internal static void LoadSound(GameSoundType soundType, string folderPrefix)
		{
			// The path is the folder prefix followed by the game sound's file name.
			var path = folderPrefix + RDGameSounds.Get(soundType).filename;
			Singleton<AudioManager>.Instance.FindOrLoadAudioClip(path);
		}
	}
}
