using System;
using UnityEngine;

public class scrPlayerbox : InvisibleEntity
{
	public float clumsyCPUTiming;

	public Color lastGlowColor;

	public bool forceTrueOffset;

	public bool holdAssist;

	public void SpaceBarReleased(RDPlayer player, bool silent = false)
	{
		throw new NotImplementedException("gap");
	}

	public bool HitCheckBeat(float margin, Beat beat)
	{
		throw new NotImplementedException("gap");
	}
}
