/*
 * Event that switches the conductor to a new song and BPM. Prepare must run first: it builds and
 * prepares songSoundData and marks the event prepared. Run reads that data to set the BPM, record
 * the previous song, and play the new one on the LevelMusic mixer group. Decode brings volumes
 * saved by older level versions to the current scale.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -9, RoomsUsage.NotUsed, true, false, true, false, -10, false)]
	public class LevelEvent_PlaySong : LevelEvent_Base
	{
		[
			JsonProperty("", "", null, "", false, true, null), Sound,
			SoundDataInfo(true)
		]
		public SoundDataStruct song { get; set; } = new SoundDataStruct("sndOrientalTechno", 100, 100, 0, 0);
		
		[JsonProperty("bpm", "", null, "", false, true, null), BPMCalculator, FloatInfo(1, float.PositiveInfinity)]
		public float beatsPerMinute { get; set; } = 100;

		[JsonProperty("", "", null, "", false, true, null), DontShow]
		public bool loop { get; set; } = false;

		/// <summary>
		/// Null until Prepare has run; Run depends on it.
		/// </summary>
		SoundData songSoundData;
		public override IEnumerator Prepare()
		{
			songSoundData = song.ToSoundData(true);
			yield return songSoundData.Prepare();
			prepared = true;
		}

		public override void Decode(Dictionary<string, object> dict)
		{
			// Legacy sound fields are migrated in the dictionary before base.Decode reads the
			// song.
			SoundDataStruct.MigrateLegacySound(dict, "song", "");
			base.Decode(dict);
			int num = song.volume;
			int version = RDLevelData.current.settings.version;
			// The adjustments add up. A version 4 level at volume 100 gives 130, then 140. If it
			// also uses an external clip, it becomes RoundToInt((140 − 40) / 0.88) = 114.
			if (version < 5)
			{
				Debug.Log("increasing volume value because version is < r5.");
				num += 30;
			}
			if (version < 13)
			{
				Debug.Log("increasing volume again because version is < r9a.");
				num += 10;
			}
			if (version < 42 && song.IsExternalClip(true))
			{
				Debug.Log("adjusting external file volumes because PlaySong volume formula changed");
				num = Mathf.RoundToInt((num - 40) / 0.88f);
			}
			song = song.WithNewVolume(num);
		}

		public override void Run()
		{
			RunOnBeat(delegate
			{
				// A prepared clip that is null only logs a warning; the song is still played.
				if (songSoundData.externalClip && level.preparedAudioClips[songSoundData.conductorFilename] == null)
				{
					Debug.LogWarning("Key for prepared AudioClip " + songSoundData.conductorFilename + " exists, but value is null");
				}
				conductor.SetBPM(beatsPerMinute, true);
				// The previous song is recorded before currentSong is replaced by the new one.
				conductor.previousSong = conductor.currentSong;
				var mixerGroup = RDUtils.GetMixerGroup("LevelMusic");
				conductor.currentSong = conductor.PlaySong(songSoundData.conductorFilename, mixerGroup, songSoundData.pitchPercentage,
					songSoundData.panPercentage, loop, songSoundData.volumePercentage);
			});
		}

		public override string GetTooltipText() => $"{song.filename}\n{beatsPerMinute} BPM\n{song.GetTooltip()}";
	}
}
