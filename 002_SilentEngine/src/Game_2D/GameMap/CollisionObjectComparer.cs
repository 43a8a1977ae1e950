using System.Collections.Generic;
using SilentEngine.Game_2D.Collision;

namespace SilentEngine.Game_2D.GameMap
{
    /// <summary>
    /// Orders objects from the back of the field to the front: by the bottom of their collision
    /// bounds, then by X.
    /// </summary>
    public class CollisionObjectComparer : IComparer<ExtendedCollisionObject>
    {
        public int Compare(ExtendedCollisionObject a, ExtendedCollisionObject b)
        {
            int result = a.MaxVerticalCollision.CompareTo(b.MaxVerticalCollision);
            return result != 0 ? result : a.X.CompareTo(b.X);
        }
    }
}
