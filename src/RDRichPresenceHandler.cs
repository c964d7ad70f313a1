/// <summary>
/// Abstract contract for a presence backend: Setup, a periodic Update and Dispose, setting or
/// clearing a state and details pair, and building state strings for a level, the editor and
/// GetRWState.
/// </summary>
public abstract class RDRichPresenceHandler
{
	public abstract string UserName { get; }

	public abstract long UserId { get; }

	public abstract DiscordPresence Mode { get; }

	public abstract void Setup();

	public abstract void Update();

	public abstract void Dispose();

	public abstract void ClearPresence();

	public abstract void SetPresence(string state, string details);

	public abstract string GetRWState();

	public abstract string GetGameState(string cachedLevelName);

	public abstract string GetEditorState(string cachedSong);
}
