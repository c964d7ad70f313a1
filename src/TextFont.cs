/// <summary>
/// Names the text font choices, with Auto as the first value.
/// </summary>
public enum TextFont
{
	Auto,
	Flash,
	Vector
}
