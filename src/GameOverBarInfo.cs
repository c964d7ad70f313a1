/// <summary>
/// A bar number paired with an integer array of death variant info.
/// </summary>
public class GameOverBarInfo
{
	public int bar;
	public int[] deathVariantInfo;

	public GameOverBarInfo(int bar, int[] deathVariantInfo)
	{
		this.bar = bar;
		this.deathVariantInfo = deathVariantInfo;
	}
}
