using NHibernate.Dialect;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// NHibernate's SQLite dialect, creating tables only where they do not exist yet, so the schema can be created on every start.
    /// </summary>
    public class SqliteDialect : SQLiteDialect
    {
        public override string CreateTableString => "create table if not exists";
    }
}
