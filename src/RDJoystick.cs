/*
 * Lazily creates one component that turns two players' stick axes into one-shot directional
 * triggers and reports their enter and cancel buttons. Each player has a horizontal and a vertical
 * AxisControl, with index 0 for player 1 and index 1 for player 2. Unity's Update rearms an axis
 * once its stick is back near centre, and LateUpdate disarms an axis whose trigger was read that
 * frame. The enter and cancel properties pass fixed key lists to RDInput.CheckForStateInKeys
 * together with the wanted button state.
 */
using UnityEngine;

public class RDJoystick : MonoBehaviour
{
	/// <summary>
	/// The first access builds a GameObject with this component and runs Setup, so the axis arrays
	/// exist before any property reads them. Unity's == on a destroyed object is true, so a
	/// destroyed instance is rebuilt on the next access.
	/// </summary>
	public static RDJoystick instance
	{
		get
		{
			if (RDJoystick._instance == null)
			{
				RDJoystick._instance = new GameObject("RDJoystick").AddComponent<RDJoystick>();
				RDJoystick._instance.Setup();
			}
			return RDJoystick._instance;
		}
	}

	private void Setup()
	{
		Input.GetJoystickNames();
		// Index 0 gets axis names with L and index 1 with R; the player properties depend on this
		// order.
		this.xAxisControl = new RDJoystick.AxisControl[]
		{
			new RDJoystick.AxisControl(true, 0),
			new RDJoystick.AxisControl(true, 1)
		};
		this.yAxisControl = new RDJoystick.AxisControl[]
		{
			new RDJoystick.AxisControl(false, 0),
			new RDJoystick.AxisControl(false, 1)
		};
	}

