using System;
using UnityEngine;

public class scrHandController : MonoBehaviour
{
	public RDArm leftArm;

	public RDArm rightArm;

	public HandAction lastHandAction;

	public bool rightArmIsCPU;

	public bool slidingIn;

	public bool shouldShow;

	public bool DoesEnumTargetLeftHand(Hand hand)
	{
		throw new NotImplementedException("gap");
	}

	public bool DoesEnumTargetRightHand(Hand hand)
	{
		throw new NotImplementedException("gap");
	}

	public void Show(bool show, bool instant)
	{
		throw new NotImplementedException("gap");
	}

	public void SlideIn(float duration = 1f)
	{
		throw new NotImplementedException("gap");
	}

	public void HideInstant()
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleAlignWithRoomComp(bool enable)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateHandsPositions(HandUpdateType handUpdateType, float duration = 1f, bool flag = false)
	{
		throw new NotImplementedException("gap");
	}
}
