using System;

public static class SteamWorkshop
{
	public static void Initialize()
	{
		throw new NotImplementedException("gap");
	}
}
