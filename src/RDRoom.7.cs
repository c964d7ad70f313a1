using System;
using DG.Tweening;
using UnityEngine;

public partial class RDRoom
{
	public void AddThemeFX(RDThemeFX fx, float floatX = -999f, float floatY = -999f, float effectIntensity = -999f, float duration = -999f, Ease ease = Ease.Linear, Color color = default)
	{
		throw new NotImplementedException("gap");
	}

	public void SetBackgroundAlphaGlobally(float alpha)
	{
		throw new NotImplementedException("gap");
	}
}
