using System;
using System.Collections.Generic;
using System.Linq;
using RDLevelEditor;

public static class RDGameSounds
{
	public static Dictionary<GameSoundType, RDGameSoundData> defaultSounds = Enum.GetValues<GameSoundType>()
		.ToDictionary(type => type, type => new RDGameSoundData { filename = type.ToString() });

	static readonly Dictionary<GameSoundType, RDGameSoundData> sounds = new Dictionary<GameSoundType, RDGameSoundData>();

	/// <summary>
	/// The sound a level set for the type, else its default, the sound named like the type.
	/// </summary>
	public static RDGameSoundData Get(GameSoundType type)
	{
		return sounds.TryGetValue(type, out RDGameSoundData data) ? data : defaultSounds[type];
	}

	public static void Set(GameSoundType type, string filename, float volume, float pitch, float pan)
	{
		sounds[type] = new RDGameSoundData { filename = filename, volume = volume, maxPitch = pitch, pan = pan };
	}
}
