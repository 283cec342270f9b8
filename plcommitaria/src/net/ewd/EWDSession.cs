/*
 * Holds the client-side state of one server session: host address, client id from the server,
 * cookie and an Opened/Closed flag. A Guid identifies the session in log lines. Open and Close
 * only flip the flag and each throws InvalidOperationException when the state already matches, so
 * callers check State first. Neither method contacts the server. initializeNewSessionOnServer
 * fills ServerId and then calls Open, and sendData stores the cookie.
 */
using System;
using pl.com.mitaria.log;

namespace pl.com.mitaria.net.ewd
{
    /// <summary>
    /// Klasa sesji EWD.
    /// </summary>
    public class EWDSession : ISession
    {
        public String ServerId { get; set; }

        /// <summary>Identyfikator sesji.</summary>
        public Guid SessionGuid { get; set; }

        /// <summary>Identyfikator sesji na serwerze EWD.</summary>
        public String Cookie { get; set; }

        /// <summary>Adres serwera EWD.</summary>
        public Uri Host { get; set; }

        /// <summary>Status sesji EWD.</summary>
        public SessionState State { get; set; }

        /// <summary>Użytkownik.</summary>
        public String UserName { get; set; }

        /// <summary>Hasło.</summary>
        public String Password { get; set; }

        /// <summary>
        /// Konstruktor.
        /// Inicjalizuje adres serwera i identyfikator sesji.
        /// </summary>
        /// <param name="Host">Adres serwera EWD.</param>
        public EWDSession(Uri Host)
        {
            // Every new session starts Closed, so Close on a fresh session throws.
            State = SessionState.Closed;
            SessionGuid = Guid.NewGuid();
            this.Host = Host;
        }

        /// <summary>Otwiera sesję komunikacyjną.</summary>
        public void Open()
        {
            Log.DebugFormat("Opening session [{0}]", SessionGuid);
            // A second Open without a Close in between throws instead of silently succeeding.
            if (State == SessionState.Opened)
            {
                throw new InvalidOperationException(String.Format("Session [{0}] is already opened", SessionGuid));
            }
            State = SessionState.Opened;
            Log.DebugFormat("Session [{0}] is now opened", SessionGuid);
        }

        /// <summary>Zamyka sesję komunikacyjną.</summary>
        public void Close()
        {
            Log.DebugFormat("Closing session [{0}]", SessionGuid);
            // Closing twice throws, which is why callers test for Opened before calling Close.
            if (State == SessionState.Closed)
            {
                throw new InvalidOperationException(String.Format("Session [{0}] is already closed", SessionGuid));
            }
            State = SessionState.Closed;
            Log.DebugFormat("Session [{0}] is now closed", SessionGuid);
        }

        /// <summary>
        /// The cookie, user name and password are left out of this text, which the communication
        /// code writes to debug logs.
        /// </summary>
        public override String ToString()
        {
            return String.Format("EWDSession. Guid=[{0}], ServerId={1}, State={2}",
                                  SessionGuid, ServerId, State);
        }
    }
}
