public static partial class GC
{
	/// <summary>
	/// Sound name constants that callers use instead of repeating the literals.
	/// </summary>
	public const string JyiDajip = "sndJyi - Dajip";
	public const string JyiBoytaJa = "sndJyi - BoytaJa";
	public const string CommaCow = "sndCommaCow";
}
