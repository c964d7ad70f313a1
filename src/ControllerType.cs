/// <summary>
/// Seven controller kinds; None sits at 4, between Xbox and SonyDualsense.
/// </summary>
public enum ControllerType
{
    Keyboard,
    SonyDualshock,
    Nintendo,
    Xbox,
    None,
    SonyDualsense,
    Steam
}
