using System.Data.Common;
using System.Data.OracleClient;
using FirebirdSql.Data.FirebirdClient;
using Wspolny.Logika;

namespace Wspolny.DAL
{
    /// <summary>
    /// Database engine the agent connects to. The implicit values are Oracle=0 and Firebird=1.
    /// </summary>
    public enum TypBazyDanychAgenta
    { 
        /// <summary>
        /// Oracle DB
        /// </summary>
        Oracle,
        /// <summary>
        /// Firebird DB
        /// </summary>
        Firebird
    }
}
