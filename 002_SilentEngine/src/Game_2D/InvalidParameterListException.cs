using System;

namespace SilentEngine.Game_2D
{
    /// <summary>
    /// Exception is thrown when a array does not contain the expected amount of elements.
    /// </summary>
    public class InvalidParameterListException : Exception
    {
        /// <summary>
        /// An empty constructor that passes straight to the base Exception.
        /// </summary>
        public InvalidParameterListException()
            : base()
        {
        }
        public InvalidParameterListException(string message)
            : base(message)
        {
        }
        public InvalidParameterListException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