	private void Update() {
		RDJoystick.AxisControl[] array = this.xAxisControl;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Update();
		} array = this.yAxisControl;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Update();
		}
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so a trigger that fired stays readable by
	/// all callers in that frame and is disarmed only afterwards.
	/// </summary>
	private void LateUpdate() {
		RDJoystick.AxisControl[] array = this.xAxisControl;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].LateUpdate();
		}
		array = this.yAxisControl;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].LateUpdate();
		}
	}

	public bool axisXIsInverted
	{
		get
		{
			// The axis counts as inverted only when the stored value is -1; a missing key defaults
			// to 1, which means not inverted.
			return PlayerPrefs.GetInt("JoyconXFlip", 1) == -1;
		}
	}

	public bool player1Left
	{
		get
		{
			return this.xAxisControl[0].negativeTrigger;
		}
	}

	public bool player1Right
	{
		get
		{
			return this.xAxisControl[0].positiveTrigger;
		}
	}

	/// <summary>
	/// Down reads the negative side of the vertical axis and Up the positive side, for both
	/// players.
	/// </summary>
	public bool player1Down
	{
		get
		{
			return this.yAxisControl[0].negativeTrigger;
		}
	}

	public bool player1Up
	{
		get
		{
			return this.yAxisControl[0].positiveTrigger;
		}
	}

	public bool player2Left
	{
		get
		{
			return this.xAxisControl[1].negativeTrigger;
		}
	}

	public bool player2Right
	{
		get
		{
			return this.xAxisControl[1].positiveTrigger;
		}
	}

	public bool player2Down
	{
		get
		{
			return this.yAxisControl[1].negativeTrigger;
		}
	}

	public bool player2Up
	{
		get
		{
			return this.yAxisControl[1].positiveTrigger;
		}
	}

	/// <summary>
	/// Enter here reports held buttons; the Down and Up variants below ask for WentDown and WentUp
	/// instead.
	/// </summary>
	public bool player1Enter
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer1EnterButtons, RDButtonState.IsDown);
		}
	}

	public bool player2Enter
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer2EnterButtons, RDButtonState.IsDown);
		}
	}

	public bool player1EnterDown
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer1EnterButtons, RDButtonState.WentDown);
		}
	}

	public bool player2EnterDown
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer2EnterButtons, RDButtonState.WentDown);
		}
	}

	public bool player1EnterUp
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer1EnterButtons, RDButtonState.WentUp);
		}
	}

	public bool player2EnterUp
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer2EnterButtons, RDButtonState.WentUp);
		}
	}

	public bool player1CancelDown
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer1CancelButtons, RDButtonState.WentDown);
		}
	}

	public bool player2CancelDown
	{
		get
		{
			return RDInput.CheckForStateInKeys(this.validPlayer2CancelButtons, RDButtonState.WentDown);
		}
	}

	private static RDJoystick _instance;

	private RDJoystick.AxisControl[] xAxisControl;

	private RDJoystick.AxisControl[] yAxisControl;

	private KeyCode[] validPlayer1EnterButtons = new KeyCode[]
	{
		(KeyCode)12288,
		KeyCode.None,
		(KeyCode)5120,
		(KeyCode)5376,
		(KeyCode)5632,
		(KeyCode)5888
	};

	/// <summary>
	/// Player 2 enter accepts buttons 0 to 3, 14 and 15 of the second joystick.
	/// </summary>
	private KeyCode[] validPlayer2EnterButtons = new KeyCode[]
	{
		KeyCode.Joystick2Button0,
		KeyCode.Joystick2Button1,
		KeyCode.Joystick2Button2,
		KeyCode.Joystick2Button3,
		KeyCode.Joystick2Button14,
		KeyCode.Joystick2Button15
	};

	private KeyCode[] validPlayer1CancelButtons = new KeyCode[]
	{
		(KeyCode)131072,
		(KeyCode)196608,
		(KeyCode)262144,
		(KeyCode)327680
	};

	private KeyCode[] validPlayer2CancelButtons = new KeyCode[]
	{
		(KeyCode)855769088,
		(KeyCode)31898342,
		(KeyCode)1707212810,
		(KeyCode)38720379
	};

	/// <summary>
	/// Edge detector on one input axis in which dead means armed. Example: with the stick at rest,
	/// dead is true; when the stick moves to 0.8, positiveTrigger returns true and sets deadSignal.
	/// LateUpdate then clears dead, so the held stick reports nothing next frame until it falls
	/// under 0.01 and Update rearms it.
	/// </summary>
	public class AxisControl
	{
		private float axis
		{
			get
			{
				return Input.GetAxis(this.axisName);
			}
		}

		public AxisControl(bool horizontalAxis, int schemeIndex)
		{
			string str = "Win";
			string str2 = horizontalAxis ? "Horizontal" : "Vertical";
			string str3 = (schemeIndex == 0) ? "L" : "R";
			// For example, a horizontal axis for scheme 0 becomes "JoyCon" + "L" + "Horizontal" +
			// "Win", which is JoyConLHorizontalWin. Input.GetAxis needs an axis of that name to
			// exist in Unity's input settings.
			this.axisName = "JoyCon" + str3 + str2 + str;
		}

		public bool negativeTrigger
		{
			get
			{
				// Reading a trigger is what consumes it: if no caller reads it, dead stays true,
				// and a held stick fires on the first later read.
				if (this.axis < -RDJoystick.AxisControl.deadCenter && this.dead)
				{
					this.deadSignal = true;
					return true;
				}
				return false;
			}
		}

		public bool positiveTrigger
		{
			get
			{
				if (this.axis > RDJoystick.AxisControl.deadCenter && this.dead)
				{
					this.deadSignal = true;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The axis is rearmed only when its magnitude is below deadCenter, so a reading of exactly
		/// 0.01 does not count as centred.
		/// </summary>
		public void Update() {
			if (!this.dead && Mathf.Abs(this.axis) < RDJoystick.AxisControl.deadCenter)
			{
				this.dead = true;
			}
		}

		public void LateUpdate() {
			if (this.deadSignal)
			{
				this.dead = false;
				this.deadSignal = false;
			}
		}

		public override string ToString()
		{
			return this.axisName + ": " + this.axis;
		}

		/// <summary>
		/// Readings strictly between -0.01 and 0.01 rearm the axis, readings beyond ±0.01 fire, and
		/// readings of exactly ±0.01 do neither.
		/// </summary>
		private const float deadCenter = 0.01f;

		private string axisName;

		public bool dead = true;

		public bool deadSignal;
	}
}
