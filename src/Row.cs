/*
 * Holds one row's gameplay state: shown beats, pulse and counting sounds, syncopation, and which
 * player or CPU character plays it. Pending player changes sit in separate fields until
 * RefreshRowPlayersScrub applies them. The rowSound properties read slot 0 of pulseSounds but
 * write every slot, and PlayPulses combines those slots with the show flags to schedule a bar's
 * sounds on the conductor. Beat-skip and syncopation flags are stored apart from their look; the
 * Aesthetic methods push them onto the entity's beatboxes and do nothing without an entity.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class Row
{
	public int id { get; private set; }

	public int room;

	public RowType rowType;

	/// <summary>
	/// One slot per pulse; SetPulseSounds puts the same SoundData instance in every slot, so a
	/// change through one slot shows in all until a slot is replaced.
	/// </summary>
	public SoundData[] pulseSounds = new SoundData[7];

	public bool rowChangeWarning;

	public float tick;

	public bool[] showAesthetic;

	public float showdelay;

	public int syncoBeat = -1;

	public float syncoVolume = 1f;

	public float syncoPitch = 1f;

	public float syncoSwing;

	public SyncoStyle syncoStyle;

	public bool syncoShouldPlayModifierOffSound;

	public bool isFlashing;

	public bool rowCountingVoiceEnabled;

	public bool faceDirection = true;

	public RowEntity ent;

	public SpriteReflection reflection;

	public Character cpuCharacter = Character.Otto;

	[NonSerialized]
	public Character cpuCharacterToChangeInto = Character.None;

	[NonSerialized]
	public int transferTarget = -1;

	public bool dead;

	public int lastMissedFrame;

	public RDPlayer singleplayer;

	public RDPlayer multiplayer;

	public bool isShadow;

	public RDPlayer multiplayerToChangeInto;

	public RDPlayer singleplayerToChangeInto;

	[NonSerialized]
	public int rowLengthForNarration = 7;

	public SoundData[] countingSounds = new SoundData[7];

	public float rowCountingVoiceSubdivOffset = 0.5f;

	public float rowExplosionPitch = 1f;

	public string rowSoundHitOverride = "";

	public float rowSoundHitOverrideMultiplier = 1f;

	public float mistakeWeight = 1f;

	public int shadowOrHostID = -1;

	/// <summary>
	/// Static, so both entries are shared by every row.
	/// </summary>
	public static int[] lastHitFrame = new int[2];

	/// <summary>
	/// One flag per pulse before the hit; false hides that pulse and silences its pulse sound in
	/// PlayPulses.
	/// </summary>
	public bool[] show { get; private set; }

	public void SetPulseSounds(SoundData soundData)
	{
		Array.Fill(pulseSounds, soundData);
	}

	/// <summary>
	/// Schedules a classic beat's sounds from the bar playing: the pulse sound on each shown pulse before the hit (an
	/// event's own sound over the row's, at the row's volume and pan), and the counting voice on every pulse when it is on,
	/// panned like oneshot counts.
	/// </summary>
	public void PlayPulses(float startBeat, float tick, int length, SoundData sound)
	{
		scrConductor conductor = scnGame.instance.conductor;
		for (int i = 0; i < length; i++)
		{
			// Times are relative to the start of the next bar; pulse i falls on beat startBeat +
			// tick * i, e.g. startBeat 4 and tick 0.5 give 4, 4.5, 5 and so on.
			float time = (float)(conductor.SongTime(startBeat + tick * i, conductor.startOfNextBar == conductor.startOfNextBarRefreshOnlyOnBar) - conductor.startOfNextBar);
			// With no event sound each pulse reads its own slot, so length must not exceed the
			// seven slots.
			SoundData pulse = sound ?? pulseSounds[i];
			// The last pulse is the hit and gets no pulse sound; with length 7, pulses 0 to 5 may
			// sound, one per show flag.
			if (i < length - 1 && show[i] && pulse.filename != "None")
			{
				// The row's own sound keeps its volume, while an event sound is scaled by the
				// row's volume.
				float volume = sound == null ? pulse.volumePercentage : rowSoundVolMultiplier * pulse.volumePercentage;
				// An event sound keeps its own pan only when the row is centred and the sound is
				// not; otherwise the row's 2P-adjusted pan is used.
				float pan = sound == null || rowSoundPan == 0f && pulse.panPercentage != 0f ? RDUtils.OverridePanFor2P(this, pulse.panPercentage) : rowSoundPanAdjustedFor2P;
				conductor.PlayBeat(pulse.filename, time, volume, RDUtils.GetMixerGroup(MixerPath.BeatsoundsRows[id]), pulse.pitchPercentage, pulse.pitchPercentage, pan);
			}
			// Counts play on every pulse, the hit included, whatever the show flags say.
			if (rowCountingVoiceEnabled && i < countingSounds.Length && countingSounds[i] != null)
			{
				SoundData count = countingSounds[i];
				float pan = rowSoundPan == 0f && count.panPercentage != 0f ? RDUtils.OverridePanFor2P(this, count.panPercentage) : rowSoundPanAdjustedFor2P;
				conductor.PlayBeat(count.filename, time, count.volumePercentage, RDUtils.GetMixerGroup("RDGSVoice"), count.pitchPercentage, count.pitchPercentage, pan);
			}
		}
	}

	public void SetCountingSounds(CountingVoiceSource voiceSource, float volume = 1f)
	{
		for (int i = 0; i < countingSounds.Length; i++)
		{
			string countingSoundFilename = GC.GetCountingSoundFilename(voiceSource, true);
			// Names are the source's base name plus 1 to 7, so slot 0 plays base1 and slot 6
			// base7; a volume of 0.8 is stored as 80.
			string filename = countingSoundFilename + (i + 1);
			countingSounds[i] = new SoundData
			{
				filename = filename,
				volume = (int)(volume * 100f)
			};
		}
	}

	public string rowSound
	{
		get
		{
			// Reads slot 0 only, like the getters below, while each setter writes every slot.
			return pulseSounds[0].filename;
		}
		set
		{
			SetPulseSounds(new SoundData(forEditor: false, value, "filename", "volume", "pitch", "pan", "offset", "groupSubtype", "used"));
		}
	}

	public float rowSoundVolMultiplier
	{
		get
		{
			return pulseSounds[0].volumePercentage;
		}
		set
		{
			SoundData[] array = pulseSounds;
			foreach (SoundData soundData in array)
			{
				soundData.volumePercentage = value;
			}
		}
	}

	public float rowSoundMinPitch
	{
		get
		{
			return pulseSounds[0].minPitchPercentage;
		}
		set
		{
			SoundData[] array = pulseSounds;
			foreach (SoundData soundData in array)
			{
				soundData.minPitchPercentage = value;
			}
		}
	}

	public float rowSoundMaxPitch
	{
		get
		{
			return pulseSounds[0].maxPitchPercentage;
		}
		set
		{
			SoundData[] array = pulseSounds;
			foreach (SoundData soundData in array)
			{
				soundData.maxPitchPercentage = value;
			}
		}
	}

	public float rowSoundPan
	{
		get
		{
			return pulseSounds[0].panPercentage;
		}
		set
		{
			SoundData[] array = pulseSounds;
			foreach (SoundData soundData in array)
			{
				soundData.panPercentage = value;
			}
		}
	}

	public float rowSoundPanAdjustedFor2P => RDUtils.OverridePanFor2P(this, rowSoundPan);

	public bool cpuControlled => GetCurrentPlayer() == RDPlayer.CPU;

	/// <summary>
	/// Two-player mode picks which player field applies; GetPlayerWeAreGoingToChangeInto uses the
	/// same rule for the pending pair.
	/// </summary>
	public RDPlayer GetCurrentPlayer()
	{
		if (!GC.twoPlayerMode)
		{
			return singleplayer;
		}
		return multiplayer;
	}

	public RDPlayer GetPlayerWeAreGoingToChangeInto()
	{
		if (!GC.twoPlayerMode)
		{
			return singleplayerToChangeInto;
		}
		return multiplayerToChangeInto;
	}

	public string showBeats
	{
		set
		{
			show = ShowBeatsFromString(value);
		}
	}

	public Row(int index)
	{
		show = new bool[6];
		cpuCharacter = Character.Otto;
		cpuCharacterToChangeInto = Character.None;
		for (int i = 0; i < 6; i++)
		{
			show[i] = true;
		}
		SetPulseSounds(new SoundData
		{
			filename = "sndKick"
		});
		id = index;
	}

	/// <summary>
	/// The reflection is created only on the first enable, from the entity's character, so ent must
	/// be set then; later calls only switch it on or off, and a disable before creation does
	/// nothing.
	/// </summary>
	public void ToggleReflections(bool enable)
	{
		if (reflection == null)
		{
			if (enable)
			{
				GameObject obj = new GameObject(ent.character.ToString() + "Reflection");
				SpriteReflection orAddComponent = obj.GetOrAddComponent<SpriteReflection>();
				orAddComponent.SetSprite(ent.character.customAnimation, effect: true, null, id);
				reflection = orAddComponent;
				reflection.transform.SetParent(ent.character.transform.parent);
			}
		}
		else
		{
			reflection.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Only 'x' hides a beat and any other character shows it, e.g. "--x---" hides pulse 2; the
	/// string needs at least six characters.
	/// </summary>
	public static bool[] ShowBeatsFromString(string s)
	{
		return new bool[6]
		{
			s[0] != 'x',
			s[1] != 'x',
			s[2] != 'x',
			s[3] != 'x',
			s[4] != 'x',
			s[5] != 'x'
		};
	}

	/// <summary>
	/// Writes '-' for shown and 'x' for hidden, so a round trip through ShowBeatsFromString turns
	/// any non-'x' character into '-'.
	/// </summary>
	public static string StringFromShowBeats(bool[] showBeats)
	{
		string text = "";
		foreach (bool flag in showBeats)
		{
			text += (flag ? "-" : "x");
		}
		return text;
	}

	public void SetBeatSkipsLegacy(string showBeatsString, float beatNumber = 0f)
	{
		// The flags change at once so sounds follow them, but the beatboxes update only at
		// beatNumber; the clone ties that later update to the flags set here.
		show = ShowBeatsFromString(showBeatsString);
		bool[] visualShow = show.Clone() as bool[];
		System.Action fun = delegate
		{
			SetBeatSkipsAesthetic(visualShow);
		};
		scrExecuteOnCertainBeat.Add(fun, beatNumber);
	}

	public void SetBeatSkips(bool[] showBeats)
	{
		// Keeps the caller's array itself, so later edits to it change this row; beatboxes are not
		// updated here.
		show = showBeats;
	}

	public void SetBeatSkipsAesthetic(bool[] showBeats)
	{
		if (!(ent == null))
		{
			scrBeatbox[] beatboxes = ent.classicRowController.beatboxes;
			foreach (scrBeatbox scrBeatbox2 in beatboxes)
			{
				// Each beatbox picks its flag by its own index, so every index must fall within
				// the array.
				bool enable = showBeats[scrBeatbox2.index];
				scrBeatbox2.SetBeatSkip(enable);
			}
		}
	}

	public void RefreshRowPlayersScrub()
	{
		isFlashing = false;
		// Pending players replace the current ones outright, while a pending CPU character of None
		// keeps the current one.
		singleplayer = singleplayerToChangeInto;
		multiplayer = multiplayerToChangeInto;
		if (cpuCharacterToChangeInto != Character.None)
		{
			cpuCharacter = cpuCharacterToChangeInto;
		}
		if (ent != null)
		{
			ent.TintIfCPU(show: false);
			ent.UpdatePlayerSprites();
		}
	}

	public void RefreshBeatSkipAesthetic()
	{
		SetBeatSkipsAesthetic(show);
	}

	public void SetSyncopation(int sBeat, float sSwing)
	{
		syncoBeat = sBeat;
		syncoSwing = sSwing;
	}

	public void SetSyncopationCueStyle(SyncoStyle sStyle)
	{
		syncoStyle = sStyle;
	}

	public void SetSyncopationAesthetic(int sBeat)
	{
		int i = sBeat;
		if (!(ent == null))
		{
			scrBeatbox[] beatboxes = ent.classicRowController.beatboxes;
			foreach (scrBeatbox scrBeatbox in beatboxes)
			{
				int num = scrBeatbox.index;
				// Only the beatbox whose index equals sBeat is marked, and every other one is
				// cleared.
				scrBeatbox.SetSynco(num == i);
			}
		}
	}

	public void RefreshSyncopationAesthetic()
	{
		SetSyncopationAesthetic(syncoBeat);
	}

	public scrBeatbox[] beatboxes
	{
		get
		{
			// Null for any row type other than the enum's zero value, or when no entity is
			// attached.
			if (rowType != 0 || ent == null)
			{
				return null;
			}
			return ent.classicRowController.beatboxes;
		}
	}

	public scrPlayerbox playerBox
	{
		get
		{
			if (!(ent != null))
			{
				return null;
			}
			return ent.playerBox;
		}
	}

	public bool hasBeatsWithinMargin
	{
		get
		{
			List<Beat> beats = scnGame.instance.beats;
			foreach (Beat beat in beats)
			{
				// Null beats and beats of other rows are skipped; the first beat the player box's
				// hit check accepts with margin 0.4 returns true.
				if (!(beat == null) && beat.rowID == id && playerBox.HitCheckBeat(0.4f, beat))
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool HasBeatsAutohitByHeldbeat(Beat heldBeat)
	{
		List<Beat> beats = scnGame.instance.beats;
		foreach (Beat beat in beats)
		{
			// A beat counts when its input time lies within the held beat's press-to-release span
			// widened by 0.01 on each side; press 10.0 and release 11.0 accept 9.995 up to 11.005
			// but not 9.98.
			if (beat != null && beat.rowID == id && !(beat.inputTime + 0.009999999776482582 < heldBeat.inputTime) && !(beat.inputTime - 0.009999999776482582 > heldBeat.releaseTime))
			{
				return true;
			}
		}
		return false;
	}
}
