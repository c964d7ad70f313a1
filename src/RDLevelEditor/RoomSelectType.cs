/*
 * Selects one of four rooms, Room1 to Room4, which have the values 0 to 3.
 */
namespace RDLevelEditor
{
	public enum RoomSelectType
	{
		Room1,
		Room2,
		Room3,
		Room4
	}
}
