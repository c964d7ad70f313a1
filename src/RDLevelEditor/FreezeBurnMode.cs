/*
 * Shot modes: normal, freezeshot or burnshot.
 */
namespace RDLevelEditor
{
	public enum FreezeBurnMode
	{
		Normal,
		Freezeshot,
		Burnshot
	}
}
