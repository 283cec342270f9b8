/*
 * Gathers diagnostic facts about the database server: Firebird monitoring data, engine version and
 * file size, and Oracle version, edition, creation date, last backup, used space and free space.
 * Most methods catch every exception and return null, so null means either "not available on this
 * server" or "query failed" and callers cannot tell these apart. The Oracle methods build on each
 * other. GetOracleFreeSpace needs a version and an edition, which it fetches when not given. It
 * gets the used size from GetOracleDatabaseSize, which turns the version into a major number and
 * picks a query in GetDBSize. It then subtracts that size from a per-version byte limit.
 */
using System;
using System.Text.RegularExpressions;
using FirebirdSql.Data.FirebirdClient;
using NHibernate.Transform;
using System.Collections.Generic;
using System.Linq;
using Wspolny.DAL.DTO;
using Wspolny.DAL.Entities;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Type;

namespace Wspolny.DAL.DAO
{
    public class DAOInformacjeOBazieDanych : DAOBazowa
    {

        /// <summary>
        /// Byte limits used only by GetOracleFreeSpace for the XE edition, chosen by major version;
        /// 4294967296 is 4 × 1024³.
        /// </summary>
        private static readonly long ORACLE_10_MAX_SPACE_BYTES = 4294967296L; // 4 GB
        private static readonly long ORACLE_11_MAX_SPACE_BYTES = 11811160064L; // 11 GB
        private static readonly long ORACLE_18_MAX_SPACE_BYTES = 12884901888L; // 12 GB





        /// <summary>
        /// Reads the single row of mon$database into a DTO. AliasToBean sets properties by column
        /// alias, so each alias must match a MonDatabaseDTO property name, and AddScalar fixes the
        /// CLR type of each value. FirstOrDefault gives null when no row comes back.
        /// </summary>
        public MonDatabaseDTO DajMonDatabase() 
        {
            
            string sql =
    @"select
    cast(MON$CREATION_DATE as timestamp) as CreationDate
,   MON$OLDEST_TRANSACTION as OldestTransaction
,   MON$OLDEST_ACTIVE as OldestActive
,   MON$OLDEST_SNAPSHOT as OldestSnapshot
,   MON$SWEEP_INTERVAL as SweepInterval
,   MON$NEXT_TRANSACTION as NextTransaction
,   MON$ODS_MAJOR as OdsMajor
,   MON$ODS_MINOR as OdsMinor
from mon$database";
            var query = this.Session.CreateSQLQuery(sql);
            query
                .AddScalar("CreationDate", NHibernateUtil.DateTime)
                .AddScalar("OldestTransaction", NHibernateUtil.Int64)
                .AddScalar("OldestActive", NHibernateUtil.Int64)
                .AddScalar("OldestSnapshot", NHibernateUtil.Int64)
                .AddScalar("NextTransaction", NHibernateUtil.Int64)
                .AddScalar("SweepInterval", NHibernateUtil.Int32)
                .AddScalar("OdsMajor", NHibernateUtil.Int32)
                .AddScalar("OdsMinor", NHibernateUtil.Int32)
                .SetResultTransformer(Transformers.AliasToBean<MonDatabaseDTO>());
            MonDatabaseDTO monDatabase = query.List<MonDatabaseDTO>().FirstOrDefault();
            return monDatabase;
        }

        public IQueryable<ERdbBackupHistory> DajRdbBackupHistory()
        {
            return this.Session.Query<ERdbBackupHistory>();
        }

        /// <summary>
        /// Returns transactions in state 1 whose id is below TransNo, together with the remote
        /// process of the attachment that owns each one. For example, TransNo 1000 returns such
        /// transactions with ids up to 999. An empty list means none match.
        /// </summary>
        public IList<MonTransDTO> GetTransactionsOlderThan(long TransNo) 
        {
            
            string sql =
    @" select cast(t.MON$TIMESTAMP as TIMESTAMP) as TransTimestamp, a.MON$REMOTE_PROCESS as RemoteProcess 
       from MON$TRANSACTIONS t
       inner join MON$ATTACHMENTS a on a.MON$ATTACHMENT_ID = t.MON$ATTACHMENT_ID
       where t.MON$STATE = 1 and t.MON$TRANSACTION_ID < :idtr";
            var query = this.Session.CreateSQLQuery(sql);
            query.SetInt64("idtr", TransNo);

            query
                .AddScalar("TransTimestamp", NHibernateUtil.DateTime)
                .AddScalar("RemoteProcess", NHibernateUtil.String)
                .SetResultTransformer(Transformers.AliasToBean<MonTransDTO>());
            IList<MonTransDTO> transactions = query.List<MonTransDTO>();
            return transactions;
        }

