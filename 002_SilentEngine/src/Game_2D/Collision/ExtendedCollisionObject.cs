using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using SilentEngine.Game_2D.Sprites;
using SilentEngine.Sound;

namespace SilentEngine.Game_2D.Collision
{
    /// <summary>
    /// Provides an object that has collision and type and animations
    /// </summary>
    public class ExtendedCollisionObject : CollisionObject
    {
        //Animation data of object
        public List<AnimationData> AnimationDatas { get; set; }
        //Duration of above animations
        public List<float> AnimationDuration { get; set; }
        //Name of sounds that are on above animations
        public List<string> AnimationSoundName { get; set; }
        //Sound effect played on above animations
        public List<SoundEffect> AnimationSound { get; set; }
        //The type of collision object, type is unimportant for collision
        public string Type { get; set; }
        //Other attributes that can be assigned to a collision object
        public float[] Attribute { get; set; }
        //When data does not start at location 0
        private int StartPositionX = 0, StartPositionY = 0;
        //If ended
        public bool Crashed { get; private set; }
        //If using extra objects such as crash animation
        private Extra _extra;
        //Animation of object
        private Animation _Animation;
        //Counts for animations
        private float _Elapsed;
        private int _CurrentAnimation;
        //destoryed animation
        private int _Destroyed;
        //Type before a crash or destruction changed it
        private string _StartType;

        /// <summary>
        /// Delegate for extra object
        /// </summary>
        /// <param name="i">Reference Number</param>
        /// <param name="start">Start location</param>
        public event Extra ExtraActivated { add { _extra += value; } remove { _extra -= value; } }
        //Y speed of some objects
        private float _ySpeed;
        //Reference to extra object
        public int ExtraObjectReference { get; set; }
        //Location of extra object
        public Vector2 ExtraCoordinate { get; set; }
        //Animation that activates extra object
        public string ExtraActivator { get; set; }
        //Count for field type
        private int _count = 0;
        //If animation looped so no duration
        private bool _loopAnim = false;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="texture">Texture of the sprite</param>
        /// <param name="bounds">Bounds of polygon for collision</param>
        /// <param name="height">Height of collision</param>
        public ExtendedCollisionObject(Texture2D texture, Vector2[] bounds, int height)
            : base(texture, bounds, height)
        {
            // AnimationSoundName is filled by the caller before Initialize, which loads one sound
            // per name.
            Crashed = false;
            AnimationSoundName = new List<string>();
        }

        /// <summary>
        /// Clone Constructor
        /// </summary>
        /// <param name="obj">Object to be cloned</param>
        public ExtendedCollisionObject(ExtendedCollisionObject obj)
            : base(obj)
        {
            // Animation lists, Type and Attribute are shared by reference with the source object,
            // so changing their contents affects both.
            AnimationDatas = obj.AnimationDatas;
            AnimationDuration = obj.AnimationDuration;
            AnimationSound = obj.AnimationSound;
            Type = obj.Type;
            Attribute = obj.Attribute;
            ExtraActivator = obj.ExtraActivator;
            ExtraCoordinate = obj.ExtraCoordinate;
            ExtraObjectReference = obj.ExtraObjectReference;
            AnimationSoundName = new List<string>();
            Crashed = false;
            // Attribute must be non-null here; a clone of an object never passed through
            // Initialize can throw.
            if (Attribute.Length >= 1) _ySpeed = Attribute[0];
        }

        /// <summary>
        /// Does necessary initializations needed for the object
        /// </summary>
        /// <param name="game">Reference for content manager</param>
        public void Initialize(Game game)
        {
            AnimationSound = new List<SoundEffect>();
            foreach (string name in AnimationSoundName)
            {
                // "none" keeps a null slot so sound indices stay aligned with animation indices.
                if (name != "none") AnimationSound.Add(game.Content.Load<SoundEffect>(name));
                else AnimationSound.Add(null);
            }
            //Starting position
            this.StartPositionX = this.X;
            this.StartPositionY = this.Y;
            this._StartType = this.Type;
            // An empty array replaces null so later Length checks work; Attribute[0] is still read
            // by movers and adders, which then need real values.
            if (Attribute == null)
                Attribute = new float[0];
            else if (Attribute.Length >= 1) _ySpeed = Attribute[0];

            //Find tiling size for the animations
            int numCol = 0;
            // The sheet is assumed to be a grid sized by the largest column and row used; e.g.
            // columns up to 3 on a 256-wide texture gives tiles of 256 / 4 = 64.
            for (int i = 0; i < AnimationDatas.Count; i++)
            {
                if (AnimationDatas[i].EndColumn > numCol)
                    numCol = AnimationDatas[i].EndColumn;
            }

            int numRow = 0;
            for (int i = 0; i < AnimationDatas.Count; i++)
            {
                if (AnimationDatas[i].Row > numRow)
                    numRow = AnimationDatas[i].Row;
            }
            // Integer division drops any leftover pixels at the right and bottom edges.
            _Sprite.TileHeight = _Sprite.Texture.Height / (numRow + 1);
            _Sprite.TileWidth = _Sprite.Texture.Width / (numCol + 1);
        }

