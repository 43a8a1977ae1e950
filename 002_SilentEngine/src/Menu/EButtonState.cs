/*
 * Enumerates four button states: inactive, active, pressed and disabled.
 */
namespace SilentEngine.Menu
{
    public enum EButtonState
    {
        Inactive,
        Active,
        Pressed,
        Disabled
    }
}
