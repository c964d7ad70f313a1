/*
 * Finds the first command-line argument that ends in a level or zipped-level extension and hands
 * it out once.
 */
using System;
using System.Linq;

public static class UrlProtocolHandler
{
	public static string argument;

	public static string GetArgument()
	{
		// Reading clears the stored argument, so a second call returns null until SetupProtocol
		// runs again.
		string result = argument;
		argument = null;
		return result;
	}

	public static void SetupProtocol()
	{
		// Skips the first element, which is the program's own name.
		argument = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault(arg => arg.EndsWith("." + GC.LevelFileExtension) || arg.EndsWith("." + GC.RDZipFileExtension));
	}
}
