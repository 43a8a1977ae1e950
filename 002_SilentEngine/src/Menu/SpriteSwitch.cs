using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
 

namespace SilentEngine.Menu
{
    /// <summary>
    /// A SpriteSwitch is a switch for that can visualize a non-discrete state as a bar (the best you
    /// can find on PC: The Sound Setting sliders). This version uses sprites for switch and bar.
    /// Make sure that the bar is as long as you wish for the complete slider.
    /// </summary>
    public class SpriteSwitch : StringButton,ISwitch
    {
        #region Attributes
        /// <summary>
        /// Number slots in the bar (if you want it to be 10%, make it 10)
        /// </summary>
        int _scale;

        /// <summary>
        /// Where the slider is right now!
        /// </summary>
        int _active;

        /// <summary>
        /// Offset of the bar to the label of the button
        /// </summary>
        Vector2 _offsetStates;

        /// <summary>
        /// The bar
        /// </summary>
        Game_2D.Sprites.Sprite _bar;

        /// <summary>
        /// The switch-icon
        /// </summary>
        Game_2D.Sprites.Sprite _switchIcon;

        /// <summary>
        /// Determines if the bar is repeating in itself
        /// (usefull when working with smaller switches)
        /// </summary>
        bool _repeat;
        #endregion

        #region Public Event Delegates
        /// <summary>
        /// Event for the switch - if you want to know about a state change
        /// </summary>
        public event StateChanged StateChangedEvent;
        #endregion

        #region Constructor
        public SpriteSwitch(string name, Vector2 position, SpriteFont font, string label, Vector2 offsetStates,
                 Game_2D.Sprites.Sprite bar, Game_2D.Sprites.Sprite switchIcon, int scale, int active,bool repeatingBar)
            : base(name, position, font, label)
        {
            _offsetStates = offsetStates;
            _scale = scale;
            _bar = bar;
            _switchIcon = switchIcon;
            _repeat = repeatingBar;
            
            // An out-of-range starting value falls back to 0; the top is scale - 1, or scale
            // (every slot filled) for a repeating bar. Negative values are not caught.
            if (active < scale || repeatingBar && active == scale)
            {
                _active = active;
            }
            else
            {
                _active = 0;
            }
        }
        #endregion
        #region protected Methods - Override the draw methods to show a bar
        protected override void DrawInactive(SpriteBatch spriteBatch)
        {
            base.DrawInactive(spriteBatch);
            DrawStates(spriteBatch);

        }

        protected override void DrawActive(SpriteBatch spriteBatch)
        {
            base.DrawActive(spriteBatch);
            DrawStates(spriteBatch);
        }

        protected override void DrawPressed(SpriteBatch spriteBatch)
        {
            base.DrawPressed(spriteBatch);
            DrawStates(spriteBatch);
        }

        protected override void DrawDisabled(SpriteBatch spriteBatch)
        {
            base.DrawDisabled(spriteBatch);
            DrawStates(spriteBatch);
        }

        /// <summary>
        /// private member function to draw the bar of the switch/slider
        /// </summary>
        private void DrawStates(SpriteBatch spriteBatch)
        {
            Vector2 pos = _offsetStates + Position;
            // The bar starts right after the measured label text, plus the offset.
            pos.X += _font.MeasureString(_label).X;
            if (!_repeat)
            {
                _bar.Draw(spriteBatch, (int)pos.X, (int)pos.Y);
            }
            else
            {
                for (int i = 0; i < _scale; i++)
                {
                    // In repeat mode, the bar pieces fill the slots from _active to the end and
                    // the icons fill the slots before it, so the icons show the filled part.
                    if (i > _active - 1)
                    {
                        _bar.Draw(spriteBatch, (int)pos.X + _bar.Width * i, (int)pos.Y);
                    }
                }
            }

            if (!_repeat)
            {
                // The slot width uses integer division; for example, a bar of 100 with a scale of
                // 3 gives 33 per step.
                _switchIcon.Draw(spriteBatch, (int)pos.X + (_bar.Width / _scale) * _active, (int)pos.Y);
            }
            else
            {
                for (int i = 0; i < _scale; i++)
                {
                    if (i <= _active - 1)
                    {
                        _switchIcon.Draw(spriteBatch, (int)pos.X + _switchIcon.Width * i, (int)pos.Y);
                    }
                }
            }
        }
        #endregion
        #region Public Methods to allow interaction with the switch
        public string ActiveState()
        {
            return _active.ToString();
        }

        public void Left()
        {
            if (_active > 0)
            {
                _active--;
                if (StateChangedEvent != null)
                {
                    StateChangedEvent(Name, _active.ToString ());
                }
            }
        }

        public void Right()
        {
            if (!_repeat)
            {
                // Without repeat, the highest value is _scale - 1; with repeat it is _scale,
                // meaning every slot is filled.
                if (_active < (_scale - 1))
                {
                    _active++;
                    if (StateChangedEvent != null)
                    {
                        StateChangedEvent(Name, _active.ToString());
                    }
                }
            }
            else
                if (_active < (_scale))
                {
                    _active++;
                    if (StateChangedEvent != null)
                    {
                        StateChangedEvent(Name, _active.ToString());
                    }
                }
        }

        public void Next()
        {
            // Next counts up until the top, then starts again from the lowest state.
            if (!_repeat && _active < (_scale - 1))
            {
                _active++;

                if (StateChangedEvent != null)
                {
                    StateChangedEvent(Name, _active.ToString());
                    // The return is only reached when a handler is attached; without one, control
                    // still leaves through the if-else chain.
                    return;
                }
            }
            else if (_repeat && _active < (_scale))
            {
                _active++;
                if (StateChangedEvent != null)
                {
                    StateChangedEvent(Name, _active.ToString());
                    return;
                }
            }
            else if(_active > 0)
            {
                _active = 0;
                if (StateChangedEvent != null)
                {
                    StateChangedEvent(Name, _active.ToString());
                }
            }
        }

        #endregion

        #region Interface Implementation
        public string[] States { get; set; }
        #endregion
    }
}
