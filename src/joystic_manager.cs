using UnityEngine;

public class joystic_manager : MonoBehaviour
{
	public InputType ball_input = InputType.LeftStick;
	public InputType cam_input = InputType.RightStick;
	public JoysticButtons zoom_in = JoysticButtons.Y;
	public JoysticButtons zoom_out = JoysticButtons.B;

	// Input axis names of the left stick, the right stick and the d-pad, in InputType order.
	string[] x_axes = { "Left Stick X", "Right Stick X", "DPad X" };
	string[] y_axes = { "Left Stick Y", "Right Stick Y", "DPad Y" };

	// Joystick button of each JoysticButtons: Y, B, X, RB, LB, LT, RT.
	KeyCode[] buttons = { KeyCode.JoystickButton3, KeyCode.JoystickButton1, KeyCode.JoystickButton2, KeyCode.JoystickButton5,
		KeyCode.JoystickButton4, KeyCode.JoystickButton6, KeyCode.JoystickButton7 };

	public Vector2 GetAxis(InputType t)
	{
		// A choice past the last InputType reads no input.
		if ((int)t >= x_axes.Length)
			return Vector2.zero;
		return new Vector2(Input.GetAxis(x_axes[(int)t]), Input.GetAxis(y_axes[(int)t]));
	}

	public bool GetButton(JoysticButtons b)
	{
		return Input.GetKey(buttons[(int)b]);
	}
}
