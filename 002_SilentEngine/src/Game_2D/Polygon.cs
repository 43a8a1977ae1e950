using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SilentEngine.Game_2D
{
    /// <summary>
    /// A closed polygon used as collision bounds. An empty corner list contains no point.
    /// </summary>
    public class Polygon
    {
        private Vector2[] _Corners;

        public Polygon(Vector2[] corners)
        {
            // The corners are copied, so scrolling never moves the caller's array.
            _Corners = (Vector2[])corners.Clone();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public Polygon(Polygon polygon)
            : this(polygon._Corners)
        {
        }

        public IEnumerable<Vector2> Corners
        {
            get { return _Corners; }
        }

        public object Clone()
        {
            return new Polygon(this);
        }

        public void ScrollX(int x)
        {
            for (int i = 0; i < _Corners.Length; i++)
                _Corners[i].X += x;
        }

        public void ScrollY(int y)
        {
            for (int i = 0; i < _Corners.Length; i++)
                _Corners[i].Y += y;
        }

        public bool Contains(int x, int y)
        {
            return Contains(new Vector2(x, y));
        }

        /// <summary>
        /// Even-odd test: a ray from the point crosses the outline an odd number of times when
        /// the point is inside.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = _Corners.Length - 1; i < _Corners.Length; j = i++)
            {
                if ((_Corners[i].Y > point.Y) != (_Corners[j].Y > point.Y) &&
                    point.X < (_Corners[j].X - _Corners[i].X) * (point.Y - _Corners[i].Y) / (_Corners[j].Y - _Corners[i].Y) + _Corners[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
