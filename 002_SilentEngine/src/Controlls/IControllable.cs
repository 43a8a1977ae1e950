/*
 * Contract for objects that update themselves from one gamepad state per call.
 */
using Microsoft.Xna.Framework.Input;

namespace SilentEngine.Controlls
{
    public interface IControllable
    {
        void UpdateControlls(GamePadState padState);
    }
}
