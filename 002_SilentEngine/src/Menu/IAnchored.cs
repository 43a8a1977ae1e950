/*
 * Contract exposing a read-write vector used as a cursor anchor.
 */
using Microsoft.Xna.Framework;

namespace SilentEngine.Menu
{
    public interface IAnchored
    {
        Vector2 CursorAnchor {get; set;}
    }
}
