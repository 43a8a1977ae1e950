/*
 * Each value is a distinct power of two, so groups of gamepad inputs can be combined bitwise.
 */
namespace SilentEngine.Controlls
{
    public enum EGamePad
    {
        ControllButtons = 1,
        Buttons = 2,
        Shoulder = 4,
        Trigger = 8,
        LThumbStick = 16,
        RThumbStick = 32,
        DPad = 64,
    }
}
