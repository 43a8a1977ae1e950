/*
 * Declares a callback type that receives a name string and returns nothing.
 */
using Microsoft.Xna.Framework;

namespace SilentEngine.Menu
{
    public delegate void ButtonAction(string name);
}
