using System;
using System.Linq;
using UnityEngine;

public static class RDInput
{
	public static bool touchBlocked;
	public static bool persistenceSwapped;

	public static bool anyPlayerPress => throw new NotImplementedException("gap");
	public static bool anyPlayerIsPressed => throw new NotImplementedException("gap");
	public static bool anyPlayerRelease => throw new NotImplementedException("gap");
	public static bool cancelPress => throw new NotImplementedException("gap");
	public static bool p1Press => throw new NotImplementedException("gap");
	public static bool p1IsPressed => throw new NotImplementedException("gap");
	public static bool p1Release => throw new NotImplementedException("gap");
	public static bool p2Press => throw new NotImplementedException("gap");
	public static bool p2IsPressed => throw new NotImplementedException("gap");
	public static bool p2Release => throw new NotImplementedException("gap");
	public static bool upPress => throw new NotImplementedException("gap");
	public static bool upIsPressed => throw new NotImplementedException("gap");
	public static bool upRelease => throw new NotImplementedException("gap");
	public static bool downPress => throw new NotImplementedException("gap");
	public static bool downIsPressed => throw new NotImplementedException("gap");
	public static bool downRelease => throw new NotImplementedException("gap");
	public static bool leftPress => throw new NotImplementedException("gap");
	public static bool leftIsPressed => throw new NotImplementedException("gap");
	public static bool leftRelease => throw new NotImplementedException("gap");
	public static bool rightPress => throw new NotImplementedException("gap");
	public static bool rightIsPressed => throw new NotImplementedException("gap");
	public static bool rightRelease => throw new NotImplementedException("gap");
	public static float xAxis => throw new NotImplementedException("gap");
	public static float yAxis => throw new NotImplementedException("gap");

	public static void Setup()
	{
		throw new NotImplementedException("gap");
	}

	public static void Update()
	{
		throw new NotImplementedException("gap");
	}

	public static bool CheckForStateInKeys(KeyCode[] keys, RDButtonState state)
	{
		switch (state)
		{
			case RDButtonState.WentDown:
				return keys.Any(Input.GetKeyDown);
			case RDButtonState.WentUp:
				return keys.Any(Input.GetKeyUp);
			default:
				return keys.Any(Input.GetKey);
		}
	}
}
