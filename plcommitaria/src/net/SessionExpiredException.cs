/*
 * Exception that carries the session found expired; SendDocument and Send close that session
 * before throwing it.
 */
using System;

namespace pl.com.mitaria.net
{
    public class SessionExpiredException : Exception
    {
        public ISession Session
        {
            get;
            set;
        }
        
        public SessionExpiredException(ISession Session)
            : base()
        {
            this.Session = Session;
        }
    }
}
