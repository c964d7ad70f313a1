/*
 * Maps a Level value to the type named "Level_" plus its name, found by reflection; Type.GetType
 * returns null when no such type exists.
 */
using System;

public static class LevelSelector
{
	public static Type GetLevelTypeFromEnum(Level level)
	{
		return Type.GetType("Level_" + level);
	}
}
