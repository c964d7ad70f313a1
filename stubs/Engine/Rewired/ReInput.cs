// Stand-in for Rewired's input manager (ReInput, Controller, ControllerType): the machine has a keyboard only, no gamepad, so the last active controller is always the keyboard.
namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
		Custom
	}

	public class Controller
	{
		public ControllerType type;
	}

	public class ControllerHelper
	{
		readonly Controller keyboard = new Controller { type = ControllerType.Keyboard };

		public Controller GetLastActiveController() => keyboard;
	}

	public static class ReInput
	{
		public static readonly ControllerHelper controllers = new ControllerHelper();
	}
}
