/*
 * Internal contract for something with integer position and size, write-only scale factors, a tint
 * color and an alpha value.
 */
using Microsoft.Xna.Framework;

namespace SilentEngine.Game_2D
{
    internal interface IDrawable
    {
        int X { get; set; }

        int Y { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        float ScaleX { set; }

        float ScaleY { set; }

        Color ColorFilter { get; set; }

        float Alpha { get; set; }
    }
}