        /// <summary>
        /// Allows the object to be reused
        /// </summary>
        /// <param name="x">New X location</param>
        public void ReInitialize(int x)
        {
            // The new X is an offset from the position recorded in Initialize.
            X = x + StartPositionX;
            _CurrentAnimation = 0;
            _Elapsed = 0;
            Crashed = false;
            _Destroyed = 0;
            Type = _StartType;

            // A fresh Animation drops any AnimationFinished handlers attached to the old one,
            // including the crash-to-destroyed handler, so a looping animation attaches its own
            // again.
            _Animation = new Animation(AnimationDatas[0]);
            _loopAnim = false;
        }

        /// <summary>
        /// Update animations and do necessary adjustments
        /// </summary>
        /// <param name="gameTime">Game time from the game</param>
        public void Update(GameTime gameTime, int speedUp)
        {
            // With no animation data only movement runs; animation indices would otherwise be out
            // of range.
            if (AnimationDatas.Count != 0)
            {
                // Elapsed time is in seconds and compared against AnimationDuration of the current
                // animation.
                _Elapsed += (float)(gameTime.ElapsedGameTime.TotalSeconds);
                // The Animation is created lazily so Update works without a prior ReInitialize.
                if (_Animation == null)
                    _Animation = new Animation(AnimationDatas[0]);

                //Animate
                if (AnimationDuration[_CurrentAnimation] > 0 && _Elapsed >= AnimationDuration[_CurrentAnimation]
                    && AnimationDatas[_CurrentAnimation].Name != "crash" && AnimationDatas[_CurrentAnimation].Name != "destroyed")
                {
                    //Add an extra object
                    AddExtra();
                    // AddExtra runs before the index advances, so the extra belongs to the
                    // animation that just ended.
                    _Elapsed = 0;
                    // The cycle wraps to 0 on reaching the end or a "crash" or "destroyed" entry,
                    // so those two are never entered by normal cycling.
                    _CurrentAnimation += 1; //Next Animation
                    //If ended, restart
                    if (_CurrentAnimation >= AnimationDatas.Count || AnimationDatas[_CurrentAnimation].Name == "crash"
                        || AnimationDatas[_CurrentAnimation].Name == "destroyed")
                        _CurrentAnimation = 0;
                    // AnimationSound must have one entry per animation, which Initialize
                    // guarantees only if names match the data.
                    if (AnimationSound[_CurrentAnimation] != null)
                        FXPlayer.Play(AnimationSound[_CurrentAnimation]); //Sound effect

                    _Animation.AnimationDat = AnimationDatas[_CurrentAnimation]; //Change animation
                }
                else if (!_loopAnim && AnimationDuration[_CurrentAnimation] == 0 && AnimationDatas[_CurrentAnimation].Name != "crash"
                    && AnimationDatas[_CurrentAnimation].Name != "destroyed")
                {
                    // A zero duration marks a looping animation: its finish event does extras and
                    // sound instead of a timer, and the handler is attached only once through
                    // _loopAnim.
                    _Animation.AnimationFinished += new AnimationEvent(AnimFin);
                    _loopAnim = true;
                }

                _Animation.Animate(_Sprite, gameTime);
            }
            // Movement runs every frame, even without animation data.
            HandleType(speedUp);
        }

        private void AnimFin()
        {
            AddExtra();
            if (AnimationSound[_CurrentAnimation] != null)
                FXPlayer.Play(AnimationSound[_CurrentAnimation]); //Sound effect 
        }

