/// <summary>
/// A song position: a bar number and a beat within that bar.
/// </summary>
public struct BarAndBeat
{
	public int bar;
	public float beat;

	public BarAndBeat(int bar, float beat)
	{
		this.bar = bar;
		this.beat = beat;
	}
}
