using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the chat service's presence on the current scene: the details name the scene, and in a
/// game the state names the level.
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

	private void Update()
	{
		handler.Update();
		RichPresence.UserId = handler.UserId;
		string details = SceneManager.GetActiveScene().name;
		string state = details == GC.SceneGame ? handler.GetGameState(LevelName()) : string.Empty;
		if (state != shownState || details != shownDetails)
		{
			shownState = state;
			shownDetails = details;
			handler.SetPresence(state, details);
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
		handler.ClearPresence();
		handler.Dispose();
	}
}
