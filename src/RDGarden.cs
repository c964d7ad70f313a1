using System;

public class RDGarden : RDEnvironment
{
	public void SetNightMode(bool night)
	{
		throw new NotImplementedException("gap");
	}
}
