/*
 * Runs one level of a side-scrolling run on top of BaseGameAdministration, using a state machine
 * that moves from None to Start, Run, End and Options (or Pause). Update first freezes the
 * character in its start animation and counts down four seconds, which Draw shows as 3, 2, 1 and
 * then START. Each Run frame then recycles or removes collision objects that scrolled off screen
 * and checks whether the character passed the finishing object. Maps whose name contains "Wrong
 * Turn" run mirrored: the finish is the leftmost object, objects leave past x = 1280 and speed is
 * raised instead of lowered. Finishing or defeat reports a distance score through FinishedGame and
 * opens the in-game menu, whose Exit, Restart, Resume and Next callbacks come back here and are
 * forwarded as this class's events. _elapsed is shared by the countdown, the defeat delay and the
 * end delay, so it is reset when the state moves from Start to Run and from Run to End.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SilentEngine.Sound;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Game_2D.Collision;
using SilentEngine.Game_2D;
#endregion

namespace Football
{
    public class GameAdministration : BaseGameAdministration
    {
        private InGameMenu _menu;
        /// <summary>
        /// Survival recycles objects, loops the background and never ends at the finishing object.
        /// Saison adds the life bonus to the final score.
        /// </summary>
        private GameMode _gameMode;
        /// <summary>
        /// _lastGameState holds the state that ShowOptions saves and Resume restores.
        /// </summary>
        private GameState _gameState, _lastGameState;
        /// <summary>
        /// The finishing object. On normal maps it has the rightmost right edge; on "Wrong Turn"
        /// maps it has the leftmost. In Survival it is also the anchor that recycled objects are
        /// placed from.
        /// </summary>
        private CollisionObject _lastObject;

        private float _elapsed;
        /// <summary>
        /// The countdown lasts four seconds: Draw shows 3, 2 and 1 for the first three seconds and
        /// START for the last one.
        /// </summary>
        private const float _waitTime = 4f;

        private SpriteFont _font;
        private PlayerIndex _playerIndex;

        public event GameInitEvent Initialized;
        public event GameFinEvent FinishedGame;
        public event GameEvent BackToMain, Restart, Next, Exit;

        public bool InOptions { get; private set; }
        public GameState State { get { return this._gameState; } }
        /// <summary>
        /// When this is non-null, the finished page shows the 5-coin line and the unlocked item.
        /// </summary>
        public string Unlocked { get; set; }
        /// <summary>
        /// This shows the 15-coin line on the finished page, but only when Unlocked is null.
        /// </summary>
        public bool TouchDownCoins { get; set; }

        /// <summary>
        /// The menu callbacks are wired to the private forwarders below. The state starts at None,
        /// so the first Update does the start setup.
        /// </summary>
        public GameAdministration(Game game, string gameMapName, string characterName, Character.CharacterInformation info, GameMode mode, PlayerIndex player, bool lastMap)
            : base(game, gameMapName, characterName, info)
        {
            this._gameMode = mode;
            this._font = base.Game.Content.Load<SpriteFont>(@"Font\BigCrystalFont");

            this._menu = new InGameMenu(game, player, lastMap);
            this._menu.Exit += new GameEvent(Exiting);
            this._menu.Restart += new GameEvent(Restarting);
            this._menu.Resume += new GameEvent(Resume);
            this._menu.Next += new GameEvent(NextLevel);

            this._lastGameState = GameState.None;
            this._gameState = GameState.None;

            this._playerIndex = player;
        }

        #region Overrides

        /// <summary>
        /// _gameMap is read only after base.Initialize. The collision list must not be empty, or
        /// the index Count - 1 throws, and every element must cast to ExtendedCollisionObject or
        /// the loops throw. Example: right edges at 500, 900 and 700 make the object ending at 900
        /// the finish, or the one ending at 500 on a "Wrong Turn" map.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this._elapsed = 0f;

            this._lastObject = _gameMap.CollisionObjects[_gameMap.CollisionObjects.Count - 1];

            if (!_mapName.Contains("Wrong Turn"))
            {
                foreach (ExtendedCollisionObject col in _gameMap.CollisionObjects)
                {
                    if (col.X + col.Sprite.Width > _lastObject.X + _lastObject.Sprite.Width)
                    {
                        _lastObject = col;
                    }
                }
            }
            else
            {
                foreach (ExtendedCollisionObject col in _gameMap.CollisionObjects)
                {
                        if(col.X+ col.Sprite.Width < _lastObject.X + _lastObject.Sprite.Width)  
                        {
                            _lastObject = col;
                        }
                }
            }

            this.TranslateBackground();

            // Initialized is raised only after the finishing object has been chosen.
            if (Initialized != null)
            {
                Initialized();
            }
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // The None state lasts a single frame. It locks the start animation, disables
            // movement, runs base.Update once and then moves on to Start.
            if (_gameState == GameState.None)
            {
                this._character.SetAnimation(this._character.StartSequenz);
                this._character.LockAnimation();

                this._character.EnableMovement = false;
                this._enableMovement = false;

                base.Update(gameTime);

                this._gameState = GameState.Start;
                return;
            }
            // base.Update is not called during the countdown; only the character animates. Once
            // more than four seconds have passed, movement is enabled and Run begins with _elapsed
            // back at 0.
            if (_gameState == GameState.Start)
            {
                this._elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (this._elapsed <= _waitTime)
                {
                    this._character.Update(gameTime);
                }
                else
                {
                    this._character.UnlockAnimation();
                    this._character.EnableMovement = true;

                    this._enableMovement = true;

                    this._gameState = GameState.Run;
                    this._elapsed = 0f;
                }
                return;
            }
            if (_gameState == GameState.Run)
            {
                if (!_mapName.Contains("Wrong Turn"))
                {
                    this.GameAdmin();
                }
                else
                {
                    this.InverseGameAdmin();
                }

                // After a defeat the menu opens 2 seconds later, and only if BackToMain has a
                // subscriber. ShowOptions switches the state to Options, so this branch stops
                // running.
                if (this._character.IsDefeated)
                {
                    if (this.BackToMain != null)
                    {
                        this._elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (this._elapsed > 2f)
                        {
                            this.ShowOptions();
                        }
                    }
                }

                base.Update(gameTime);
                return;
            }
            if (_gameState == GameState.End)
            {
                // On the first End frame _enableMovement is still true from Run, so the score is
                // reported exactly once. Movement is then cleared below.
                if (this._enableMovement)
                {
                    FXPlayer.Pitch = 0f;

                    // Life bonus is 3 for three or more lives left, 2 for two lives and 1
                    // otherwise. It is added only in Saison mode.
                    int bonus = 1;
                    if (this._character.Lives >= 3)
                    {
                        bonus = 3;
                    }
                    else if (this._character.Lives == 2)
                    {
                        bonus = 2;
                    }

                    int distanceBonus;
                    // The distance score is always positive: ten times the absolute value of
                    // (AbsoluteX + character X). For example, AbsoluteX = -500 and X = 200 give
                    // 3000.
                    if (this.AbsoluteX + this._character.X < 0)
                    {
                        distanceBonus = -(this.AbsoluteX + this._character.X) * 10;
                    }
                    else
                    {
                        distanceBonus = (this.AbsoluteX + this._character.X) * 10;
                    }

                    // Example in Saison mode: 2 lives and a distance score of 3000 report 3002.
                    // Other modes report only 3000.
                    if (this._gameMode == GameMode.Saison)
                    {
                        this.FinishedGame(bonus + distanceBonus);
                    }
                    else
                    {
                        this.FinishedGame(distanceBonus);
                    }
                }

                this._character.Update(gameTime);
                this._enableMovement = false;

                this._elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Two seconds after finishing, the menu opens. The state then becomes Options,
                // which ends these End updates.
                if (this._elapsed >= 2f && this.FinishedGame != null)
                {
                    this.ShowOptions();
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// An object whose right edge is left of x = 0 has left the screen. In Survival, objects
        /// whose Type does not contain "Extra" are moved back into play with ReInitialize, starting
        /// from the finishing object's X. Speed.X drops by 1 each time the finishing object itself
        /// is recycled. In every other case the object is removed.
        /// </summary>
        private void GameAdmin()
        {
            for (int i = 0; i < _gameMap.CollisionObjects.Count; i++)
            {
                if (_gameMap.CollisionObjects[i].X + _gameMap.CollisionObjects[i].Sprite.Width < 0)
                {
                    if (this._gameMode == GameMode.Survival && !_gameMap.CollisionObjects[i].Type.Contains("Extra"))
                    {
                        if (this._lastObject.Equals(_gameMap.CollisionObjects[i]))
                        {
                            _gameMap.Speed.X -= 1f;
                        }
                        _gameMap.CollisionObjects[i].ReInitialize(_lastObject.X);
                    }
                    else
                    {
                        // Stepping back makes sure the object that moved into this slot is
                        // checked too.
                        _gameMap.CollisionObjects.RemoveAt(i);
                        i--;
                    }
                }
            }

            // A background tile whose right edge is more than one tile width left of 0 is moved
            // right by Background.Width, which keeps the background looping.
            if (_gameMode == GameMode.Survival)
            {
                foreach (KeyValuePair<int, Animation> pairs in _gameMap.BackgroundAnimation)
                {
                    if (_gameMap.Background[pairs.Key].X + _gameMap.Background[pairs.Key].Width < -_gameMap.Background[pairs.Key].Width)
                    {
                        _gameMap.Background[pairs.Key].X += _gameMap.Background.Width;
                    }
                }
            }

            // Outside Survival, the level ends once the character reaches the finishing object's
            // right edge. Finish is called and the End delay starts from 0.
            if (this._character.X >= _lastObject.X + _lastObject.Sprite.Width && this._gameMode != GameMode.Survival)
            {
                this._character.Finish();
                this._elapsed = 0f;
                this._gameState = GameState.End;
            }
        }

        /// <summary>
        /// This mirrors GameAdmin for maps that scroll the other way. Objects leave once X passes
        /// 1280, Speed.X rises by 1 per recycled finishing object, and the level ends when the
        /// character reaches the finishing object's left edge.
        /// </summary>
        private void InverseGameAdmin()
        {

            for (int i = 0; i < _gameMap.CollisionObjects.Count; i++)
            {
                if (_gameMap.CollisionObjects[i].X > 1280)
                {
                    if (this._gameMode == GameMode.Survival && !_gameMap.CollisionObjects[i].Type.Contains("Extra"))
                    {
                        if (this._lastObject.Equals(_gameMap.CollisionObjects[i]))
                        {
                            _gameMap.Speed.X += 1f;
                        }
                        _gameMap.CollisionObjects[i].ReInitialize(_lastObject.X);
                    }
                    else
                    {
                        // Stepping back makes sure the object that moved into this slot is
                        // checked too.
                        _gameMap.CollisionObjects.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (_gameMode == GameMode.Survival)
            {
                foreach (KeyValuePair<int, Animation> pairs in _gameMap.BackgroundAnimation)
                {
                    if (_gameMap.Background[pairs.Key].X > 1280)
                    {
                        _gameMap.Background[pairs.Key].X -= _gameMap.Background.Width;
                    }
                }
            }

            if (this._character.X <= _lastObject.X && this._gameMode != GameMode.Survival)
            {
                this._character.Finish();
                this._elapsed = 0f;

                this._gameState = GameState.End;
            }

        }

        /// <summary>
        /// If the menu is open, it stops listening first. _lastGameState is not changed here, so a
        /// later Resume returns to the state saved by the last ShowOptions.
        /// </summary>
        public void PauseGame()
        {
            if (this._gameState == GameState.Options)
            {
                this._menu.DiscardControlls();
            }

            this._enableMovement = false;
            this._gameState = GameState.Pause;
        }

        public void ShowOptions()
        {
            this._enableMovement = false;
            this._lastGameState = this._gameState;

            this._menu.ListenControlls();
            if (this._gameState == GameState.End)
            {
                this._menu.SetPage("InGameFinished");

                if (this.Unlocked != null)
                {
                    this._menu.AddString("PLUS 5 COINS", new Vector2(640f, 200f) - this._menu.Font.MeasureString("PLUS 5 COINS") / 2f);
                    this._menu.AddString(this.Unlocked + " UNLOCKED", new Vector2(640f, 235f) - this._menu.Font.MeasureString(this.Unlocked + " UNLOCKED") / 2f);
                }
                else if (this.TouchDownCoins)
                {
                    this._menu.AddString("PLUS 15 COINS", new Vector2(640f, 200f) - this._menu.Font.MeasureString("PLUS 15 COINS") / 2f);
                }
            }
            else if (!this._character.IsDefeated)
            {
                this._menu.SetPage("InGameStandard");
            }
            else if (this._character.IsDefeated)
            {
                this._menu.SetPage("InGameFail");

                if (this.AbsoluteX + this._character.X < 0)
                {
                    this.FinishedGame(-(this.AbsoluteX + this._character.X) * 10);
                }
                else
                {
                    this.FinishedGame((this.AbsoluteX + this._character.X) * 10);
                }
            }

            this.InOptions = true;
            this._gameState = GameState.Options;
        }

        /// <summary>
        /// RunGame switches straight to Run with movement on, without touching the menu.
        /// </summary>
        public void RunGame()
        {
            this._enableMovement = true;
            this._gameState = GameState.Run;
        }

        /// <summary>
        /// Movement comes back only when the restored state is Run. Resuming into End leaves it
        /// off, so no second score is reported, and because _elapsed is already past 2 the next
        /// Update reopens the menu.
        /// </summary>
        public void Resume()
        {
            this._menu.DiscardControlls();

            this._gameState = this._lastGameState;

            if (this._gameState == GameState.Run)
            {
                this._enableMovement = true;
            }

            this.InOptions = false;
        }

        #endregion

        /// <summary>
        /// The map is drawn by base.Draw first. The countdown text and the menu are drawn on top of
        /// it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (this._gameState == GameState.Start)
            {
                this._spriteBatch.Begin();

                int time = 3 - (int)this._elapsed;

                if (time > 0)
                {
                    this._spriteBatch.DrawString(this._font, time.ToString(), new Vector2(600f, 360f), Color.White);
                }
                else
                {
                    this._spriteBatch.DrawString(this._font, "START", new Vector2(550f, 360f), Color.White);
                }

                this._spriteBatch.End();
            }

            if (this._gameState == GameState.Options)
            {
                this._menu.Draw(gameTime, this._spriteBatch);
            }
        }

        private void Restarting()
        {
            if (this.Restart != null)
            {
                this.Restart();
            }
        }

        private void NextLevel()
        {
            if (this.Next != null)
            {
                this.Next();
            }
        }

        /// <summary>
        /// Survival has no finish line, so leaving through the menu reports the distance score
        /// before Exit is raised. AbsoluteX is made non-negative first. Nothing happens unless Exit
        /// has a subscriber.
        /// </summary>
        private void Exiting()
        {
            if (this.Exit != null)
            {
                if (this._gameMode == GameMode.Survival && this.FinishedGame != null)
                {
                    if (this.AbsoluteX < 0)
                    {
                        this.AbsoluteX = -this.AbsoluteX;
                    }
                    if (this.AbsoluteX < 0)
                    {
                        this.FinishedGame(-(this.AbsoluteX + this._character.X) * 10);
                    }
                    else
                    {
                        this.FinishedGame((this.AbsoluteX + this._character.X) * 10);
                    }
                }

                this.Exit();
            }
        }
    }
}
