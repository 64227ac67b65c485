using System.Data.Common;
using Microsoft.Data.Sqlite;
using NHibernate.Driver;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// NHibernate driver for a SQLite file through Microsoft.Data.Sqlite.
    /// </summary>
    public class SqliteDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new SqliteConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqliteCommand();
        }

        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        public override bool SupportsMultipleOpenReaders => false;

        public override bool SupportsMultipleQueries => false;

        public override bool SupportsNullEnlistment => false;
    }
}