        public string GetFirebirdDBMSVersion()
        {
            try
            {
                // Firebird-only context call; on any other engine or any error the catch returns
                // null.
                return this.Session.CreateSQLQuery("select rdb$get_context('SYSTEM', 'ENGINE_VERSION') from rdb$database").UniqueResult<string>();
            }
            catch
            {
                return null;
            }           
        }

        /// <summary>
        /// Computes the file size as pages times page size, e.g. 1000 pages of 8192 bytes gives
        /// 8192000 bytes.
        /// </summary>
        public long? GetFirebirdDatabaseSize()
        {            
            try
            {
                return this.Session.CreateSQLQuery("select cast(mon$pages * mon$page_size as bigint) from mon$database").UniqueResult<long?>();
            }
            catch
            {
                return null;
            }           
        }

        public string GetOracleDBMSVersion()
        {
            try
            {
                // Takes the first run of digits joined by dots from the banner, e.g. "Release
                // 11.2.0.2.0 - Production" yields "11.2.0.2.0". A null banner makes Regex.Match
                // throw, which the catch turns into null.
                string banner = this.Session.CreateSQLQuery("SELECT BANNER FROM V$VERSION WHERE BANNER LIKE 'Oracle%'").UniqueResult<string>();
                string pattern = @"\d+(?:\.\d+)+";
                return Regex.Match(banner, pattern, RegexOptions.IgnoreCase).Value;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the banner for Express, then Standard, then Enterprise, so the first word found
        /// wins. "B/D" is returned when none of them appears, and null when the query fails or
        /// yields no banner.
        /// </summary>
        public string GetOracleDBMSVersionType()
        {
            try
            {
                string banner = this.Session.CreateSQLQuery("SELECT BANNER FROM V$VERSION WHERE BANNER LIKE 'Oracle%'").UniqueResult<string>();

                if (banner.Contains("Express"))
                {
                    return "XE";
                }
                else if (banner.Contains("Standard"))
                {
                    return "Standard";
                }
                else if (banner.Contains("Enterprise"))
                {
                    return "Enterprise";
                }
                else
                {
                    return "B/D";
                }
            }
            catch
            {
                return null;
            }
        }

        public DateTime? GetOracleCreationDate(string username)
        {
            try
            {
                // The user name is bound as a parameter. No matching user gives a null result.
                string query = "SELECT CREATED FROM ALL_USERS WHERE USERNAME = :username";
                return this.Session.CreateSQLQuery(query).SetString("username", username).UniqueResult<DateTime?>();
            }
            catch
            {
                return null;
            }
        }

        public DateTime? GetOracleLastBackupDate()
        {
            try
            {
                // Descending order with ROWNUM 1 returns the latest completion time among the
                // backup files.
                return this.Session.CreateSQLQuery("SELECT COMPLETION_TIME FROM (SELECT COMPLETION_TIME FROM V$BACKUP_FILES ORDER BY COMPLETION_TIME DESC NULLS LAST ) WHERE ROWNUM = 1").UniqueResult<DateTime?>();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the text before the first dot, so "18.4.0.0.0" gives 18. Text that does not parse
        /// leaves TryParse's 0, and a null input throws inside the try and also returns 0.
        /// </summary>
        private int GetMajorVersion(string fullVersion)
        {
            int majorVersion = 0;
            
            try
            {
                    int.TryParse(fullVersion.Split('.')[0], out majorVersion);
                    return majorVersion;
            }

            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns free bytes only for the XE edition; every other edition gets null. Missing
        /// arguments are fetched here, and the used size comes from the data-file query
        /// (basicPermissionUsedSpaceQuery false). Example: version "11.2.0.2.0" with 2147483648
        /// bytes used gives 11811160064 − 2147483648 = 9663676416.
        /// </summary>
        public long? GetOracleFreeSpace(string dbmsVersion = null, string dbmsType = null)
        {
            try
            {
                if (dbmsVersion == null)
                {
                dbmsVersion = this.GetOracleDBMSVersion();
                }

                if (dbmsType == null)
                {
                dbmsType = this.GetOracleDBMSVersionType();
                }

                long? databaseSize = this.GetOracleDatabaseSize(false, dbmsVersion);

                if (dbmsType != "XE")
                {
                    return null;
                }

                if (dbmsVersion == null || databaseSize == null)
                {
                    return null;
                }
                int majorVersion = this.GetMajorVersion(dbmsVersion);

                if (majorVersion == 10)
                {
                    var maxDatabaseSize = ORACLE_10_MAX_SPACE_BYTES;
                    return Convert.ToInt64(maxDatabaseSize - databaseSize);
                }
                else if (majorVersion == 11)
                {
                    var maxDatabaseSize = ORACLE_11_MAX_SPACE_BYTES;
                    return Convert.ToInt64(maxDatabaseSize - databaseSize);
                }
                else if (majorVersion == 18)
                {
                    var maxDatabaseSize = ORACLE_18_MAX_SPACE_BYTES;
                    return Convert.ToInt64(maxDatabaseSize - databaseSize);
                }
                else
                {
                    // zakladajac minimalna wersje na 10 (i aktualizowane maksimum przestrzeni dyskowej powyzej)
                    var maxDatabaseSize = ORACLE_10_MAX_SPACE_BYTES;
                    return Convert.ToInt64(maxDatabaseSize - databaseSize);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves the version when none is passed, because GetDBSize needs the major number to
        /// choose its query. With basicPermissionUsedSpaceQuery true the size is summed from the
        /// current user's segments instead of from the data files.
        /// </summary>
        public long? GetOracleDatabaseSize(bool basicPermissionUsedSpaceQuery, string dbmsVersion = null) 
        {
            try
            {
                if (dbmsVersion == null)
                {
                dbmsVersion = this.GetOracleDBMSVersion();
                }

                if (dbmsVersion != null)
                {
                    int majorVersion = this.GetMajorVersion(dbmsVersion);
                    return this.GetDBSize(majorVersion, basicPermissionUsedSpaceQuery);
                }
                else
                {
                    return null;
                }    
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The user_segments query sums only the segments owned by the connected user. The
        /// dba_data_files query always leaves out UNDO and SYSAUX tablespaces, and for major
        /// version 10 it also leaves out SYSTEM. SUM returns an Oracle NUMBER read as decimal, then
        /// converted to long.
        /// </summary>
        private long? GetDBSize(int version, bool basicPermissionUsedSpaceQuery)
        {
            try
            {
                if (basicPermissionUsedSpaceQuery)
                {
                    string query = @"select sum(bytes) as DBSize from user_segments";
                    decimal? dbSize = this.Session.CreateSQLQuery(query).UniqueResult<decimal?>();

                    if (dbSize != null)
                    {
                    return Convert.ToInt64(dbSize);
                    }
                }
                else
                {
                    string query = "";
                    if (version == 10)
                    {
                    query = @"select sum(bytes) from dba_data_files where tablespace_name not like 'UNDO%' and tablespace_name <> 'SYSAUX' and tablespace_name <> 'SYSTEM'";
                    }
                    else
                    {
                    query = @"select sum(bytes) from dba_data_files where tablespace_name not like 'UNDO%' and tablespace_name <> 'SYSAUX'";
                    }
                    decimal? dbSize = this.Session.CreateSQLQuery(query).UniqueResult<decimal?>();

                    if (dbSize != null)
                    {
                        return Convert.ToInt64(dbSize);
                    }
                }
                // Reached when the SUM came back null, for example when there are no segments or
                // files to add up.
                return null;
            }

            catch
            {
                return null;
            }
        }
    }
}
