using System;
using UnityEngine;
using UnityEngine.UI;

public class Rankscreen : MonoBehaviour
{
	public int skippableTextRoom;

	public Text rankText;

	public bool shown;

	public Text skippableLabel;

	public Text headerText;

	public Text descriptionText;

	private void Awake()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (shown && scnGame.instance.currentLevel.skippableRankScreen && RDInput.anyPlayerPress)
		{
			AdvanceGameover();
		}
	}

	/// <summary>
	/// The label of a skippable cutscene goes to the screen's side or corner that anchor names, aligned to it,
	/// moved from there by position.
	/// </summary>
	public void SetSkippableLabelAnchor(TextAnchor anchor, Vector2? position = null)
	{
		int i = (int)anchor;
		RectTransform rt = skippableLabel.rectTransform;
		rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(i % 3 / 2f, 1f - i / 3 / 2f);
		rt.anchoredPosition = position ?? Vector2.zero;
		skippableLabel.alignment = anchor;
	}

	/// <summary>
	/// The first call ends the level and shows the rank its mistakes give, with the level's header and description; the
	/// next, or a press when the level lets the screen be skipped, leaves the level.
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
		headerText.text = game.currentLevel.customGameoverHeader ?? "";
		descriptionText.text = game.currentLevel.customGameoverDescription ?? "";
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
