/*
 * Exception types for failed server exchanges. The base type carries the communication object and
 * session that the sending methods set through object initializers. ResultNullEwdException keeps
 * the parsed response that had no RESULT param. WrongResultEWDException keeps that response
 * together with the RESULT value the server returned. Those two are built without a message, so
 * Message holds the default text for Exception.
 */
using System;

namespace pl.com.mitaria.net.ewd
{
    /// <summary>
    /// Error of an EWD/iRap exchange; Communication and Session name the channel it came from.
    /// </summary>
    public class EWDException : Exception
    {
        /// <summary>
        /// Set by the throwing code after construction; it is null when the constructor alone is
        /// used.
        /// </summary>
        public ICommunication Communication { get; set; }
        public EWDSession Session { get; set; }

        public EWDException() { }
        public EWDException(String message) : base(message) { }
        public EWDException(String message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Raised when the iRap servlet refuses the login.</summary>
    public class LoginErrorEWDException : EWDException
    {
        public LoginErrorEWDException(String message) : base(message) { }
    }

    public class ResultNullEwdException : EWDException
    {
        public EWDCommunicationResponse Response { get; set; }

        public ResultNullEwdException(EWDCommunicationResponse Response)
        {
            this.Response = Response;
        }
    }

    public class WrongResultEWDException : EWDException
    {
        public EWDCommunicationResponse Response { get; set; }
        public String ServerResult { get; set; }

        public WrongResultEWDException(EWDCommunicationResponse Response, String ServerResult)
        {
            this.Response = Response;
            this.ServerResult = ServerResult;
        }

        public WrongResultEWDException(String message, EWDCommunicationResponse Response, String ServerResult)
            : base(message)
        {
            this.Response = Response;
            this.ServerResult = ServerResult;
        }
    }
}
