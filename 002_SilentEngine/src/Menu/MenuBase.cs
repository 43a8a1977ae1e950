using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SilentEngine.Controlls;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Menu
{
    /// <summary>
    /// The base for every mneu.
    /// </summary>
    public abstract class MenuBase : IControllable
    {
        /// <summary>
        /// A list whith all of the menu's pages
        /// </summary>
        protected List<MenuPage> _pages;

        /// <summary>
        /// Saves wich page follows wich
        /// </summary>
        protected Dictionary<string, string> _links;

        /// <summary>
        /// All of the pictures on the menu will be drawn even when switching pages
        /// </summary>
        protected Dictionary<Sprite, Vector2> _pictures;

        /// <summary>
        /// How pictures are scrolled in while switching pages
        /// </summary>
        protected Dictionary<string, Dictionary<Sprite,Vector2>> _pictureScrollIn;

        /// <summary>
        /// Saves the page which is displayed atcually
        /// </summary>
        protected int _activePage;

        /// <summary>
        /// Saves the last page before the atual one
        /// </summary>
        protected int _lastPage;

        /// <summary>
        /// The player number wich can controll this menu
        /// </summary>
        protected PlayerIndex _playerIndex;

        /// <summary>
        /// Saves for how much time the last time has elapsed
        /// </summary>
        protected float _elapsed;

        /// <summary>
        /// The time wich has elapsed by scrolling pictures in
        /// </summary>
        protected float _scrollInElapsed;

        /// <summary>
        /// The time wich has elapsed by scrolling pictures out
        /// </summary>
        protected float _scrollOutElapsed;

        #region Properties

        /// <summary>
        /// Time pictures shall be needed to be scrolled in
        /// </summary>
        public float ScrollTime { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor for menus. All values have to be set.
        /// </summary>
        /// <param name="whoGotControll">The player witch can controll this menu</param>
        public MenuBase(PlayerIndex whoGotControll)
        {
            // Registers with the input device before the page list exists, so input arriving right
            // away would find no pages.
            _playerIndex = whoGotControll;
            ListenControlls();
            _pages = new List<MenuPage>();
            _links = new Dictionary<string,string>();
            _pictures = new Dictionary<Sprite,Vector2>();
            _activePage = 0;

            _pictureScrollIn = new Dictionary<string, Dictionary<Sprite, Vector2>>();
            ScrollTime = 2f;
            // Starting at ScrollTime puts the pictures at their full offset, from where they slide
            // toward their resting positions.
            _scrollInElapsed = ScrollTime;
        }

        /// <summary>
        /// Constructor for menus. Takes a list of menu-pages
        /// </summary>
        /// <param name="pages">The page list to use</param>
        public MenuBase(PlayerIndex whoGotControll, List<MenuPage> pages) : this(whoGotControll)
        {
            _pages = pages;
            _activePage = 0;
            _lastPage = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reacts on the state of the controlling game pad
        /// </summary>
        /// <param name="padState">The current state of the game pad</param>
        public abstract void UpdateControlls(GamePadState padState);

        /// <summary>
        /// Draws the active page with its pictures and buttons
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Update time wich is needed for controlling picture scroll in animations
            _elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Wraps every half second. It is not read anywhere in this class.
            if (_elapsed > .5f)
            {
                _elapsed -= .5f;
            }

            // Draw active Background (Draw it separed to ensure, that they wont be overdrawn)
            _pages[_activePage].DrawBackground(spriteBatch);

            // Draw pictures
            foreach (KeyValuePair<Sprite, Vector2> sprite in _pictures)
            {
                // Pictures belonging to the active page move from position plus offset toward
                // position as _scrollInElapsed counts down from ScrollTime to 0. With an offset of
                // 200 and 1 s of 2 s left, they are drawn 100 pixels out.
                if (_pictureScrollIn.ContainsKey(_pages[_activePage].Name) &&
                    _pictureScrollIn[_pages[_activePage].Name].Keys.Contains(sprite.Key))
                {
                    sprite.Key.Draw(spriteBatch, (int)sprite.Value.X + (int)(_pictureScrollIn[_pages[_activePage].Name][sprite.Key].X * (_scrollInElapsed / ScrollTime)),
                        (int)sprite.Value.Y + (int)(_pictureScrollIn[_pages[_activePage].Name][sprite.Key].Y * (_scrollInElapsed / ScrollTime)));
                }
                else if (_pictureScrollIn.ContainsKey(_pages[_lastPage].Name) &&
                         _pictureScrollIn[_pages[_lastPage].Name].Keys.Contains
                             (sprite.Key))
                {
                    // A picture with a zero offset on the previous page would stay put, so it is
                    // hidden instead of being left on screen.
                    if (_pictureScrollIn[_pages[_lastPage].Name][sprite.Key].X != 0 ||
                        _pictureScrollIn[_pages[_lastPage].Name][sprite.Key].Y != 0)
                    {
                        sprite.Key.Draw(spriteBatch, (int)sprite.Value.X + (int)(_pictureScrollIn[_pages[_lastPage].Name][sprite.Key].X * (_scrollOutElapsed / ScrollTime)),
                        (int)sprite.Value.Y + (int)(_pictureScrollIn[_pages[_lastPage].Name][sprite.Key].Y * (_scrollOutElapsed / ScrollTime)));
                    }
                }
            }

            // If no scroll ins were defined draw it now
            if (!_pictureScrollIn.ContainsKey(_pages[_activePage].Name) && !_pictureScrollIn.ContainsKey(_pages[_lastPage].Name))
            {
                _pages[_activePage].DrawButtons(spriteBatch);
            }
            else if (_scrollInElapsed <= 0) // else wait until scroll in is finished
            {
                _pages[_activePage].DrawButtons(spriteBatch);
            }

            if (_scrollInElapsed > 0)
            {
                _scrollInElapsed -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else if(_scrollInElapsed < 0)
            {
                // Clamps to exactly 0 so that the equality checks and the interpolation factor
                // stay in the range 0..1.
                _scrollInElapsed = 0;
            }

            if (_scrollOutElapsed < ScrollTime)
            {
                _scrollOutElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else if(_scrollOutElapsed > ScrollTime)
            {
                // Clamps the scroll-out factor at 1 so that pictures stop at their full offset.
                _scrollOutElapsed = ScrollTime;
            }
        }

        /// <summary>
        /// Adds a single page to the menu
        /// </summary>
        /// <param name="page">The page to add</param>
        public void AddMenuPage(MenuPage page)
        {
            // Add only valid pages
            if(page != null)
            {
                _pages.Add(page);
            }
        }

        /// <summary>
        /// Removes a wanted page from the menu
        /// </summary>
        /// <param name="name"></param>
        public void RemoveMenuPage(string name)
        {
            // First look for the page
            int index = SearchMenuPageByName(name);

            if (index != -1)
            {
                // Removing a page shifts the indices after it, so _activePage and _lastPage move
                // with their pages; a removed last page is replaced by the active one.
                _pages.RemoveAt(index);

                if (_activePage == index)
                {
                    _activePage = 0;
                }
                else if (_activePage > index)
                {
                    _activePage--;
                }

                if (_lastPage == index)
                {
                    _lastPage = _activePage;
                }
                else if (_lastPage > index)
                {
                    _lastPage--;
                }
            }
        }

        /// <summary>
        /// Adds a picture to the menu on a given position
        /// </summary>
        /// <param name="picture">The sprite which shall be drawn</param>
        /// <param name="position">The position where it shall be drawn</param>
        public void AddPicture(string menu, Sprite picture, Vector2 position, Vector2 offset)
        {
            // Each sprite may be added only once: a second Add throws, even for a different menu.
            _pictures.Add(picture, position);

            if (!_pictureScrollIn.ContainsKey(menu))
            {
                _pictureScrollIn.Add(menu, new Dictionary<Sprite, Vector2>());
            }

            _pictureScrollIn[menu].Add(picture, offset);
        }

        /// <summary>
        /// Removes a picture
        /// </summary>
        /// <param name="sprite">The sprite shall be removed</param>
        public void RemovePicture(Sprite sprite)
        {
            // Remove it completely
            if (_pictures.ContainsKey(sprite))
                _pictures.Remove(sprite);

            // A sprite is removed at most once per menu. The break leaves the loop straight after
            // the change, before the enumerator is advanced again.
            foreach (var menu in _pictureScrollIn)
            {
                foreach (var picture in menu.Value)
                {
                    if (picture.Key.Equals(sprite))
                    {
                        _pictureScrollIn[menu.Key].Remove(sprite);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Links two menupages with a button
        /// </summary>
        /// <param name="name1">Name of the menu which shall get a button issue</param>
        /// <param name="name2">Name of the buttonframe which will be shown after the buttonpressed</param>
        /// <param name="button">The button which will be the issue</param>
        public void LinkMenuPage(string name1, string name2, ButtonBase button)
        {
            // Search MenuPages and do nothing if one of them doean't exist
            int index1 = SearchMenuPageByName(name1);
            int index2 = SearchMenuPageByName(name2);

            // Both page names have to exist. Reusing a button name throws in _links.Add before the
            // button is added and subscribed.
            if (index1 != -1 && index2 != -1)
            {
                _links.Add(button.Name, name2);
                _pages[index1].AddButton(button);
                button.Pressed += SwitchPage;
            }
        }

        /// <summary>
        /// Switches the page by button press.
        /// </summary>
        /// <param name="buttonName">String wich tells the method wich page to search</param>
        protected virtual void SwitchPage(string buttonName)
        {
            // Search Page
            int index = SearchMenuPageByName(_links[buttonName]);

            // Switch page
            _lastPage = _activePage;
            _activePage = index;
            // Restarts both clocks so that the new page scrolls in while the old page's pictures
            // scroll out.
            _scrollInElapsed = ScrollTime;
            _scrollOutElapsed = 0f;

            _pages[_lastPage].Release();    // Let last page be forgotten
            _pages[_activePage].First();    // Select first element as the elected one
        }

        /// <summary>
        /// Switches the page by giving the Name of the adressed menu
        /// </summary>
        /// <param name="pageName">The string with wich the targeted page ist adressed</param>
        public virtual void SwitchPage(string pageName, string nullIt)
        {
            // Search Page
            int index = SearchMenuPageByName(pageName);

            // Switch page
            _lastPage = _activePage;
            _activePage = index;
            _scrollInElapsed = ScrollTime;
            _scrollOutElapsed = 0f;

            _pages[_lastPage].Release();    // Let last page be forgotten
            _pages[_activePage].First();    // Select first element as the elected one
        }

        /// <summary>
        /// Searches a MenuPage by given name
        /// </summary>
        /// <param name="name">The name of the page</param>
        /// <returns>Inf -1 if not found, else its index</returns>
        protected int SearchMenuPageByName(string name)
        {
            // Uses the first match, so when names are duplicated the later pages can never be
            // reached by name.
            for (int index = 0; index < _pages.Count; index++)
            {
                if (_pages[index].Name == name)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Adds this menus to gamePadDevice so it will be controlled
        /// </summary>
        public void ListenControlls()
        {
            GamePadDevice.Listen(this, _playerIndex);
        }

        /// <summary>
        /// Removes this menus from gamePadDevice so it will be discarded controlled
        /// </summary>
        public void DiscardControlls()
        {
            GamePadDevice.Discard(this, _playerIndex);
        }
        #endregion
    }
}
