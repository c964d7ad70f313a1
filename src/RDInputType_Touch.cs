/*
 * Maps touch-screen input onto the button queries of RDInputType. Directional, select, cancel and
 * face buttons are virtual: their public static WentDown and WentUp fields hold a frame number,
 * and a query is true only while Time.frameCount equals it. That makes each press last exactly one
 * frame, and every instance sees the same press. Skip, Restart, Quit and FinerControl are never
 * reported. The private helpers read raw touches, which are blocked while RDInput.touchBlocked is
 * set or, inside scnGame, while the game is paused; in two-player mode they match touches to each
 * player's finger id held by scnGame.
 */
using UnityEngine;

public partial class RDInputType_Touch : RDInputType
{
	public RDInputType_Touch(int schemeIndex)
	{
		this.schemeIndex = schemeIndex;
	}

	/// <summary>
	/// Select counts only for scheme 0, so any other scheme index returns false even when the
	/// select frame matches.
	/// </summary>
	public override bool Main(RDButtonState state)
	{
		bool flag = this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonSelectFrame_WentDown, RDInputType_Touch.virtualButtonSelectFrame_WentUp);
		return flag && this.schemeIndex == 0 && flag;
	}

	public bool blocked
	{
		get
		{
			// Inside a running scnGame, pausing also blocks touches; in any other scene only
			// RDInput.touchBlocked matters.
			return (scnBase.instance is scnGame && scnGame.instance != null) ? (RDInput.touchBlocked || scnGame.instance.paused) : RDInput.touchBlocked;
		}
	}

	private bool GetTouchDown(int playerIndex)
	{
		return !this.blocked && this.GetTouchForPhase(playerIndex, TouchPhase.Began);
	}

	private bool GetTouch(int playerIndex)
	{
		return !this.blocked && this.IsTouchPressed(playerIndex);
	}

	private bool GetTouchUp(int playerIndex)
	{
		return !this.blocked && this.GetTouchForPhase(playerIndex, TouchPhase.Ended);
	}

	/// <summary>
	/// In two-player scnGame, player 0 follows leftFinger and any other index follows rightFinger.
	/// For example, if rightFinger is 3, player 1 gets Began only from the touch whose fingerId is
	/// 3.
	/// </summary>
	private bool GetTouchForPhase(int playerIndex, TouchPhase phase)
	{
		if (!this.blocked)
		{
			if (scnBase.instance is scnGame && scnGame.instance != null && GC.twoPlayerMode)
			{
				// Returns on the first touch with the player's finger id; if no touch matches, the
				// method falls through to false.
				foreach (Touch touch in Input.touches)
				{
					int num = (playerIndex == 0) ? scnGame.instance.leftFinger : scnGame.instance.rightFinger;
					if (touch.fingerId == num)
					{
						return touch.phase == phase;
					}
				}
			}
			else if (Input.touchCount > 0)
			{
				// Outside two-player scnGame only the first touch is examined, and any further
				// simultaneous touches are ignored.
				return Input.GetTouch(0).phase == phase;
			}
		}
		return false;
	}

	/// <summary>
	/// Inside scnGame, in either mode, a player counts as pressing while scnGame holds a finger id
	/// other than -1 for them; elsewhere any touch counts. Blocking is applied by GetTouch, not
	/// here.
	/// </summary>
	private bool IsTouchPressed(int playerIndex)
	{
		if (scnBase.instance is scnGame && scnGame.instance != null)
		{
			scnGame scnGame = scnGame.instance;
			return ((playerIndex == 0) ? scnGame.leftFinger : scnGame.rightFinger) != -1;
		}
		return Input.touchCount > 0;
	}

	/// <summary>
	/// IsDown and every other state return false, so virtual buttons have no held state. Example:
	/// with 500 stored as the WentDown frame, WentDown queries are true only while Time.frameCount
	/// is 500.
	/// </summary>
	private bool VirtualTouchCheck(RDButtonState state, int wentDownFrame, int wentUpFrame)
	{
		if (state == RDButtonState.WentDown)
		{
			return Time.frameCount == wentDownFrame;
		}
		return state == RDButtonState.WentUp && Time.frameCount == wentUpFrame;
	}

	public override bool Left(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonLeftFrame_WentDown, RDInputType_Touch.virtualButtonLeftFrame_WentUp);
	}

	public override bool Right(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonRightFrame_WentDown, RDInputType_Touch.virtualButtonRightFrame_WentUp);
	}

	public override bool Up(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonUpFrame_WentDown, RDInputType_Touch.virtualButtonUpFrame_WentUp);
	}

	public override bool Down(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonDownFrame_WentDown, RDInputType_Touch.virtualButtonDownFrame_WentUp);
	}

	/// <summary>
	/// The touch scheme has no input for Skip, Restart, Quit or FinerControl, so these always
	/// return false.
	/// </summary>
	public override bool Skip()
	{
		return false;
	}

	public override bool Restart()
	{
		return false;
	}

	public override bool Cancel(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonCancelFrame_WentDown, RDInputType_Touch.virtualButtonCancelFrame_WentUp);
	}

	public override bool Quit()
	{
		return false;
	}

	public override bool FinerControl(RDButtonState state)
	{
		return false;
	}

	public override bool FaceLeft(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonFaceLeftFrame_WentDown, RDInputType_Touch.virtualButtonFaceLeftFrame_WentUp);
	}

	public override bool FaceUp(RDButtonState state)
	{
		return this.VirtualTouchCheck(state, RDInputType_Touch.virtualButtonFaceUpFrame_WentDown, RDInputType_Touch.virtualButtonFaceUpFrame_WentUp);
	}

	/// <summary>
	/// Time.frameCount counts up from zero, so -1 never matches and int.MaxValue is not reached in
	/// practice; no virtual button fires until a frame number is stored.
	/// </summary>
	public static int virtualButtonLeftFrame_WentDown = -1;

	public static int virtualButtonLeftFrame_WentUp = int.MaxValue;

	public static int virtualButtonUpFrame_WentDown = -1;

	public static int virtualButtonUpFrame_WentUp = int.MaxValue;

	public static int virtualButtonRightFrame_WentDown = -1;

	public static int virtualButtonRightFrame_WentUp = int.MaxValue;

	public static int virtualButtonDownFrame_WentDown = -1;

	public static int virtualButtonDownFrame_WentUp = int.MaxValue;

	public static int virtualButtonCancelFrame_WentDown = -1;

	public static int virtualButtonCancelFrame_WentUp = int.MaxValue;

	public static int virtualButtonSelectFrame_WentDown = -1;

	public static int virtualButtonSelectFrame_WentUp = int.MaxValue;

	public static int virtualButtonFaceLeftFrame_WentDown = -1;

	public static int virtualButtonFaceLeftFrame_WentUp = int.MaxValue;

	public static int virtualButtonFaceUpFrame_WentDown = -1;

	public static int virtualButtonFaceUpFrame_WentUp = int.MaxValue;
}
