using System;

public static class UrlProtocolHandler
{
	public static string GetArgument()
	{
		throw new NotImplementedException("gap");
	}

	public static void SetupProtocol()
	{
		throw new NotImplementedException("gap");
	}
}
