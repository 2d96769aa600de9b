/*
 * The game's own exception type, optionally keeping the exception that caused it.
 */
using System;

namespace Impeller
{
    internal class GameException : Exception
    {
        public GameException(string message) : base(message)
        {
        }

        public GameException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