        /// <summary>
        /// Handles type of collision object
        /// </summary>
        /// <param name="speedUp">How fast the object should move</param>
        private void HandleType(int speedUp)
        {
            // A crashed object stops moving.
            if (!Crashed)
            {
                if (Type.Contains("mover"))
                {
                    if (Type.Contains("X"))
                    {
                        // Attribute[0] is the X speed; speedUp is subtracted from it, and a
                        // negative speedUp is clamped so the net step is -1 rather than reversing
                        // the object.
                        if (speedUp < 0 && (int)Attribute[0] > speedUp) speedUp = (int)Attribute[0] + 1;
                        X += (int)Attribute[0] - speedUp;
                    }
                    if (Type.Contains("Y"))
                    {
                        if (speedUp != 0)
                        {
                            // speedUp follows the sign of the Y speed so it speeds the object up
                            // in its current direction.
                            if (_ySpeed < 0)
                                speedUp = -speedUp;
                            // Keeps the combined speed from crossing zero; e.g. _ySpeed -3 with
                            // speedUp 5 becomes -5 flipped and clamped to 2, giving a step of -1.
                            if (_ySpeed < 0 && _ySpeed + speedUp >= 0)
                                speedUp = -(int)_ySpeed - 1;
                            else if (_ySpeed > 0 && _ySpeed + speedUp <= 0)
                                speedUp = -(int)_ySpeed + 1;
                        }

                        Y += (int)_ySpeed + speedUp;
                        // Attribute[1] and [2] are the lower and upper Y limits; hitting one
                        // clamps Y and reverses _ySpeed, which makes the bounce.
                        if (Y <= (int)Attribute[1])
                        {
                            Y = (int)Attribute[1];
                            _ySpeed *= -1;
                        }
                        if (Y >= (int)Attribute[2])
                        {
                            Y = (int)Attribute[2];
                            _ySpeed *= -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an extra object if the animation is the one assigned
        /// </summary>
        private void AddExtra()
        {
            // Extras are spawned only at the end of the animation named by ExtraActivator.
            if (AnimationDatas[_CurrentAnimation].Name == ExtraActivator)
            {
                // Without "adder" in Type, one extra is spawned each time, offset by
                // ExtraCoordinate from the current position.
                if (_extra != null && !Type.Contains("adder")) //When there is not adder
                {
                    Vector2 temp = ExtraCoordinate;
                    temp.X += this.X;
                    temp.Y += this.Y;
                    _extra(ExtraObjectReference, temp);
                }
                else if (_extra != null && _count < Attribute[0])
                {
                    // Adders spawn at most Attribute[0] times in total; _count is never reset,
                    // even by ReInitialize.
                    _count++;
                    if (Type == "adder")
                    {
                        Vector2 temp = ExtraCoordinate;
                        // Each spawn steps further out; with ExtraCoordinate (10, 0) the third
                        // spawn is 30 to the right.
                        temp.X *= _count;
                        temp.X += this.X;
                        temp.Y *= _count;
                        temp.Y += this.Y;
                        _extra(ExtraObjectReference, temp);
                    }
                    else if (Type.Contains("Field"))
                    {
                        // "Field" spawns a square ring at distance _count: four points per step
                        // along its four sides, _count * 2 steps each.
                        for (int i = 0; i < _count * 2; i++)
                        {
                            Vector2 temp = ExtraCoordinate;
                            temp.X *= _count - i;
                            temp.X += this.X;
                            temp.Y *= _count;
                            temp.Y += this.Y;
                            _extra(ExtraObjectReference, temp);

                            temp = ExtraCoordinate;
                            temp.X *= i - _count;
                            temp.X += this.X;
                            temp.Y *= -_count;
                            temp.Y += this.Y;
                            _extra(ExtraObjectReference, temp);

                            temp = ExtraCoordinate;
                            temp.Y *= i - _count;
                            temp.Y += this.Y;
                            temp.X *= _count;
                            temp.X += this.X;
                            _extra(ExtraObjectReference, temp);

                            temp = ExtraCoordinate;
                            temp.Y *= _count - i;
                            temp.Y += this.Y;
                            temp.X *= -_count;
                            temp.X += this.X;
                            _extra(ExtraObjectReference, temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Causes collision object to crash or be destroyed
        /// </summary>
        public void PlayCrash()
        {
            // A crash is started only once; a second call during crash or destroyed does nothing.
            if (AnimationDatas.Count != 0 && AnimationDatas[_CurrentAnimation].Name != "crash"
                && AnimationDatas[_CurrentAnimation].Name != "destroyed")
            {
                Crashed = true;
                _Elapsed = 0;
                // -1 marks "no crash animation found" for the checks below.
                _CurrentAnimation = -1;
                for (int i = 0; i < AnimationDatas.Count; i++)
                {
                    if (AnimationDatas[i].Name == "crash")
                    {
                        _CurrentAnimation = i;
                        _Animation.AnimationDat = AnimationDatas[i];
                        break; //Exit loop
                    }
                }
                for (int i = 0; i < AnimationDatas.Count; i++)
                {
                    //No crash animation exists
                    if (_CurrentAnimation == -1 && AnimationDatas[i].Name == "destroyed")
                    {
                        this.Type = "destroyed";
                        _CurrentAnimation = i;
                        _Animation.AnimationDat = AnimationDatas[i];
                        break;
                    }
                    //Crash must show until destroyed
                    else if (AnimationDatas[i].Name == "destroyed")
                    {
                        // With a crash animation, destroyed follows when the crash animation
                        // finishes.
                        _Animation.AnimationFinished += new AnimationEvent(ObjectDestroyed);
                        _Destroyed = i;
                        break;
                    }
                }
                //Put to first animation (Since there is no crash)
                if (_CurrentAnimation == -1)
                    _CurrentAnimation = 0;
            }
        }

        private void ObjectDestroyed()
        {
            // The handler removes itself so destroyed is entered only once.
            _Animation.AnimationFinished -= new AnimationEvent(ObjectDestroyed);
            this.Type = "destroyed";
            _CurrentAnimation = _Destroyed;
            _Animation.AnimationDat = AnimationDatas[_Destroyed];
        }

        /// <summary>
        /// Returns true if point is contained in the bounds of the object
        ///     Also returns false if the object has crashed
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>True if contained in bounds</returns>
        public override bool Contains(int x, int y)
        {
            // Crashed objects never report containment, so they stop colliding.
            return !Crashed && base.Contains(x, y);
        }
    }
}
