// Stand-in for the InControl input library: the active device is a plain object whose stick and
// buttons the host (the example or a test) sets. The gamepad itself is not rebuilt.
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		public static InputDevice ActiveDevice { get; set; } = new InputDevice();
	}

	public class InputDevice
	{
		public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();
		public readonly InputControl Action1 = new InputControl();
		public readonly InputControl LeftTrigger = new InputControl();
		public readonly InputControl RightTrigger = new InputControl();

		public float LeftStickX { get { return LeftStick.Value.x; } }
		public float LeftStickY { get { return LeftStick.Value.y; } }
	}

	public class TwoAxisInputControl
	{
		public Vector2 Value;
	}

	public class InputControl
	{
		public bool IsPressed;

		public static explicit operator bool(InputControl control)
		{
			return control.IsPressed;
		}
	}
}
