/*
 * The current level format version; the editor warns when a loaded level has a higher one.
 */
namespace RDLevelEditor
{
	public partial class RDLevelData
	{
		public const int currentVersion = 65;
	}
}
