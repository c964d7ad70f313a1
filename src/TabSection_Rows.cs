using RDLevelEditor;

public class TabSection_Rows : TabSection
{
	/// <summary>
	/// Shows the rows of another room.
	/// </summary>
	public void ChangePage(int page, bool playSound)
	{
		pageIndex = page;
		Show(false);
		timeline.UpdateMaxUsedY();
		if (playSound)
		{
			LevelEditorPlaySound("sndEditorTabClickRows", "LevelEditorTabClicks");
		}
	}

	/// <summary>
	/// Redraws the rows' event controls, whose lanes follow their rows' places in their rooms.
	/// </summary>
	public void UpdateUI()
	{
		foreach (var row in editor.eventControls_rows)
		{
			foreach (LevelEventControl_Base control in row)
			{
				control.UpdateUI();
			}
		}
		timeline.UpdateMaxUsedY();
	}
}
