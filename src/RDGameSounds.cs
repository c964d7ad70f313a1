using System.Collections.Generic;
using RDLevelEditor;

public static class RDGameSounds
{
	public static Dictionary<GameSoundType, RDGameSoundData> defaultSounds = new Dictionary<GameSoundType, RDGameSoundData>();

	static readonly Dictionary<GameSoundType, RDGameSoundData> sounds = new Dictionary<GameSoundType, RDGameSoundData>();

	/// <summary>
	/// The sound a level set for the type, else its default, else the sound named like the type.
	/// </summary>
	public static RDGameSoundData Get(GameSoundType type)
	{
		if (sounds.TryGetValue(type, out RDGameSoundData data) || defaultSounds.TryGetValue(type, out data))
		{
			return data;
		}
		return new RDGameSoundData { filename = type.ToString() };
	}

	public static void Set(GameSoundType type, string filename, float volume, float pitch, float pan)
	{
		sounds[type] = new RDGameSoundData { filename = filename, volume = volume, maxPitch = pitch, pan = pan };
	}
}
