/// <summary>
/// The on-screen control type chosen in the options.
/// </summary>
public enum JoyType
{
    Joystick,
    Buttons
}
