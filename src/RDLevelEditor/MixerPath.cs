/*
 * Names mixer paths: two fixed clap paths, and BeatsoundsRow0, BeatsoundsRow1 and so on, with one
 * name per row index.
 */
using System.Linq;

namespace RDLevelEditor
{
	public static class MixerPath
	{
		public const string PlayerOneClapClassic = "PlayerOneClapClassic";
		public const string PlayerOneClapOneshot = "PlayerOneClapOneshot";
		public static readonly string[] BeatsoundsRows = Enumerable.Range(0, GC.MaxRowCount).Select(i => "BeatsoundsRow" + i).ToArray();
	}
}
