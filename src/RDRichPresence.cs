using System.IO;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the chat service's presence on the current scene: the details name the scene, and in a
/// game, the editor or the weightlifter the state names the level or the score.
/// </summary>
public class RDRichPresence : MonoBehaviour
{
	private RDRichPresenceHandler handler;

	private string shownState;

	private string shownDetails;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		handler = new RDRichPresence_Discord();
		handler.Setup();
	}

	// The user's setting decides what is told: Disabled tells nothing, Never no level, NoCustom no custom level and
	// NoEditor not the level being edited.
	private void Update()
	{
		handler.Update();
		RichPresence.UserId = handler.UserId;
		DiscordPresence mode = handler.Mode;
		string details = mode == DiscordPresence.Disabled ? null : SceneManager.GetActiveScene().name;
		string state = details == null ? null : mode == DiscordPresence.Never ? string.Empty : State(details, mode);
		if (state != shownState || details != shownDetails)
		{
			if (details == null)
			{
				handler.ClearPresence();
			}
			else
			{
				handler.SetPresence(state, details);
			}
			shownState = state;
			shownDetails = details;
		}
	}

	private string State(string scene, DiscordPresence mode)
	{
		switch (scene)
		{
			case GC.SceneGame:
				bool custom = scnGame.levelToLoadSource == LevelSource.ExternalPath;
				return custom && mode == DiscordPresence.NoCustom ? string.Empty : handler.GetGameState(LevelName());
			case GC.SceneLevelEditor:
				string edited = Path.GetFileNameWithoutExtension(scnEditor.instance?.openedFilePath);
				return mode == DiscordPresence.Full ? handler.GetEditorState(edited) : string.Empty;
			case GC.SceneRhythmWeightlifter:
				return handler.GetRWState();
			default:
				return string.Empty;
		}
	}

	private static string LevelName()
	{
		if (scnGame.levelToLoadSource == LevelSource.ExternalPath)
		{
			return Path.GetFileNameWithoutExtension(scnGame.currentLevelPath);
		}
		return RDString.Get("levelSelect." + scnGame.internalIdentifier).Replace('\n', ' ');
	}

	private void OnApplicationQuit()
	{
		if (shownDetails != null)
		{
			handler.ClearPresence();
		}
		handler.Dispose();
	}
}
