using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Menu
{
    /// <summary>
    /// Provides template for StringButton and ImageButton
    /// </summary>
    public abstract class ButtonBase
    {
        #region Events
        private ButtonAction _inactive;
        private ButtonAction _active;
        private ButtonAction _pressed;
        private ButtonAction _disabled;

        /// <summary>
        /// Is called when button is changed to inactive
        /// </summary>
        public event ButtonAction Inactive { add { _inactive += value; } remove { _inactive -= value; } }

        /// <summary>
        /// Is called when button is changed to active
        /// </summary>
        public event ButtonAction Active { add { _active += value; } remove { _active -= value; } }

        /// <summary>
        /// Is called when button is changed to pressed
        /// </summary>
        public event ButtonAction Pressed { add { _pressed += value; } remove { _pressed -= value; } }

        /// <summary>
        /// Is called when button is changed to disabled
        /// </summary>
        public event ButtonAction Disabled { add { _disabled += value; } remove { _disabled -= value; } }
        #endregion

        /// <summary>
        /// Name of the button
        /// </summary>
        public string Name { get; set; }

        private EButtonState _state;
        /// <summary>
        /// State of the button
        /// </summary>
        public EButtonState State
        {
            get { return _state; }
            set
            {
                // The state is stored before the handler runs, so handlers read the new State.
                _state = value;
                // Every assignment fires its handler, even when the state is unchanged.
                switch (_state)
                {
                    case EButtonState.Inactive:
                        if (_inactive != null) _inactive(this.Name);
                        break;
                    case EButtonState.Active:
                        if (_active != null) _active(this.Name);
                        break;
                    case EButtonState.Pressed:
                        if (_pressed != null) _pressed(this.Name);
                        break;
                    case EButtonState.Disabled:
                        if (_disabled != null) _disabled(this.Name);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="name">Name of button</param>
        /// <param name="position">Position of the button</param>
        public ButtonBase(string name, Vector2 position)
        {
            Name = name;
            // Set through the field, so no Inactive event fires on construction.
            _state = EButtonState.Inactive;
            Position = position;

        }

        /// <summary>
        /// Position of button
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// Draws the button to the screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch used for drawing</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Each state maps to its own drawing method; an unknown value draws nothing.
            switch (_state)
            {
                case EButtonState.Inactive:
                    DrawInactive(spriteBatch);
                    break;
                case EButtonState.Active:
                    DrawActive(spriteBatch);
                    break;
                case EButtonState.Pressed:
                    DrawPressed(spriteBatch);
                    break;
                case EButtonState.Disabled:
                    DrawDisabled(spriteBatch);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Will draw button to the screen in inactive state
        /// </summary>
        /// <param name="spriteBatch">Sprite batch used for drawing</param>
        protected abstract void DrawInactive(SpriteBatch spriteBatch);

        /// <summary>
        /// Will draw button to the screen in active state
        /// </summary>
        /// <param name="spriteBatch">Sprite batch used for drawing</param>
        protected abstract void DrawActive(SpriteBatch spriteBatch);

        /// <summary>
        /// Will draw button to the screen in pressed state
        /// </summary>
        /// <param name="spriteBatch">Sprite batch used for drawing</param>
        protected abstract void DrawPressed(SpriteBatch spriteBatch);

        /// <summary>
        /// Will draw button to the screen in disabled state
        /// </summary>
        /// <param name="spriteBatch">Sprite batch used for drawing</param>
        protected abstract void DrawDisabled(SpriteBatch spriteBatch);
    }
}
