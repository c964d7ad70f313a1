/// <summary>
/// Lists the platforms the program distinguishes, one enum value each.
/// </summary>
public enum Platform
{
	Windows,
	Mac,
	Linux,
	Android,
	iOS,
	Switch,
	WebGL,
	Xbox
}
