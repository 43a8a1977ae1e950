/*
 * Exception type whose three constructors pass no arguments, a message, or a message and an inner
 * exception straight to Exception.
 */
using System;

namespace SilentEngine.Game_2D.Character
{
    public class InvalidJumpHeight : Exception
    {
        public InvalidJumpHeight()
            : base()
        {
        }

        public InvalidJumpHeight(string message)
            : base(message)
        {
        }

        public InvalidJumpHeight(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
