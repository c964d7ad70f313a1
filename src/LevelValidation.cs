using System;
using RDLevelEditor;

public static class LevelValidation
{
	public static string CustomCharactersPath => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "CustomCharacters");
	public static string CustomLevelsPath => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "CustomLevels");
	public static string TempLevelsFolder => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "TempLevels");

	/// <summary>
	/// A level without settings gets the current version's defaults.
	/// </summary>
	public static void ForceSettingsValidation(string levelFolder, ref RDLevelSettings settings)
	{
		settings ??= new RDLevelSettings(RDLevelData.currentVersion);
	}
}
