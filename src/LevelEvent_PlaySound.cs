/*
 * Plays a built-in sound effect or a custom audio file when the level reaches the event's beat.
 * Decode migrates legacy sound data and infers isCustom when the saved data lacks it. Prepare
 * builds the SoundData that Run and TaggedActionVariant later play, so Prepare must finish before
 * either of them is used. customSoundType selects the mixer group through GetMixerPath, and it
 * also decides whether pitch follows the level speed.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using Newtonsoft.Json; using Velvarex; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnPrebar, -9, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
/// <summary>
/// Play a sound
/// </summary>
public class LevelEvent_PlaySound : LevelEvent_Base
{
	[JsonProperty("")]
	[Sound(null, true, true, false, true, nameof(LevelEvent_PlaySound.GetSounds)), SoundDataInfo(false)]
	public SoundDataStruct sound { get; set; } = new("Shaker", 100, 100, 0, 0);

	[JsonProperty("")]
	[Dropdown(new string[]
	{
		"CueSound",
		"MusicSound",
		"BeatSound",
		"HitSound",
		"OtherSound",
	}, true)]
	public CustomSoundType customSoundType { get; set; } = CustomSoundType.CueSound;

	/// <summary>
	/// Flattens the five built-in sound arrays, in the order listed, into a single array of enum
	/// names that the sound picker offers as choices.
	/// </summary>
	public static string[] GetSounds()
	{
		return new SoundEffect[][]
		{
			RDEditorConstants.BeatSounds,
			RDEditorConstants.ClapSoundsP1,
			RDEditorConstants.ClapSoundsP2,
			RDEditorConstants.ClapSoundsCPU,
			RDEditorConstants.PlaySounds
		}.SelectMany(x => x).Select(x => x.ToString()).ToArray();
	}

	#region JSON properties
	[JsonProperty("", "", null, "", false, true, nameof(EnableIsCustomIf)), DontShow]	// DontShow hides the default "isCustom" property in the inspector, because it should always be synced with sound.path.
	public bool isCustom { get; set; }
	#endregion

	public override bool hasTaggedSpecialMethod => true;
	public bool EnableIsCustomIf() =>
		// Show the isCustom checkbox only if it's *not* in the DefaultSounds folder;
		// if it is in the DefaultSounds folder, isCustom will always remain false.
		RDUtils.HasAudioFileExtension(sound.filename);

	public override void Decode(Dictionary<string, object> dict)
	{
		// Legacy migration works on the raw dictionary before base.Decode reads it.
		SoundDataStruct.MigrateLegacySound(dict, nameof(sound), "");
		base.Decode(dict);
		if (!dict.ContainsKey(nameof(isCustom)))
		{
			// When the saved data has no isCustom, a filename that parses as a SoundEffect name
			// counts as built-in. The parse is case-sensitive because ignoreCase is false. Any
			// other filename, such as "song.ogg", is marked custom.
			isCustom = !Enum.TryParse(sound.filename, false, out SoundEffect _);
		}
	}

	SoundData soundData;
	public override IEnumerator Prepare()
	{
		// The cached soundData is read by Run and TaggedActionVariant, so both of them depend on
		// Prepare having run first.
		soundData = this.sound.ToSoundData(isCustom);
		yield return soundData.Prepare();
		prepared = true;
	}

	/// <summary>
	/// Only cue sounds scale their pitch with RDTime.speed. For example, pitch 100 at speed 1.5
	/// becomes 150 for a cue sound but stays 100 for every other type.
	/// </summary>
	float levelSpeed => customSoundType == CustomSoundType.CueSound ? RDTime.speed : 1f;

	public override void TaggedActionVariant()
	{
		printe("playing immediately");
		scrConductor.PlayImmediately(
			soundData.conductorFilename,
			soundData.volumePercentage,
			RDUtils.GetMixerGroup(GetMixerPath()),
			soundData.pitchPercentage * levelSpeed,
			soundData.panPercentage
		);
	}

	public override void Run()
	{
		RunOnBeat(() =>
		{
			// The event's beat is shifted down by one before conversion, so event beat 1 maps to
			// conductor beat 0.
			float time = conductor.BeatToTime(beat - 1);

			conductor.PlayBeat(
				soundData.conductorFilename,
				time,
				soundData.volumePercentage,
				RDUtils.GetMixerGroup(GetMixerPath()),
				soundData.pitchPercentage * levelSpeed,
				soundData.pitchPercentage * levelSpeed,
				soundData.panPercentage
			);
		});
	}

	public string GetMixerPath()
	{
		// Each sound type maps to its own mixer group, and any unlisted value falls back to the
		// cue group.
		return customSoundType switch
		{
			CustomSoundType.MusicSound => "CustomMusicSound",
			CustomSoundType.BeatSound => "CustomBeatSound",
			CustomSoundType.HitSound => "CustomHitSound",
			CustomSoundType.OtherSound => "CustomOtherSound",
			CustomSoundType.CueSound => "CustomCueSound",
			_ => "CustomCueSound"
		};
	}

	public void PreviewSound()
	{
		// A fresh SoundData is built here instead of reusing the cached one, so a preview works
		// even before Prepare has run.
		sound.ToSoundData(isCustom)
			.PlayImmediately(GetMixerPath());
	}

	public override string GetTooltipText()
	{
		return sound.LocalizedName() + "\n" + sound.GetTooltip();
	}
}
}
