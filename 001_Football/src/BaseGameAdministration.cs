/*
 * Runs one level of the side-scrolling football game as an XNA drawable component: it loads the
 * map and the player's character, scrolls the map each frame, keeps the player inside the map
 * bounds, and resolves hits against map objects and spawned balls. Power-ups from the HUD slots
 * and bad-luck power-downs from the HUD's tombola change a shared scroll adjustment (_speedUp), a
 * countdown (_powerUpActiveTime) and a stuck flag, which Update counts down, reads and resets. The
 * map and HUD are created in LoadContent, so Update and Draw depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SilentEngine.Game_2D.Character;
using SilentEngine.Game_2D;
using SilentEngine.Game_2D.Collision;
using SilentEngine.Game_2D.GameMap;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Physics;
using Football.Character;
using Football.PowerUps;
using SilentEngine.Sound;
using SilentEngine.HUD;

namespace Football
{
    public class BaseGameAdministration : DrawableGameComponent
    {
        #region Fields

        protected SpriteBatch _spriteBatch;
        /// <summary>
        /// Registered as a separate game component in LoadContent and removed again in
        /// UnloadContent; the character holds the same instance.
        /// </summary>
        private GravityDevice _gravity;
        protected string _mapName;
        protected GameMapObject _gameMap;
        /// <summary>
        /// Pixels added to the map's scroll step each frame: 4 or less from SpeedDown or the
        /// OldPanthers special, -4 from a bad-luck SpeedUp, 0 otherwise.
        /// </summary>
        private int _speedUp;
        /// <summary>
        /// Seconds left on the timed effect; Update only counts down, fires balls and resets
        /// effects while this is above zero.
        /// </summary>
        private float _powerUpActiveTime;
        private string _charName;
        
        protected ExtendedFootballPlayer _character;
        /// <summary>
        /// Running total of the scroll applied by TranslateBackground, decreased by the same step
        /// the background moves each frame.
        /// </summary>
        public int AbsoluteX { get; protected set; }
        /// <summary>
        /// Cleared when the character is defeated, which freezes input and bounds clamping and lets
        /// the character drift with the map instead.
        /// </summary>
        protected bool _enableMovement;
        protected bool _stuck;
        /// <summary>
        /// Seconds until the next ball is fired during the Steroyd special; reset to 1 whenever a
        /// special is activated.
        /// </summary>
        private float _bulletTime;
        private PowerUpHUD _powerUpHUD;
        private Sprite _liveBar;
        /// <summary>
        /// Duration in seconds of a bad-luck effect, also passed to the HUD when it is created.
        /// </summary>
        public float _powerUpTime;

        #endregion
        #region Events

        /// <summary>
        /// Raised for every crash that HandleCrash treats as a hit, before the character's own
        /// crash handling runs.
        /// </summary>
        public event GameEvent Crashed;

        #endregion
        #region Constructors

        public BaseGameAdministration(Game game, string gameMapName, string characterName, CharacterInformation info)
            : base(game)
        {

            // Both paths are relative to the content root; the character's data asset is this path
            // with "Data" appended.
            _mapName = @"Level\" + gameMapName;
            _charName = "Character\\" + characterName;

            CharacterObject cO = base.Game.Content.Load<CharacterObject>(_charName + "Data");
            _character = new ExtendedFootballPlayer(game, cO, info, characterName);

            // Bad-luck effects last 4 seconds unless this public field is changed before a
            // power-down lands.
            _powerUpTime = 4;

            _liveBar = new Sprite(game.Content.Load<Texture2D>("HUD\\HP"));
        }

        #endregion
        #region Methods

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);

            // Loading the map here rather than in the constructor means _gameMap stays null until
            // the component's content is loaded.
            _gameMap = base.Game.Content.Load<GameMapObject>(_mapName);

            _gameMap.Init(base.Game);

            _character.X = (int)_gameMap.StartPosition.X;
            _character.Y = (int)_gameMap.StartPosition.Y;

            _enableMovement = true;

            // The gravity device runs as its own component, so it updates alongside this one
            // rather than being called from Update.
            base.Game.Components.Add(_gravity = new GravityDevice(base.Game, 1000));

            _character.gravity = _gravity;

            _powerUpHUD = new PowerUpHUD(base.Game, 2, Arrangement.Horizontal, new Vector2(120, 70),
                (int)PowerUp.SpeedUp, _character.Luck, _powerUpTime);

            // Bad-luck results from the tombola come back through this handler instead of through
            // a slot.
            _powerUpHUD.PowerDownDispatcher += new PowerUpHandler(HandleBadLuck);

            _stuck = false;
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            base.Game.Components.Remove(_gravity);

            // Unloads everything loaded through the game's shared content manager, not only this
            // level's assets.
            base.Game.Content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            // Scrolling happens before clamping and collision so both see the positions for this
            // frame.
            TranslateBackground();

            if (!(_enableMovement))
            {
                // After defeat the character moves by the map speed each frame, so it stays still
                // relative to the scrolling map.
                _character.X += (int)_gameMap.Speed.X; 
            }
            else
            {
                if (_character.Y < _gameMap.UpperLeftBound.Y)
                {
                    _character.Y = (int)_gameMap.UpperLeftBound.Y;
                }

                if (_character.Y > _gameMap.LowerRightBound.Y)
                {
                    _character.Y = (int)_gameMap.LowerRightBound.Y;
                }

                if (_character.X < (_gameMap.UpperLeftBound.X))
                {
                    _character.X = (int)_gameMap.UpperLeftBound.X;
                }

                // The right edge stops 50 pixels short of the map bound.
                if (_character.X > _gameMap.LowerRightBound.X - 50)
                {
                    _character.X = (int)_gameMap.LowerRightBound.X - 50;
                }
            }

            // A defeated character no longer collides, so nothing it touches can trigger further
            // crashes or pickups.
            if (!_character.IsDefeated)
            {
                for (int i = 0; i < _gameMap.CollisionObjects.Count; i++)
                {
                    CheckCollision(_gameMap.CollisionObjects[i]);
                }
            }

            if (_powerUpActiveTime > 0)
            {
                _powerUpActiveTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Only the Steroyd character's special fires balls; a new one is made every second
                // while the effect lasts.
                if (_character.ActivePowerUp == PowerUp.Special&& _charName.Contains("Steroyd"))
                {
                    _bulletTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (_bulletTime <= 0)
                    {
                        _bulletTime = 1f;

                        // Each ball is a fresh collision object with an empty animation list,
                        // initialized before it joins the map's bullet list.
                        ExtendedCollisionObject b = new ExtendedCollisionObject(Game.Content.Load<Texture2D>("Character\\BALL"),
                            new Vector2[] { new Vector2(100, 250), new Vector2(100, 275), new Vector2(100, 300) }, 2000);
                        b.Type = "moverX";

                        // The ball moves 6 faster than the character's horizontal speed and starts
                        // 175 pixels to its left, placed 40 pixels below the top of the
                        // character's sprite.
                        b.Attribute = new float[] { _character.HorizontalSpeed + 6};
                        b.X = _character.X-175;
                        b.Y = _character.Y - _character.Sprite.Height +40;
                        b.AnimationDatas = new List<AnimationData>();
                        b.Initialize(Game);
                        
                        _gameMap.Bullets.Add(b);
                    }

                }

                // When the timer runs out, scroll speed, the stuck flag and the sound pitch go
                // back to normal together.
                if (_powerUpActiveTime <= 0)
                {
                    _speedUp = 0;
                    _stuck = false;
                    FXPlayer.Pitch = 0;
                }

                // This check runs only on frames where the timer was still running, so emblems are
                // cleared once nothing is left active.
                if (_speedUp == 0 && _character.ActivePowerUp == PowerUp.None
                    && _character.ActivePowerDown == PowerUp.None 
                    && _powerUpHUD.ActivePowerDown != PowerUp.Eater)
                {
                    _powerUpHUD.DisableEmblems();
                }
            }

            _character.Update(gameTime);

            // The map receives the negated adjustment and the stuck flag; its update runs after
            // the character's so it sees the character's new position.
            _gameMap.Update(gameTime, base.Game.GraphicsDevice.Viewport, -_speedUp, _stuck );

            _powerUpHUD.Update(gameTime);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            _gameMap.Background.DrawBackground(_spriteBatch);

            _gameMap.Background.DrawMainLayer(_spriteBatch);

            _character.DrawShadow(_spriteBatch);

            // Objects whose top collision edge plus 20 is at or above the character's Y are drawn
            // behind the character; the loops after it draw the rest in front, giving depth by
            // vertical position.
            foreach (ExtendedCollisionObject cO in _gameMap.CollisionObjects)
            {
                // Only objects at least partly inside the viewport horizontally are drawn.
                if (cO.Sprite.X < base.Game.GraphicsDevice.Viewport.Width 
                    && cO.Sprite.X > -cO.Sprite.Width
                    && (cO.MinVerticalCollision + 20 <= _character.Y))
                {
                    cO.Draw(_spriteBatch);
                }
            }

            foreach (ExtendedCollisionObject cO in _gameMap.Bullets)
            {
                if (cO.Sprite.X < base.Game.GraphicsDevice.Viewport.Width
                    && cO.Sprite.X > -cO.Sprite.Width
                    && (cO.MinVerticalCollision + 20 <= _character.Y))
                {
                    cO.Draw(_spriteBatch);
                }
            }

            _character.Draw(_spriteBatch);

            foreach (ExtendedCollisionObject cO in _gameMap.CollisionObjects)
            {
                if (cO.Sprite.X < base.Game.GraphicsDevice.Viewport.Width
                    && cO.Sprite.X > -cO.Sprite.Width
                    && (cO.MinVerticalCollision + 20 > _character.Y))
                {
                    cO.Draw(_spriteBatch);
                }
            }

            foreach (ExtendedCollisionObject cO in _gameMap.Bullets)
            {
                if (cO.Sprite.X < base.Game.GraphicsDevice.Viewport.Width
                    && cO.Sprite.X > -cO.Sprite.Width
                    && (cO.MinVerticalCollision + 20 > _character.Y))
                {
                    cO.Draw(_spriteBatch);
                }
            }

            _gameMap.Background.DrawForeground(_spriteBatch);

            _powerUpHUD.Draw(gameTime, _spriteBatch);

            // Hearts are laid out leftward from x 1160: with a 30-pixel sprite the first is drawn
            // at 1130, the second at 1100.
            for (int i = 0; i < _character.Lives; i++)
            {
                _liveBar.Draw(_spriteBatch, 1160 - ((i + 1) * _liveBar.Width), 70);
            }

            base.Draw(gameTime);
        }

        protected void TranslateBackground()
        {
            // With Speed.X of -6 and _speedUp of 4 the step is -2, so AbsoluteX rises by 2 and
            // everything scrolls 2 pixels left instead of 6.
            AbsoluteX -= (int)((_gameMap.Speed.X) + _speedUp);

            if (_gameMap.Speed.X != 0)
            {
                // The background and every collision object move by the same truncated step, so
                // their positions relative to each other never change; bullets are not moved here.
                _gameMap.Background.X += (int)(_gameMap.Speed.X) + _speedUp;

                for (int i = 0; i < _gameMap.CollisionObjects.Count; i++)
                {
                    _gameMap.CollisionObjects[i].X += (int)(_gameMap.Speed.X) + _speedUp;
                }
            }

            if (_gameMap.Speed.Y != 0)
            {
                // The same _speedUp is added to the vertical step when the map scrolls vertically.
                _gameMap.Background.Y += (int)(_gameMap.Speed.Y) + _speedUp;

                for (int i = 0; i < _gameMap.CollisionObjects.Count; i++)
                {
                    _gameMap.CollisionObjects[i].Y += (int)(_gameMap.Speed.Y) + _speedUp;
                }
            }
        }

        private void CheckCollision(ExtendedCollisionObject eObj)
        {
            // Objects fully off screen horizontally, or typed "none", are skipped entirely.
            if (eObj.X < (base.Game.GraphicsDevice.PresentationParameters.Bounds.Width)
                && (eObj.X + eObj.Sprite.Width) > 0
                && (eObj.Type != "none"))
            {

                //Handles the Object the Character should be able to jump on
                if (_character.Z <= eObj.Height)
                {
                    // Each crash-area corner inside the object triggers a separate HandleCrash
                    // call, so one frame can handle the same object several times; the IsCrashed
                    // checks there stop repeated damage.
                    foreach (Vector2 corner in _character.CrashArea.Corners)
                    {
                        if (eObj.Contains((int)corner.X, (int)corner.Y))
                        {
                            HandleCrash(eObj);
                        }
                    }
                    // Touching the body bounds crashes only against movers and adders; other
                    // objects are pushed out of or collected.
                    foreach (Vector2 corner in _character.Bounds.Corners)
                    {
                        if (eObj.Contains((int)corner.X, (int)corner.Y))
                        {
                            if (eObj.Type.Contains("mover") || eObj.Type.Contains("adder"))
                            {
                                HandleCrash(eObj);
                            }
                            else
                            {
                                HandleCollision(eObj);
                            }
                        }
                    }
                }
                //Handles the Bullet
                foreach (ExtendedCollisionObject b in _gameMap.Bullets)
                {
                    foreach (Vector2 corner in b.Bounds.Corners)
                    {
                        if (eObj.Contains((int)corner.X, (int)corner.Y))
                        {
                            HandleBulletCrash(eObj);
                        }
                    }
                }

            }
        }

        private void HandleCollision(ExtendedCollisionObject eObj)
        {
            // Collectables are picked up on body contact; anything else blocks the character.
            if (eObj.Type != "collectable")
            {
                OnCollision(eObj);
            }
            else if (eObj.Type == "collectable")
            {
                eObj.PlayCrash();
                OnCollect(eObj);
            }
        }

        private void HandleBulletCrash(ExtendedCollisionObject eObj)
        {
            // Objects whose type contains "Extra" are not broken by balls.
            if (!eObj.Type.Contains("Extra"))
            {
                eObj.PlayCrash();
            }
        }

        private void HandleCrash(ExtendedCollisionObject eObj)
        {
            int done = 0;

            // The branches are checked in order, so a collectable is always collected, even during
            // a special or while crashed.
            if (eObj.Type.Contains("collectable"))
            {
                done = 0;

                eObj.PlayCrash();
                OnCollect(eObj);
            }
            else if (_character.ActivePowerUp == PowerUp.Special && _charName.Contains("MediEvil"))
            {
                if (Crashed != null) Crashed();

                done = 0;
                eObj.PlayCrash();
            }
            else if (!_character.IsCrashed && eObj.Type.Contains("burn"))
            {
                if (Crashed != null) Crashed();

                // Crash returns -1 when the character has no lives left, which the check below
                // turns into defeat.
                done = _character.Crash("burn", 1.5f, 1.25f);
            }
            //Handles the Crash
            else if (!_character.IsCrashed)
            {
                if (Crashed != null) Crashed();

                done = _character.Crash("crash", 1.5f, 1.25f);
            }

            //If the _character is defeated the game is stopped and you have the posibillity to quit or replay
            if (done == -1)
            {
                _character.Lives = 0;
                _enableMovement = false;
            }
        }

        private void OnCollision(ExtendedCollisionObject eObj)
        {
            // Pushing out only happens on the ground and while not crashed.
            if (_character.Z == 0 && !_character.IsCrashed)
            {
                if (_character.MinHorizontalCollision < eObj.MaxHorizontalCollision && _character.MaxHorizontalCollision > eObj.MaxHorizontalCollision)
                {
                    // Moves the character just past the object's right edge and adds the map
                    // speed: with the character's left edge at 95, the object's right edge at 100
                    // and Speed.X of -3, X grows by 5 + 1 - 3 = 3.
                    this._character.X += (eObj.MaxHorizontalCollision - _character.MinHorizontalCollision) + 1 + (int)_gameMap.Speed.X;
                }
                else if (_character.MaxVerticalCollision < eObj.MinVerticalCollision && _character.MaxVerticalCollision > eObj.MaxVerticalCollision)
                {
                    this._character.Y += (eObj.MinVerticalCollision - _character.MaxVerticalCollision) + 1;
                }
                else if (_character.MinVerticalCollision < eObj.MinVerticalCollision && _character.MinVerticalCollision > eObj.MaxVerticalCollision)
                {
                    this._character.Y -= (_character.MinVerticalCollision - eObj.MaxVerticalCollision) + 1;
                }
            }
        }

        /// <summary>
        /// Derived levels can override how pickups are rewarded.
        /// </summary>
        protected virtual void OnCollect(ExtendedCollisionObject eObj)
        {
            // The Tutorial map rolls the tombola with luck 1 regardless of the character's luck.
            if (_gameMap.MapName == "Tutorial")
            {
                _powerUpHUD.HitTombola(2f, 1);
            }
            else
            {
                _powerUpHUD.HitTombola(2f, _character.Luck);
            }
        }

        private void HandleBadLuck(PowerUp power)
        {
            if (power == PowerUp.None)
            {
                return;
            }

            // Every non-empty bad-luck result restarts the effect timer, which also keeps the
            // Update block running for it.
            _powerUpActiveTime = _powerUpTime;

            if (power == PowerUp.SpeedUp)
            {
                // A bad-luck speed-up that lands while a speed-down is active (4, or less where it
                // is capped below the map's speed) cancels both and keeps the timer at one second so
                // the end-of-effect reset runs soon.
                if (_speedUp > 0)
                {
                    _speedUp = 0;
                    _powerUpActiveTime = 1;
                    return;
                }
                else
                {
                    _speedUp = -4;
                    _powerUpActiveTime = _powerUpTime;
                    return;
                }
            }

            // Power-downs other than SpeedUp go to the character with the full effect time.
            _character.ActivatePowerDown(power, _powerUpActiveTime);
        }

        public void UsePowerUpSlot(int index)
        {
            // PowerUpLevel is indexed by the power's enum value minus one; every path below that
            // indexes it excludes None.
            PowerUp power = _powerUpHUD.UseSlot(index);

            

            if (power == PowerUp.SpeedDown
                || (_charName.Contains("OldPanthers") && power == PowerUp.Special))
            {
                // The OldPanthers special both slows scrolling like SpeedDown and sets the stuck
                // flag and a lower sound pitch.
                if (power == PowerUp.Special)
                {
                    _stuck = true;
                    FXPlayer.Pitch = -0.5f;
                }
                else if (_speedUp < 0)
                {
                    _speedUp = 0;
                    return;
                }

                _speedUp = 4;
                _powerUpActiveTime = _character.PowerUpLevel[(int)power - 1];

                // The slowdown is capped one below the map speed: with Speed.X of -3, 4 >= 3, so
                // _speedUp becomes 2.
                if (_speedUp >= Math.Abs(_gameMap.Speed.X)) 
                {
                    _speedUp = (int)Math.Abs(_gameMap.Speed.X) - 1;
                }
                

            }
            else if (power != PowerUp.None)
            {
                if (power == PowerUp.HighJump || power == PowerUp.Shield || power == PowerUp.Special)
                {
                    // Resetting the ball timer means the first ball appears a second after the
                    // special starts.
                    _bulletTime = 1f;
                    _character.ActivatePowerUp(power, _character.PowerUpLevel[(int)power - 1]);

                    if (power == PowerUp.Special)
                    {
                        // Only the special starts the shared timer here; HighJump and Shield
                        // durations come from the character alone.
                        _powerUpActiveTime = _character.PowerUpLevel[(int)power - 1];
                    }

                }
                else
                {
                    _character.ActivatePowerDown(power, _character.PowerUpLevel[(int)power - 1]);
                }
            }

            // An emblem is shown for any power that was actually used, lasting as long as its
            // level value.
            if (power != PowerUp.None)
            {
                _powerUpHUD.ActivateEmblem(power, _character.PowerUpLevel[(int)power - 1]);
            }
        }

        /// <summary>
        /// These input methods do nothing once movement is disabled, so a defeated character
        /// ignores all controls.
        /// </summary>
        public void CharacterForward(float intensity)
        {
            if (_enableMovement)
            {
                _character.WalkForward(intensity);
            }
        }

        public void CharacterBackward(float intensity)
        {
            if (_enableMovement)
            {
                _character.WalkBackward(intensity);
            }
        }

        public void CharacterUp(float intensity)
        {
            if (_enableMovement)
            {
                _character.WalkUp(intensity);
            }
        }

        public void CharacterDown(float intensity)
        {
            if (_enableMovement)
            {
                _character.WalkDown(intensity);
            }
        }

        public void CharacterJump()
        {
            if (_enableMovement)
            {
                _character.Jump();
            }
        }

        #endregion
    }
}
