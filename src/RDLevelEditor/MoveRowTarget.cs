/*
 * What a row move acts on: the whole row, its character, or its heart.
 */
namespace RDLevelEditor
{
	public enum MoveRowTarget
	{
		WholeRow,
		Character,
		Heart
	}
}
