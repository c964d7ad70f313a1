/// <summary>
/// Enum with a single value, Once.
/// </summary>
public enum ReportPosition
{
	Once
}
