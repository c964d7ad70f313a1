/*
 * Turns keyboard, touch and joystick state into per-player and directional button queries, each
 * checked fresh on every read. Player 1 and player 2 keyboard keys swap when the stored swap
 * setting is on. Setup and Update copy that setting into persistenceSwapped, so a changed setting
 * only takes effect after the next Update. Press and release mean this frame and IsPressed means
 * held, following the RDButtonState passed to CheckForStateInKeys.
 */
using System.Linq;
using UnityEngine;

public static class RDInput
{
	public static bool touchBlocked;
	public static bool persistenceSwapped;

	static readonly KeyCode[] player1Keys = { KeyCode.Space };
	static readonly KeyCode[] player2Keys = { KeyCode.Return, KeyCode.KeypadEnter };
	static readonly KeyCode[] cancelKeys = { KeyCode.Escape, KeyCode.Backspace };
	static readonly KeyCode[] upKeys = { KeyCode.UpArrow };
	static readonly KeyCode[] downKeys = { KeyCode.DownArrow };
	static readonly KeyCode[] leftKeys = { KeyCode.LeftArrow };
	static readonly KeyCode[] rightKeys = { KeyCode.RightArrow };

	/// <summary>
	/// Only the keyboard keys swap: touch zone 0 stays player 1 and zone 1 stays player 2.
	/// </summary>
	static KeyCode[] P1Keys => persistenceSwapped ? player2Keys : player1Keys;
	static KeyCode[] P2Keys => persistenceSwapped ? player1Keys : player2Keys;

	static readonly RDInputType[] touch = { new RDInputType_Touch(0), new RDInputType_Touch(1) };

	/// <summary>
	/// Null when no joystick names are reported, which turns off the joystick part of each
	/// direction press.
	/// </summary>
	static RDJoystick joystick => Input.GetJoystickNames().Length > 0 ? RDJoystick.instance : null;

	public static bool anyPlayerPress => p1Press || p2Press;
	public static bool anyPlayerIsPressed => p1IsPressed || p2IsPressed;
	public static bool anyPlayerRelease => p1Release || p2Release;
	public static bool cancelPress => CheckForStateInKeys(cancelKeys, RDButtonState.WentDown);
	public static bool p1Press => CheckForStateInKeys(P1Keys, RDButtonState.WentDown) || touch[0].Press(RDButtonState.WentDown);
	public static bool p1IsPressed => CheckForStateInKeys(P1Keys, RDButtonState.IsDown) || touch[0].Press(RDButtonState.IsDown);
	public static bool p1Release => CheckForStateInKeys(P1Keys, RDButtonState.WentUp) || touch[0].Press(RDButtonState.WentUp);
	public static bool p2Press => CheckForStateInKeys(P2Keys, RDButtonState.WentDown) || touch[1].Press(RDButtonState.WentDown);
	public static bool p2IsPressed => CheckForStateInKeys(P2Keys, RDButtonState.IsDown) || touch[1].Press(RDButtonState.IsDown);
	public static bool p2Release => CheckForStateInKeys(P2Keys, RDButtonState.WentUp) || touch[1].Press(RDButtonState.WentUp);
	/// <summary>
	/// A direction press fires for either player's stick, while the held and release queries look
	/// at keys only.
	/// </summary>
	public static bool upPress => CheckForStateInKeys(upKeys, RDButtonState.WentDown) || joystick != null && (joystick.player1Up || joystick.player2Up);
	public static bool upIsPressed => CheckForStateInKeys(upKeys, RDButtonState.IsDown);
	public static bool upRelease => CheckForStateInKeys(upKeys, RDButtonState.WentUp);
	public static bool downPress => CheckForStateInKeys(downKeys, RDButtonState.WentDown) || joystick != null && (joystick.player1Down || joystick.player2Down);
	public static bool downIsPressed => CheckForStateInKeys(downKeys, RDButtonState.IsDown);
	public static bool downRelease => CheckForStateInKeys(downKeys, RDButtonState.WentUp);
	public static bool leftPress => CheckForStateInKeys(leftKeys, RDButtonState.WentDown) || joystick != null && (joystick.player1Left || joystick.player2Left);
	public static bool leftIsPressed => CheckForStateInKeys(leftKeys, RDButtonState.IsDown);
	public static bool leftRelease => CheckForStateInKeys(leftKeys, RDButtonState.WentUp);
	public static bool rightPress => CheckForStateInKeys(rightKeys, RDButtonState.WentDown) || joystick != null && (joystick.player1Right || joystick.player2Right);
	public static bool rightIsPressed => CheckForStateInKeys(rightKeys, RDButtonState.IsDown);
	public static bool rightRelease => CheckForStateInKeys(rightKeys, RDButtonState.WentUp);
	/// <summary>
	/// Holding both arrows cancels to 0; right alone gives 1, left alone gives -1.
	/// </summary>
	public static float xAxis => (rightIsPressed ? 1f : 0f) - (leftIsPressed ? 1f : 0f);
	public static float yAxis => (upIsPressed ? 1f : 0f) - (downIsPressed ? 1f : 0f);

	public static void Setup()
	{
		Update();
	}

	public static void Update()
	{
		persistenceSwapped = Persistence.GetSwapP1AndP2Controls();
	}

	/// <summary>
	/// WentDown and WentUp check this frame's edges, and every other state, IsDown, checks whether
	/// any key is held. An empty key array gives false.
	/// </summary>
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
