namespace pl.com.mitaria.net
{
    /// <summary>
    /// Closed comes first, so it is the default value of the enum.
    /// </summary>
    public enum SessionState
    {
      Closed,
      Opened
    }

    /// <summary>
    /// Basic session interface. Each provider should implement this interface
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Session state readonly property.
        /// </summary>
        SessionState State { get; }

        /// <summary>
        /// Closes the session.
        /// </summary>
        void Close();
    }
}
