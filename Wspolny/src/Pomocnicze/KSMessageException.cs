/*
 * Exception that can carry a details string separate from its message, which stays settable after
 * construction.
 */
using System;

namespace Wspolny.Pomocnicze
{
    public class KSMessageException : Exception
    {
        public string MessageDetails { get; set; }

        /// <summary>
        /// Wraps an inner exception and leaves MessageDetails null.
        /// </summary>
        public KSMessageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public KSMessageException(string message, string messageDetails = null)
            : base(message)
        {
            MessageDetails = messageDetails;
        }
    }
}
