using System;

public struct Rank
{
	public static readonly Rank F = new Rank(0);
	public static readonly Rank D = new Rank(1);
	public static readonly Rank C = new Rank(2);
	public static readonly Rank B = new Rank(3);
	public static readonly Rank A = new Rank(4);
	public static readonly Rank S = new Rank(5);
	public static Rank Fail => throw new NotImplementedException("gap");

	private readonly int value;

	private Rank(int value)
	{
		this.value = value;
	}

	public bool passed => throw new NotImplementedException("gap");

	public static Rank FromString(string text)
	{
		throw new NotImplementedException("gap");
	}

	public Rank ToPlus()
	{
		throw new NotImplementedException("gap");
	}

	public Rank ToMinus()
	{
		throw new NotImplementedException("gap");
	}

	public Rank ToNormal()
	{
		throw new NotImplementedException("gap");
	}

	public static explicit operator int(Rank rank) => rank.value;

	public static bool operator ==(Rank a, Rank b) => a.value == b.value;

	public static bool operator !=(Rank a, Rank b) => a.value != b.value;
}
