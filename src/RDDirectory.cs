/*
 * Thin wrappers that pass directory checks and directory creation straight to System.IO.
 */
using System.IO;

public static class RDDirectory
{
	public static bool Exists(string path)
	{
		return Directory.Exists(path);
	}

	public static void CreateDirectory(string path)
	{
		Directory.CreateDirectory(path);
	}
}
