/// <summary>
/// F to S are 0 to 5; a plus rank adds 10, a minus rank 20; Fail is -1.
/// </summary>
public struct Rank
{
	public static readonly Rank F = new Rank(0);
	public static readonly Rank D = new Rank(1);
	public static readonly Rank C = new Rank(2);
	public static readonly Rank B = new Rank(3);
	public static readonly Rank A = new Rank(4);
	public static readonly Rank S = new Rank(5);
	/// <summary>
	/// Fail is -1, so every method that checks value &lt; 0 returns it unchanged.
	/// </summary>
	public static Rank Fail => new Rank(-1);

	private const string Letters = "FDCBAS";

	private readonly int value;

	private Rank(int value)
	{
		this.value = value;
	}

	/// <summary>
	/// F+ and F- fail too: F+ is 10, and its normal form 0 equals F.
	/// </summary>
	public bool passed => value >= 0 && ToNormal() != F;

	public static Rank FromString(string text)
	{
		// Only the first character names the letter, case-insensitively; null, empty or unknown
		// text gives Fail.
		int letter = string.IsNullOrEmpty(text) ? -1 : Letters.IndexOf(char.ToUpperInvariant(text[0]));
		if (letter < 0)
		{
			return Fail;
		}
		Rank rank = new Rank(letter);
		return text.EndsWith("+") ? rank.ToPlus() : text.EndsWith("-") ? rank.ToMinus() : rank;
	}

	public Rank ToPlus()
	{
		// Normalizing first keeps suffixes from stacking, so A- (24) becomes A+ (14), not 34.
		return value < 0 ? this : new Rank(ToNormal().value + 10);
	}

	public Rank ToMinus()
	{
		return value < 0 ? this : new Rank(ToNormal().value + 20);
	}

	public Rank ToNormal()
	{
		return value < 0 ? this : new Rank(value % 10);
	}

	public override string ToString()
	{
		// 24 prints as A- and 14 as A+.
		return value < 0 ? "Fail" : Letters[value % 10] + (value >= 20 ? "-" : value >= 10 ? "+" : "");
	}

	public static explicit operator int(Rank rank) => rank.value;

	public static bool operator ==(Rank a, Rank b) => a.value == b.value;

	public static bool operator !=(Rank a, Rank b) => a.value != b.value;
}
