/// <summary>
/// Where a song's first beat is in its audio file, in seconds.
/// </summary>
public class SongOffset
{
	public float offset;

	public SongOffset(float offset)
	{
		this.offset = offset;
	}
}
