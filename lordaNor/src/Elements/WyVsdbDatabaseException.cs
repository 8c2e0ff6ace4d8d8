/*
 * An Exception subclass that adds no members; its three constructors forward an optional message
 * and inner exception to the base class.
 */
using System;

namespace lordaNor.Elements
{
    public class WyVsdbDatabaseException : Exception
    {
        #region constructor & destructor

        public WyVsdbDatabaseException()
        {
        }

        public WyVsdbDatabaseException(string message) : base(message)
        {
        }

        public WyVsdbDatabaseException(string message, Exception inner) : base(message, inner)
        {
        }

        #endregion
    }
}
