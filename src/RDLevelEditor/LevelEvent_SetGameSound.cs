/*
 * Level event that replaces the sound used for one game sound type, or for each member of a sound
 * group, with a per-sound file, volume, pitch and pan. sounds holds one entry for a single type or
 * one per group member; each entry is marked used or not and, in a group, carries its subtype.
 * Decode also accepts the single-sound form, widening it into a group when the type belongs to
 * one, and picks the run timing from the type. Run then applies each used sound through
 * RDGameSounds.Set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnBar, -1, RoomsUsage.NotUsed, true)]
public class LevelEvent_SetGameSound : LevelEvent_Base
{
	[JsonProperty("")]
	public GameSoundType soundType { get; set; } = GameSoundType.SmallMistake;

	/// <summary>
	/// Holds one entry per group member, or exactly one for a single type; Init gives it one
	/// default entry.
	/// </summary>
	public SoundData[] sounds;

	public override void Init()
	{
		base.Init();
		sounds = new SoundData[1]
		{
			new SoundData(usePriority: true)
		};
	}

	public override string Encode()
	{
		// A single sound is written inline; several go into a soundSubtypes array, which is the
		// key Decode looks for.
		return base.Encode() + ", " + ((sounds.Length == 1) ? sounds[0].Encode(classicSound: true) : RDEditorUtils.EncodeSoundArray("soundSubtypes", sounds, classicSound: true));
	}

	public override void Decode(Dictionary<string, object> dict)
	{
		base.Decode(dict);
		if (dict.ContainsKey("soundSubtypes"))
		{
			sounds = RDEditorUtils.DecodeSoundArray(dict["soundSubtypes"]);
		}
		else
		{
			// Without soundSubtypes, a type that belongs to a group is expanded to the first such
			// group found. Only that member's entry is decoded, the others are marked unused, and
			// soundType becomes the group.
			Dictionary<GameSoundType, GameSoundType[]> allSoundGroups = RDEditorConstants.gameSoundGroups;
			GameSoundType[] source = (from k in allSoundGroups.Keys
				where allSoundGroups[k].Contains(soundType)
				select k).ToArray();
			if (source.Any())
			{
				GameSoundType groupType = source.First();
				GameSoundType[] groupMembers = allSoundGroups[groupType];
				sounds = new SoundData[groupMembers.Length];
				int memberIndex = System.Array.IndexOf(groupMembers, soundType);
				for (int i = 0; i < sounds.Length; i++)
				{
					SoundData soundData = new SoundData(usePriority: true);
					if (i == memberIndex)
					{
						soundData.Decode(dict);
					}
					else
					{
						soundData.used = false;
					}
					sounds[i] = soundData;
				}
				soundType = groupType;
			}
			else
			{
				sounds = new SoundData[1]
				{
					new SoundData(usePriority: true)
				};
				sounds[0].Decode(dict);
			}
		}
		// Heart explosion and special oneshot sounds run on the bar at their beat. Every other
		// type runs in the prebar with sort offset -10 and is applied at once in Run.
		switch (soundType)
		{
		case GameSoundType.HeartExplosion:
		case GameSoundType.HeartExplosion2:
		case GameSoundType.HeartExplosion3:
		case GameSoundType.FreezeshotSound:
		case GameSoundType.BurnshotSound:
		case GameSoundType.HoldshotSound:
			executionTime = LevelEventExecutionTime.OnBar;
			sortOrderOffset = 0;
			break;
		default:
			executionTime = LevelEventExecutionTime.OnPrebar;
			sortOrderOffset = -10;
			break;
		}
	}

	public override IEnumerator Prepare()
	{
		// The sounds are prepared one after another.
		for (int i = 0; i < sounds.Length; i++)
		{
			yield return sounds[i].Prepare();
		}
		prepared = true;
	}

	public override void Run()
	{
		SoundData[] array = sounds;
		foreach (SoundData s in array)
		{
			if (!s.used)
			{
				continue;
			}
			// A default subtype means a single sound, so the event's own type is used.
			GameSoundType sType = (s.groupSubtype != default(GameSoundType)) ? s.groupSubtype : soundType;
			// An empty filename is filled with the player's hand pop sound or the type's default,
			// and the entry keeps that filename afterwards.
			if (string.IsNullOrEmpty(s.filename))
			{
				if (sType == GameSoundType.Hand1PopSound || sType == GameSoundType.Hand2PopSound)
				{
					s.filename = game.GetPlayerHandPopSound(sType == GameSoundType.Hand1PopSound);
				}
				else
				{
					s.filename = RDGameSounds.defaultSounds[sType].filename;
				}
			}
			// Only on-bar events wait for the beat; prebar events apply immediately.
			if (executionTime == LevelEventExecutionTime.OnBar)
			{
				RunOnBeat(delegate
				{
					RDGameSounds.Set(sType, s.conductorFilename, s.volumePercentage, s.pitchPercentage, s.panPercentage);
				});
			}
			else
			{
				RDGameSounds.Set(sType, s.conductorFilename, s.volumePercentage, s.pitchPercentage, s.panPercentage);
			}
		}
	}

	public override string GetTooltipText()
	{
		return RDString.GetEnumValue(soundType);
	}

	public override void CopyFromInternal(LevelEvent_Base levelEvent)
	{
		base.CopyFromInternal(levelEvent);
		LevelEvent_SetGameSound other = (LevelEvent_SetGameSound)levelEvent;
		soundType = other.soundType;
		// Fresh SoundData objects keep the copy from sharing entries with the source event.
		sounds = new SoundData[other.sounds.Length];
		for (int i = 0; i < sounds.Length; i++)
		{
			sounds[i] = new SoundData(usePriority: true);
			sounds[i].CopyFrom(other.sounds[i]);
		}
	}
}
