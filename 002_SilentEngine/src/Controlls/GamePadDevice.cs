using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SilentEngine.Controlls
{
    /// <summary>
    /// Reads the pad of each listener once per update and hands its state on. The game adds one
    /// instance to its components.
    /// </summary>
    public class GamePadDevice : GameComponent
    {
        private static List<KeyValuePair<IControllable, PlayerIndex>> _Listeners = new List<KeyValuePair<IControllable, PlayerIndex>>();
        private static Dictionary<IControllable, GamePadState> _LastStates = new Dictionary<IControllable, GamePadState>();

        public GamePadDevice(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The pad's current state becomes the listener's last state, so a button that is already
        /// held does not count as a new press.
        /// </summary>
        public static void Listen(IControllable listener, PlayerIndex player)
        {
            KeyValuePair<IControllable, PlayerIndex> entry = new KeyValuePair<IControllable, PlayerIndex>(listener, player);
            if (!_Listeners.Contains(entry))
            {
                _Listeners.Add(entry);
                _LastStates[listener] = GamePad.GetState(player);
            }
        }

        public static void Discard(IControllable listener, PlayerIndex player)
        {
            if (_Listeners.Remove(new KeyValuePair<IControllable, PlayerIndex>(listener, player)))
                _LastStates.Remove(listener);
        }

        /// <summary>
        /// The state handed to the listener in the previous update.
        /// </summary>
        public static GamePadState GetLastState(IControllable listener)
        {
            GamePadState state;
            _LastStates.TryGetValue(listener, out state);
            return state;
        }

        public override void Update(GameTime gameTime)
        {
            // A copy is walked, since listeners may discard themselves or add others meanwhile.
            foreach (KeyValuePair<IControllable, PlayerIndex> listener in _Listeners.ToArray())
            {
                if (!_Listeners.Contains(listener))
                    continue;

                GamePadState state = GamePad.GetState(listener.Value);
                listener.Key.UpdateControlls(state);

                if (_Listeners.Contains(listener))
                    _LastStates[listener.Key] = state;
            }

            base.Update(gameTime);
        }
    }
}
