using Microsoft.Xna.Framework;

namespace SilentEngine.Physics
{
    /// <summary>
    /// Gives the speed change gravity makes in the current frame: the strength times the seconds
    /// of the last update. Read it with an explicit cast to float.
    /// </summary>
    public class GravityDevice : GameComponent
    {
        private float _Strength;
        private float _Change;

        public GravityDevice(Game game, float strength)
            : base(game)
        {
            _Strength = strength;
        }

        public override void Update(GameTime gameTime)
        {
            _Change = _Strength * (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        public static explicit operator float(GravityDevice gravity)
        {
            return gravity._Change;
        }
    }
}
