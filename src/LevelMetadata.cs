/// <summary>
/// A level's id, tempo, type, characters, portraits and up to four guests.
/// </summary>
public class LevelMetadata
{
	public string id;
	public float bpm;
	public LevelType type;
	public Character[] characters;
	public Character[] portraits;
	public GuestData guest1;
	public GuestData guest2;
	public GuestData guest3;
	public GuestData guest4;
}
