/*
 * Holds a loaded map and drives it each frame. Init must run once after loading: it hooks the
 * spawn handler on objects with an extra-object reference, initializes collision and extra
 * objects, and sorts the collision objects. Update animates the background layers, then updates
 * the collision objects inside the horizontal view unless frozen, then advances bullets and drops
 * any that leave the view.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Game_2D.Collision;


namespace SilentEngine.Game_2D.GameMap
{
    public class GameMapObject
    {
        public string MapName { get; set; }

        public Microsoft.Xna.Framework.Vector2 UpperLeftBound;
        public Microsoft.Xna.Framework.Vector2 LowerRightBound;
        public Microsoft.Xna.Framework.Vector2 StartPosition;
        public Microsoft.Xna.Framework.Vector2 Speed;
        public Background Background { get; set; }
        public Dictionary<int, Animation> BackgroundAnimation { get; set; }
        public List<ExtendedCollisionObject> ExtraObjects { get; set; }
        public List<ExtendedCollisionObject> CollisionObjects { get; set; }
        public List<ExtendedCollisionObject> Bullets { get; set; }

        public void Init(Game game)
        {
            for (int i = 0; i < this.CollisionObjects.Count; i++)
            {
                if (CollisionObjects[i].ExtraObjectReference != -1)
                    CollisionObjects[i].ExtraActivated += ObjectActivatesExtra;
                CollisionObjects[i].Initialize(game);
            }

            for (int i = 0; i < this.ExtraObjects.Count; i++)
            {
                if (ExtraObjects[i].ExtraObjectReference != -1)
                    ExtraObjects[i].ExtraActivated += ObjectActivatesExtra;
                ExtraObjects[i].Initialize(game);
            }

            // Order comes from CollisionObjectComparer; ObjectActivatesExtra sorts again after
            // each addition so the list keeps that order.
            this.CollisionObjects.Sort(new CollisionObjectComparer());
        }


        /// <summary>
        /// Spawns a copy of ExtraObjects[reference] at the given position, truncated to integers,
        /// and appends "Extra" to its Type, so "Crate" becomes "CrateExtra". A reference outside
        /// ExtraObjects throws.
        /// </summary>
        private void ObjectActivatesExtra(int reference, Vector2 position)
        {
            CollisionObjects.Add(new ExtendedCollisionObject(ExtraObjects[reference]));
            CollisionObjects[CollisionObjects.Count - 1].X = (int)position.X;
            CollisionObjects[CollisionObjects.Count - 1].Y = (int)position.Y;
            CollisionObjects[CollisionObjects.Count - 1].Type += "Extra";

            this.CollisionObjects.Sort(new CollisionObjectComparer());
        }

        /// <summary>
        /// Background layers are animated on every call; speedUp is passed through to each object
        /// update.
        /// </summary>
        public void Update(GameTime gameTime, Viewport viewport, int speedUp, bool stuckObjects)
        {
            foreach (KeyValuePair<int, Animation> kv in BackgroundAnimation)
            {
                kv.Value.Animate(Background[kv.Key][0], gameTime);
            }

            // When stuckObjects is true, no collision object updates, but the background and
            // bullets still do.
            if (!stuckObjects)
            {
                for (int i = 0; i < CollisionObjects.Count; i++)
                {
                    // Only the horizontal view is tested. With a sprite 64 wide, X = -63 updates
                    // and X = -64 does not; X must also be below the viewport width.
                    if (CollisionObjects[i].X > -CollisionObjects[i].Sprite.Width &&
                        CollisionObjects[i].X < viewport.Width)
                    {
                        CollisionObjects[i].Update(gameTime, speedUp);
                    }
                }
            }

            for (int i = 0; i < Bullets.Count; i++)
            {
                if (Bullets[i].X > -Bullets[i].Sprite.Width &&
                    Bullets[i].X < viewport.Width)
                {
                    Bullets[i].Update(gameTime, speedUp);
                }
                else
                {
                    // Off-screen bullets are removed for good. Stepping i back keeps the bullet
                    // that shifts into slot i from being skipped.
                    Bullets.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
