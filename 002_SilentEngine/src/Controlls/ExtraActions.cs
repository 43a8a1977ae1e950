/*
 * Declares a callback type that receives a player index and returns nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SilentEngine.Controlls
{
    public delegate void PressedStart(PlayerIndex pIndex);
}
