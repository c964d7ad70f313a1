/*
 * How many rooms something uses: none, one, many, one or on top, or many and on top.
 */
namespace RDLevelEditor
{
	public enum RoomsUsage
	{
		NotUsed,
		OneRoom,
		ManyRooms,
		OneRoomOrOnTop,
		ManyRoomsAndOnTop
	}
}
