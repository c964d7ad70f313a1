/// <summary>
/// Names the six tabs, from Song to Windows, in declared order.
/// </summary>
public enum Tab
{
	Song,
	Rows,
	Actions,
	Rooms,
	Sprites,
	Windows
}
