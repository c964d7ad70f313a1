/// <summary>
/// Named preset colours stored as unsigned 32-bit values; the uint base type lets values above
/// int.MaxValue fit.
/// </summary>
public enum RDPresetColors : uint
{
	Peach = 0xFFFFCBA4,
	Teal = 0xFF008080,
	Orange = 0xFFFF8000
}
