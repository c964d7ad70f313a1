/// <summary>
/// A tempo change: the bar and beat where it starts, the new BPM, and a time.
/// </summary>
public class BPMChange
{
	public int bar;
	public float beat;
	public float bpm;
	public float time;

	public BPMChange(int bar, float beat, float bpm, float time)
	{
		this.bar = bar;
		this.beat = beat;
		this.bpm = bpm;
		this.time = time;
	}
}
