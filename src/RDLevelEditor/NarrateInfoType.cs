/*
 * Kinds of narration notice, from connecting and updating to online status.
 */
namespace RDLevelEditor
{
	public enum NarrateInfoType
	{
		Connect,
		Update,
		Disconnect,
		Online,
		Offline
	}
}
