using System;
using System.Net;

namespace pl.com.mitaria.net
{
    /// <summary>
    /// Interface to comunication layer. It defines methods to communicate
    /// with external sources.
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// Proxy configuration for the communication.
        /// </summary>
        IWebProxy WebProxy { get; set; }

        /// <summary>
        /// Creates communication session with the server.
        /// </summary>
        /// <param name="Host">Connection string to remote server.</param>
        /// <param name="UserName">User Name for authentication.</param>
        /// <param name="Password">Password for authentication.</param>
        /// <param name="AdditionalData">Additional data for login.</param>
        /// <returns>Session to external server.</returns>
        ISession Login(Uri Host, String UserName, String Password,String AdditionalData);


        /// <summary>
        /// Sends license list request to server.
        /// </summary>
        /// <param name="Session">Session object to communicate.</param>
        /// <param name="WaitForResponse">True if wait for response</param>
        String SendListLic(ISession Session, bool WaitForResponse);

    }
}
