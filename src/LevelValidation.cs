using System;
using RDLevelEditor;

public static class LevelValidation
{
	public static string CustomCharactersPath => throw new NotImplementedException("gap");
	public static string CustomLevelsPath => throw new NotImplementedException("gap");
	public static string TempLevelsFolder => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "TempLevels");

	public static void ForceSettingsValidation(string levelFolder, ref RDLevelSettings settings)
	{
		throw new NotImplementedException("gap");
	}
}
