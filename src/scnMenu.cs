/*
 * Runs the main menu. Four text options are shown, and the chosen one is marked with a "> " prefix
 * redrawn by Localize. Up and down move the cursor with wrap-around, and any player press chooses
 * it one frame later. While the settings menu is open it takes all input until a cancel press
 * hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class scnMenu : scnBase
{
	public Text levelSelect;

	public Text levelEditor;

	public Text settings;

	public Text quit;

	public RDPauseMenu settingsMenu;

	private int selected;

	private bool choosing;

	/// <summary>
	/// Builds a new array on every access. Its order must match the keys in Localize and the cases
	/// in Choose.
	/// </summary>
	private Text[] Options => new[] { levelSelect, levelEditor, settings, quit };

	private void Awake()
	{
		base.Awake();
		scnBase._instance = this;
	}

	private new void Start()
	{
		base.Start();
		settingsMenu.Initialize();
		Localize();
	}

	public override void Localize()
	{
		string[] keys = { "mainMenu.LevelSelect", "mainMenu.LevelEditor", "mainMenu.Settings", "mainMenu.Quit" };
		for (int i = 0; i < keys.Length; i++)
		{
			// Localize also redraws the cursor marker, which is why Update calls it after every
			// move.
			Options[i].text = (i == selected ? "> " : "") + RDString.Get(keys[i]);
		}
	}

	private new void Update()
	{
		base.Update();
		if (settingsMenu.showing)
		{
			if (RDInput.cancelPress)
			{
				settingsMenu.Hide();
			}
			return;
		}
		// Blocks input during Choose's one-frame wait, so a single press cannot start two Choose
		// coroutines.
		if (choosing)
		{
			return;
		}
		if (RDInput.upPress || RDInput.downPress)
		{
			// Adding Length-1 moves up without going negative. For example, up from 0 gives
			// (0+3)%4=3, and down from 3 gives 4%4=0.
			selected = (selected + (RDInput.downPress ? 1 : Options.Length - 1)) % Options.Length;
			PlayCursorSound("MainMenu");
			Localize();
		}
		else if (RDInput.anyPlayerPress)
		{
			StartCoroutine(Choose());
		}
	}

	// The choice is acted on from the next frame, so the key that chose Settings is not also taken by the menu it opens.
	private IEnumerator Choose()
	{
		choosing = true;
		PlayButtonSound("MainMenu");
		yield return null;
		choosing = false;
		switch (selected)
		{
			case 0:
				GoToLevelSelect();
				break;
			case 1:
				GoToLevelEditor();
				break;
			case 2:
				settingsMenu.Show();
				break;
			// Any index other than 0 to 2, which is only 3 (Quit), exits the application.
			default:
				Application.Quit();
				break;
		}
	}
}
