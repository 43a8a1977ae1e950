using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SilentEngine.Menu
{
    // Yes, yes, I know! This is a very copmlex class with lots of code the coder didn't really think
    // through ;-)
    public class MenuPage
    {
        #region Attributes
        /// <summary>
        /// Background of the menu page
        /// </summary>
        private Game_2D.Sprites.Sprite _background;
        /// <summary>
        /// Buttons on that page
        /// </summary>
        private List<ButtonBase> _buttons;

        /// <summary>
        /// Cursor for the page
        /// </summary>
        private Cursor _cursor;

        /// <summary>
        /// Integer showing the current button
        /// </summary>
        private int _current;

        /// <summary>
        /// Strings on the page
        /// </summary>
        private Dictionary<Vector2, string> _string;
        #endregion

        #region Public Properties
        /// <summary>
        /// The name of the menu page
        /// </summary>
        public string Name { get; private set; }
        #endregion

        /// <summary>
        /// Constructor. Creates a new menu page without Background
        /// </summary>
        public MenuPage(string name)
        {
            Name = name;
            _buttons = new List<ButtonBase>();
            _string = new Dictionary<Vector2, string>();
        }

        /// <summary>
        /// Constructor. Creates a menu page with background, but without buttons
        /// </summary>
        public MenuPage(string name, Game_2D.Sprites.Sprite background)
            : this(name)
        {
            _background = background;
        }

        /// <summary>
        /// Constructor. Creates a menu page with background and buttons, but no cursor
        /// </summary>
        public MenuPage(string name, Game_2D.Sprites.Sprite background, List<ButtonBase> buttons)
            : this(name, background)
        {
            _buttons = buttons;
        }

        /// <summary>
        /// Constructor. Creates a menu page with background, buttons and a cursor
        /// </summary>
        public MenuPage(string name, Game_2D.Sprites.Sprite background, List<ButtonBase> buttons, Cursor cursor)
            : this(name, background, buttons)
        {
            _cursor = cursor;
        }


        #region Public Methods

        /// <summary>
        /// Adds a button to the page
        /// </summary>
        public void AddButton(ButtonBase button)
        {
            _buttons.Add(button);
            // The first button added becomes the active one, so navigation has a starting point.
            if (_buttons.Count == 1)
            {
                _buttons[0].State = EButtonState.Active;
                _current = 0;
            }
        }

        /// <summary>
        /// Removes a button from the page
        /// </summary>
        public void RemoveButton(string name)
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_buttons[i].Name == name)
                {
                    // Only the first button with the given name is removed. _current stays on its
                    // button, or on the new last one when it was the removed last button.
                    _buttons.RemoveAt(i);
                    if (_current > i || _current == _buttons.Count && _current > 0)
                        _current--;
                    return;

                }
            }
        }

        /// <summary>
        /// Returns the number of the currently active button
        /// </summary>
        public int ButtonNumber()
        {
            return _current;
        }

        /// <summary>
        /// Changes the background of the menu page
        /// </summary>
        public void ChangeBackground(Game_2D.Sprites.Sprite background)
        {
            _background = background;
        }

        /// <summary>
        /// Adds a cursor, or replaces the existing cursor for the menu page
        /// </summary>
        public void AddCursor(Cursor cursor)
        {
            _cursor = cursor;
            // Moves the new cursor to the anchor of whichever button is currently in the Active
            // state.
            SetCursor();
        }


        public void AddString(string str,Vector2 pos)
        {
            // Strings are keyed by position, so adding a second string at the same position
            // throws.
            _string.Add(pos, str);
        }
        /// <summary>
        /// Draws the background of the menu page
        /// </summary>
        public virtual void DrawBackground(SpriteBatch spriteBatch)
        {
            if (_background != null)
            {
                _background.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Draws only the buttons of the menu page
        /// </summary>
        public virtual void DrawButtons(SpriteBatch spriteBatch)
        {
            foreach (ButtonBase button in _buttons)
            {
                button.Draw(spriteBatch);
            }
            // A page built without a cursor draws none.
            if (_cursor != null)
                _cursor.Draw(spriteBatch);
        }

        public virtual void DrawStrings(SpriteBatch spriteBatch,SpriteFont font,Color color)
        {
            // The method runs its own Begin and End, so it must not be called while the sprite
            // batch is already inside a Begin.
            spriteBatch.Begin();
            foreach (KeyValuePair<Vector2, string> strings in _string)
            {
                spriteBatch.DrawString(font, strings.Value, strings.Key, color);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Moves to the button which is above the current button.
        /// </summary>
        public void Up()
        {
            DeactivateButton();
            // If no button lies straight above, dest stays 0 and the selection jumps to the first
            // button.
            int dest = 0;
            float tempDest = float.MaxValue;

            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_current != i)
                {
                    if (_buttons[_current].Position.Y > _buttons[i].Position.Y)
                    {
                        // Only buttons with exactly the same X count, so buttons in a column must
                        // line up to the pixel.
                        if (_buttons[_current].Position.X == _buttons[i].Position.X)
                        {
                            if (_buttons[_current].Position.Y - _buttons[i].Position.Y < tempDest)
                            {
                                tempDest = _buttons[_current].Position.Y - _buttons[i].Position.Y;
                                dest = i;
                            }
                        }
                    }
                }
            }
            // Up does not call SetCursor, but ActivateButton already moves the cursor for anchored
            // buttons.
            _current = dest;
            ActivateButton();
        }
        /// <summary>
        /// Moves to the button which is below the current button.
        /// </summary>
        public void Down()
        {
            DeactivateButton();
            int dest = 0;
            float tempDest = float.MaxValue;
            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_current != i)
                {
                    if (_buttons[i].Position.Y > _buttons[_current].Position.Y)
                    {
                        // Only buttons with exactly the same X count; the nearest one below wins,
                        // and the first button is used if there is none.
                        if (_buttons[i].Position.X == _buttons[_current].Position.X)
                        {
                            if (_buttons[i].Position.Y - _buttons[_current].Position.Y < tempDest)
                            {
                                tempDest = _buttons[i].Position.Y - _buttons[_current].Position.Y;
                                dest = i;
                            }
                        }
                    }
                }
            }
            _current = dest;
            ActivateButton();
            SetCursor();
            
        }

        /// <summary>
        /// Moves to the button left from the current button.
        /// </summary>
        public void Left()
        {
            DeactivateButton();
            int dest = 0;
            float tempDest = float.MaxValue;
            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_current != i)
                {
                    if (_buttons[_current].Position.X > _buttons[i].Position.X)
                    {
                        // Only buttons in the same row, with an exactly equal Y, can be reached;
                        // otherwise the selection falls back to the first button.
                        if (_buttons[_current].Position.Y == _buttons[i].Position.Y)
                        {
                            if (_buttons[_current].Position.X - _buttons[i].Position.X < tempDest)
                            {
                                tempDest = _buttons[_current].Position.X - _buttons[i].Position.X;
                                dest = i;
                            }
                        }
                    }
                }
            }
            _current = dest;
            ActivateButton();
            SetCursor();
        }

        /// <summary>
        /// Moves to the button right from the current button.
        /// </summary>
        public void Right()
        {
            DeactivateButton();
            int dest = 0;
            float tempDest = float.MaxValue;
            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_current != i)
                {
                    if (_buttons[i].Position.X > _buttons[_current].Position.X)
                    {
                        // Only buttons with exactly the same Y count; without a match the
                        // selection goes to the first button.
                        if (_buttons[i].Position.Y == _buttons[_current].Position.Y)
                        {
                            if (_buttons[i].Position.X - _buttons[_current].Position.X < tempDest)
                            {
                                tempDest = _buttons[i].Position.X - _buttons[_current].Position.X;
                                dest = i;
                            }
                        }
                    }
                }
            }
            _current = dest;
            ActivateButton();
            SetCursor();
        }

        /// <summary>
        /// Moves to the next button.
        /// </summary>
        public void Next()
        {
            DeactivateButton();
            _current++;
            // Wraps around to the first button; disabled buttons are still selected, just not
            // shown as active.
            if (_current >= _buttons.Count)
            {
                _current = 0;
            }
            ActivateButton();
            SetCursor();
        }

        /// <summary>
        /// Moves to the previous button.
        /// </summary>
        public void Back()
        {
            DeactivateButton();
            _current--;
            if (_current < 0)
            {
                // Wraps around to the last button; an empty page sets this to -1, and the next
                // access throws.
                _current = _buttons.Count - 1;
            }
            ActivateButton();
            SetCursor();
        }

        /// <summary>
        /// Moves to the first button of the page.
        /// </summary>
        public void First()
        {
            // Every enabled button is reset to Inactive, so only the first button is left Active
            // afterwards.
            foreach (ButtonBase button in _buttons)
            {
                if (button.State != EButtonState.Disabled)
                {
                    button.State = EButtonState.Inactive;
                }
                else button.State = EButtonState.Disabled;
            }
            _current = 0;
            ActivateButton();
            if (_cursor != null && _buttons[_current] is IAnchored)
            {
                // The same cursor move is already done inside ActivateButton, so this line has no
                // further effect.
                _cursor.Position = ((IAnchored)_buttons[_current]).CursorAnchor;
            }
        }

        /// <summary>
        /// Presses the button
        /// </summary>
        public void Press()
        {
            if (_buttons[_current].State != EButtonState.Disabled)
            {
                _buttons[_current].State = EButtonState.Pressed;
            }
        }

        /// <summary>
        /// Releases a pressed button
        /// </summary>
        public void Release()
        {
            if (_buttons[_current].State != EButtonState.Disabled)
            {
                _buttons[_current].State = EButtonState.Active;
            }
        }

        /// <summary>
        /// Activates the current button
        /// </summary>
        public void ActivateButton()
        {
            // A disabled button keeps its state but can still be the current button and move the
            // cursor.
            if (_buttons[_current].State != EButtonState.Disabled)
            {
                _buttons[_current].State = EButtonState.Active;
            }
            if (_cursor != null && _buttons[_current] is IAnchored)
            {
                _cursor.Position = ((IAnchored)_buttons[_current]).CursorAnchor;
            }
        }

        /// <summary>
        /// Deactivates the current button
        /// </summary>
        public void DeactivateButton()
        {
            if (_buttons[_current].State != EButtonState.Disabled)
            {
                _buttons[_current].State = EButtonState.Inactive;
            }
        }

        /// <summary>
        /// Disables the current button - It will be drawn in the disabled color.
        /// </summary>
        public void DisableButton()
        {
            _buttons[_current].State = EButtonState.Disabled;
        }

        /// <summary>
        /// Enables the current button
        /// </summary>
        public void EnableButton()
        {
            // The button is set to Inactive, not Active, even if it is the current one.
            _buttons[_current].State = EButtonState.Inactive;
        }

        /// <summary>
        /// Disables by index
        /// </summary>
        public void DisableButton(int index)
        {
            // Indexes out of range are ignored, unlike the other methods, which index _current
            // without a check.
            if (index >= 0 && index < _buttons.Count)
            {
                _buttons[index].State = EButtonState.Disabled;
            }
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Sets the cursor to active button
        /// </summary>
        private void SetCursor()
        {
            // If several buttons are Active, the cursor ends up at the last of them in list order.
            foreach (ButtonBase button in _buttons)
            {
                if (button.State == EButtonState.Active)
                {
                    if (_cursor != null && button is IAnchored)
                    {
                        _cursor.Position = ((IAnchored)button).CursorAnchor;
                    }
                }
            }

        }
        #endregion

        #region Slider Functions
        /// <summary>
        /// Checks if the current button is a Switch
        /// </summary>
        public bool IsSwitch()
        {
            // Checks the current button only; the page must contain at least one button.
            return _buttons[_current] as ISwitch != null;
        }

        /// <summary>
        /// Performs a left move if current button is a switch
        /// </summary>
        public void SwitchLeft()
        {
            if (_buttons[_current] as ISwitch != null)
            {
                ((ISwitch)_buttons[_current]).Left();
            }
        }

        /// <summary>
        /// Performs a right move if current button is a switch
        /// </summary>
        public void SwitchRight()
        {
            if (_buttons[_current] as ISwitch != null)
            {
                ((ISwitch)_buttons[_current]).Right();
            }
        }

        /// <summary>
        /// Performs a next move if current button is a switch
        /// </summary>
        public void SwitchNext()
        {
            if (_buttons[_current] as ISwitch != null)
            {
                ((ISwitch)_buttons[_current]).Next();
            }
        }

        /// <summary>
        /// Returns the active state of the switch
        /// </summary>
        public string SwitchState()
        {
            if (_buttons[_current] as ISwitch != null)
            {
                return ((ISwitch)_buttons[_current]).ActiveState();
            }
            // Null means the current button is not a switch.
            return null;
        }

        /// <summary>
        /// Returns the name of the button that is selected
        /// </summary>
        public string NameOfButton()
        {
            return _buttons[_current].Name;
        }
        #endregion


    }
}
