/*
 * Names a level check result: none, or which part was null.
 */
namespace RDLevelEditor
{
	public enum LevelErrorName
	{
		None,
		LevelSettingsNull,
		LevelDataNull,
		LevelEventsNull
	}
}
