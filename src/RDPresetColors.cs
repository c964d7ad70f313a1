public enum RDPresetColors
{
	Peach,
	Teal,
	Orange
}
