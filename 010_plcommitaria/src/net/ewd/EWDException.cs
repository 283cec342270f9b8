using System;

namespace pl.com.mitaria.net.ewd
{
    /// <summary>
    /// Raised when a reply carries no RESULT param and is not a lost-session page.
    /// </summary>
    public class ResultNullEwdException : EWDException
    {
        public EWDCommunicationResponse Response { get; set; }

        public ResultNullEwdException(EWDCommunicationResponse Response)
        {
            this.Response = Response;
        }
    }

    /// <summary>
    /// Raised when RESULT is present but not "OK"; ServerResult holds the value returned.
    /// </summary>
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
