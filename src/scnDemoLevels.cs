using System;

public class scnDemoLevels : scnBase
{
	public void GoToLevelTrigger(string level)
	{
		throw new NotImplementedException("gap");
	}
}
