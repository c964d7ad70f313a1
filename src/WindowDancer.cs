using System;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class WindowDancer
{
	public Window window;

	public Vector2 windowScale = Vector2.one;

	public int roomIndex;

	public bool forceNoXWrap;

	public bool forceNoYWrap;

	public bool pivotIsInCenterMode;

	public void ChangePreset(WindowDancePresetInfo info, bool positionX, bool positionY, bool angle, bool amplitudeX, bool amplitudeY)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdatePreset()
	{
		throw new NotImplementedException("gap");
	}

	public void SetPivot(Float2 pivot, ReferenceType referenceX, ReferenceType referenceY, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetScale(Float2 scale, float duration, Ease ease, PivotAnchorType anchorType)
	{
		throw new NotImplementedException("gap");
	}

	public void SetCamPosition(Float2 position, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetCamAngle(float angle, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetCamZoom(float zoom, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetTimeShift(float shift, float easeDuration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetVisible(bool visible)
	{
		throw new NotImplementedException("gap");
	}
}
