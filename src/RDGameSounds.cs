using System;
using System.Collections.Generic;
using RDLevelEditor;

public static class RDGameSounds
{
	public static Dictionary<GameSoundType, RDGameSoundData> defaultSounds = new Dictionary<GameSoundType, RDGameSoundData>();

	public static RDGameSoundData Get(GameSoundType type)
	{
		throw new NotImplementedException("gap");
	}

	public static void Set(GameSoundType type, string filename, float volume, float pitch, float pan)
	{
		throw new NotImplementedException("gap");
	}
}
