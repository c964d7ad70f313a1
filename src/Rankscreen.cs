using System;
using UnityEngine;
using UnityEngine.UI;

public class Rankscreen : MonoBehaviour
{
	public int skippableTextRoom;

	public Text rankText;

	public bool shown;

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	public void SetSkippableLabelAnchor(TextAnchor anchor, Vector2? position = null)
	{
		throw new NotImplementedException("gap");
	}

	/// <summary>
	/// The first call ends the level and shows the rank its mistakes give; the next leaves the level.
	/// </summary>
	public void AdvanceGameover()
	{
		scnGame game = scnGame.instance;
		if (shown)
		{
			ExitLevelAfterSeconds(0f);
			return;
		}
		shown = true;
		game.WinLevel();
		Rank rank = game.currentLevel.GetRankFromMistakes();
		rankText.text = rank.ToString();
		gameObject.SetActive(true);
		Debug.Log(FormattableString.Invariant($"Rank {rank} with {game.mistakesManager.mistakes} mistakes"));
	}

	public void ExitLevelAfterSeconds(float seconds)
	{
		Invoke(nameof(Exit), seconds);
	}

	private void Exit()
	{
		scnGame.instance.Quit();
	}
}
