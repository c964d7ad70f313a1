using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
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

	/// <summary>
	/// Unpacks a level package into its own folder under the temp levels folder (cleared at startup) and gives the
	/// path of the level file inside, null when it holds none.
	/// </summary>
	public static string UnzipLevelPackage(string packagePath)
	{
		string folder = Path.Combine(TempLevelsFolder, Path.GetFileNameWithoutExtension(packagePath));
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		ZipFile.ExtractToDirectory(packagePath, folder);
		return Directory.GetFiles(folder, "*." + GC.LevelFileExtension, SearchOption.AllDirectories).FirstOrDefault();
	}
}
