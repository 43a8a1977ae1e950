using System;

namespace SilentEngine.Game_2D
{
    /// <summary>
    /// A generic out of bounds exception
    /// </summary>
    public class OutOfBounds : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public OutOfBounds()
            : base()
        {
        }

        /// <summary>
        /// Constructor provides a specific message
        /// </summary>
        /// <param name="message">Message for further details</param>
        public OutOfBounds(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor providing specific message and inner exception
        /// </summary>
        /// <param name="message">Message for further details</param>
        /// <param name="inner">An exception that also occured</param>
        public OutOfBounds(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
