/*
 * Callback shape used by GameMapObject.ObjectActivatesExtra: an ExtraObjects index and a spawn
 * position.
 */
using Microsoft.Xna.Framework;

namespace SilentEngine.Game_2D.Collision
{
    public delegate void Extra(int reference, Vector2 position);
}
