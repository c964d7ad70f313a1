/// <summary>
/// Four room transition choices: show, hide, keep visible, keep hidden.
/// </summary>
public enum RoomTransitionType
{
	Show,
	Hide,
	KeepVisible,
	KeepHidden
}
