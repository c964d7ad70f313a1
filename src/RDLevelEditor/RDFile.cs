/*
 * Static pass-throughs to System.IO.File that check whether a file exists and read or write a
 * whole file as text in an explicit encoding.
 */
using System.IO;
using System.Text;

namespace RDLevelEditor
{
	public static class RDFile
	{
		public static bool Exists(string path) => File.Exists(path);

		public static string ReadAllText(string path, Encoding encoding) => File.ReadAllText(path, encoding);

		public static void WriteAllText(string path, string contents, Encoding encoding) => File.WriteAllText(path, contents, encoding);
	}
}
