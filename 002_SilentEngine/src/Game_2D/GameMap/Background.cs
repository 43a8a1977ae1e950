using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Game_2D.GameMap
{
    /// <summary>
    /// The layers of a map. Layers below MainLayer are drawn behind the objects, layers above it
    /// in front of them.
    /// </summary>
    public class Background
    {
        private MovingSpriteArray[] _Layers;
        private int _X, _Y;

        public Background(MovingSpriteArray[] layers)
        {
            _Layers = layers;
        }

        public MovingSpriteArray this[int index]
        {
            get { return _Layers[index]; }
        }

        /// <summary>
        /// Index of the layer the characters stand on
        /// </summary>
        public int MainLayer { get; set; }

        /// <summary>
        /// Width of the main layer
        /// </summary>
        public int Width
        {
            get { return _Layers[MainLayer].Width; }
        }

        /// <summary>
        /// Moving the background moves each layer by the change times its own speed. Each layer
        /// takes the difference of its scaled positions, so no fraction is lost over many steps.
        /// </summary>
        public int X
        {
            get { return _X; }
            set
            {
                foreach (MovingSpriteArray layer in _Layers)
                    layer.X += (int)(value * layer.HorizontalSpeed) - (int)(_X * layer.HorizontalSpeed);
                _X = value;
            }
        }

        public int Y
        {
            get { return _Y; }
            set
            {
                foreach (MovingSpriteArray layer in _Layers)
                    layer.Y += (int)(value * layer.VerticalSpeed) - (int)(_Y * layer.VerticalSpeed);
                _Y = value;
            }
        }

        public void DrawBackground(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < MainLayer; i++)
                _Layers[i].Draw(spriteBatch);
        }

        public void DrawMainLayer(SpriteBatch spriteBatch)
        {
            _Layers[MainLayer].Draw(spriteBatch);
        }

        public void DrawForeground(SpriteBatch spriteBatch)
        {
            for (int i = MainLayer + 1; i < _Layers.Length; i++)
                _Layers[i].Draw(spriteBatch);
        }
    }
}
