/// <summary>
/// Enum with two row types, Classic and Oneshot.
/// </summary>
public enum RowType
{
	Classic,
	Oneshot
}
