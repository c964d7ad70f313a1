/// <summary>
/// A LevelBase subclass that adds nothing of its own.
/// </summary>
public class Level_Lesmis : LevelBase
{
}
