/*
 * Drives the two RDArm hands. It maps Hand values to the left or right arm, taking the two-player
 * input swap into account. It shows, hides or slides the arms in through RDArm.Toggle with a
 * duration in seconds. UpdateHandsPositions picks which arms come back, and whether they come back
 * raised, from a HandUpdateType.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class scrHandController : MonoBehaviour
{
	public RDArm leftArm;

	public RDArm rightArm;

	public HandAction lastHandAction;

	public bool rightArmIsCPU;

	public bool slidingIn;

	public bool shouldShow;

	[NonSerialized] public bool alignWithRoom;

	/// <summary>
	/// P1 plays with the right hand and P2 with the left, the other way round when the inputs are swapped.
	/// </summary>
	private static bool Swapped => GC.twoPlayerMode && scnGame.instance.currentLevel.arePlayerInputsSwapped;

	public bool DoesEnumTargetLeftHand(Hand hand)
	{
		// Both targets both arms. Player1 without the swap gives only the right arm. Values not
		// listed target neither arm.
		return hand switch
		{
			Hand.Left or Hand.Both => true,
			Hand.Player1 => Swapped,
			Hand.Player2 => !Swapped,
			_ => false
		};
	}

	public bool DoesEnumTargetRightHand(Hand hand)
	{
		return hand switch
		{
			Hand.Right or Hand.Both => true,
			Hand.Player1 => !Swapped,
			Hand.Player2 => Swapped,
			_ => false
		};
	}

	public void Show(bool show, bool instant)
	{
		// Records the last requested state; HideInstant leaves it false.
		shouldShow = show;
		// An instant change uses a zero-second toggle; otherwise it takes 0.75 s.
		float seconds = instant ? 0f : 0.75f;
		leftArm.Toggle(show ? HandAction.Return : HandAction.Hide, seconds, false, true);
		rightArm.Toggle(show ? HandAction.Return : HandAction.Hide, seconds, false, true);
	}

	public void SlideIn(float duration = 1f)
	{
		slidingIn = true;
		// Only the right arm slides in.
		rightArm.Toggle(HandAction.Return, duration, false, true);
		// DOVirtual.DelayedCall ignores time scale by default, so the flag clears after `duration`
		// real seconds.
		DOVirtual.DelayedCall(duration, () => slidingIn = false);
	}

	public void HideInstant()
	{
		Show(false, true);
	}

	public void ToggleAlignWithRoomComp(bool enable)
	{
		alignWithRoom = enable;
	}

	/// <summary>
	/// Returns the hands the type names (raised for the short types) and hides the others.
	/// </summary>
	public void UpdateHandsPositions(HandUpdateType handUpdateType, float duration = 1f, bool flag = false)
	{
		// For example, LeftHandShort gives left = true, right = false and isShort = true, so the
		// left arm gets Show and the right arm Hide. BothHands returns both arms with Return.
		bool left = handUpdateType is HandUpdateType.LeftHand or HandUpdateType.LeftHandShort or HandUpdateType.BothHands;
		bool right = handUpdateType is HandUpdateType.RightHand or HandUpdateType.RightHandShort or HandUpdateType.BothHands;
		bool isShort = handUpdateType is HandUpdateType.LeftHandShort or HandUpdateType.RightHandShort;
		HandAction shown = isShort ? HandAction.Show : HandAction.Return;
		leftArm.Toggle(left ? shown : HandAction.Hide, duration, false, true);
		rightArm.Toggle(right ? shown : HandAction.Hide, duration, false, true);
	}
}
