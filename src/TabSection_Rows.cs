using System;
using RDLevelEditor;

public class TabSection_Rows : TabSection
{
	public void ChangePage(int page, bool playSound)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateUI()
	{
		throw new NotImplementedException("gap");
	}
}
