// Stand-in for the console's sign-in service and message boxes
// (Microsoft.Xna.Framework.GamerServices), which MonoGame does not have. One profile is signed
// in on PlayerIndex.One; GAMER_GUEST=1 makes it a guest. Message boxes are written to the console
// and answered with their focus button. Trial mode always answers "trial".
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedInGamer
    {
        private static bool _playerOneSignedIn = true;

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        private SignedInGamer(PlayerIndex index)
        {
            PlayerIndex = index;
            Gamertag = "Player" + ((int)index + 1);
            IsGuest = Environment.GetEnvironmentVariable("GAMER_GUEST") == "1";
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public string Gamertag { get; private set; }

        public bool IsGuest { get; private set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return new SignedInGamerCollection(); }
        }

        public class SignedInGamerCollection
        {
            /// <summary>
            /// The signed-in profile at that index, or null when nobody is signed in there.
            /// </summary>
            public SignedInGamer this[PlayerIndex index]
            {
                get { return index == PlayerIndex.One && _playerOneSignedIn ? new SignedInGamer(index) : null; }
            }
        }

        /// <summary>
        /// Host side: the profile on that index signs out, which raises SignedOut.
        /// </summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = SignedInGamers[index];
            if (gamer == null)
                return;

            _playerOneSignedIn = false;
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }

        /// <summary>
        /// Host side: the profile of PlayerIndex.One signs in again.
        /// </summary>
        public static void SignIn()
        {
            _playerOneSignedIn = true;
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The game runs as an unpaid trial. Only a test may change this.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible { get; private set; }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            if (IsVisible)
                throw new InvalidOperationException("A message box is already shown.");

            IsVisible = true;
            Console.WriteLine("[{0}] {1}: {2} ({3})", icon, title, text, string.Join(" / ", buttons));
            return CompletedResult.Complete((int?)focusButton, callback, state);
        }

        /// <summary>
        /// The chosen button; the box is closed.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            IsVisible = false;
            return (int?)((CompletedResult)result).Value;
        }
    }
}
