/*
 * Exception type with a parameterless and a message constructor, both passing straight to
 * Exception.
 */
namespace Valbetro.PPTshare.Core.Security
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class InvalidQueryStringException : Exception
    {
        public InvalidQueryStringException()
        {
        }

        public InvalidQueryStringException(string message) : base(message)
        {
        }
    }
}
