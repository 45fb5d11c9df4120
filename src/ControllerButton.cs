/// <summary>
/// Identifies controller buttons; MAX comes last, so its value, 16, equals the number of buttons
/// listed before it.
/// </summary>
public enum ControllerButton
{
    ButtonDown,
    ButtonRight,
    ButtonLeft,
    ButtonUp,
    ShoulderLeft,
    ShoulderRight,
    TriggerLeft, TriggerRight,
    DPadUp, DPadRight, DPadDown, DPadLeft,
    LStickButton, RStickButton,
    Select,
    Start,
    MAX
}
