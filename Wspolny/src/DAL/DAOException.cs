using System;

namespace Wspolny.DAL
{
    /// <summary>
    /// Failure of a DAO operation; the cause is kept as the inner exception.
    /// </summary>
    public class DAOException : Exception
    {
        public DAOException(string aKomunikat) : base(aKomunikat) { }

        public DAOException(string aKomunikat, Exception aPrzyczyna) : base(aKomunikat, aPrzyczyna) { }
    }
}
