using System;
using UnityEngine;

public class RDAthleteWard : RDEnvironment
{
	public RDEnvironment stadiumEnvironment;
	public GameObject physioFg;
	public bool trackingScore;

	public void SetStadium(bool stadium)
	{
		throw new NotImplementedException("gap");
	}

	public void SetNightMode(bool night)
	{
		throw new NotImplementedException("gap");
	}

	public void SetStorm(bool storm)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateScoreboard(HitType hitType, Beat beat, bool home)
	{
		throw new NotImplementedException("gap");
	}

	public void SetScoreboardLightsWithString(bool home, string text, int startIndex, bool clear)
	{
		throw new NotImplementedException("gap");
	}

	public void ClearAllLights()
	{
		throw new NotImplementedException("gap");
	}
}
