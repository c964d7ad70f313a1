/// <summary>
/// Wraps Unity's random ranges; int maximums are exclusive, so Int(3) gives 0, 1 or 2.
/// </summary>
public static class RXRandom
{
	public static int Range(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	public static float Range(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	public static int Int(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}
}
