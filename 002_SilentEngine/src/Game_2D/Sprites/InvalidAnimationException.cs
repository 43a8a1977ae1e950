/*
 * Declares an exception type that adds nothing to Exception; its constructors pass an optional
 * message and inner exception to the base class.
 */
using System;

namespace SilentEngine.Game_2D.Sprites
{
    public class InvalidAnimationException : Exception
    {
        public InvalidAnimationException()
        {
        }

        public InvalidAnimationException(string message)
            : base(message)
        {
        }

        public InvalidAnimationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
