using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Microsoft.Data.Sqlite;
using NHibernate;
using NHibernate.Cfg;
using Utilities.Extensions;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// The default database: a SQLite file holding a table for each <see cref="DatabaseObject{T}"/> class, reached through NHibernate.
    /// </summary>
    public static class DatabaseManager
    {
        private const string s_DatabaseExtension = ".db";

        private static ISessionFactory s_SessionFactory;

        /// <summary>
        /// Opens (creating where needed) the default database and a table for each DatabaseObject class of the assembly.
        /// </summary>
        /// <param name="databaseName">The database file: a name or path, ".db" is added when it has no extension.</param>
        /// <param name="assembly">The assembly holding the stored classes.</param>
        public static void SetupDefaultDatabase(string databaseName, Assembly assembly)
        {
            var databasePath = Path.GetFullPath(Path.HasExtension(databaseName) ? databaseName : databaseName + s_DatabaseExtension);
            Directory.CreateDirectory(Path.GetDirectoryName(databasePath));

            var configuration = new Configuration();
            configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(SqliteDialect).AssemblyQualifiedName);
            configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, typeof(SqliteDriver).AssemblyQualifiedName);
            configuration.SetProperty(NHibernate.Cfg.Environment.ConnectionString, new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
            // Microsoft.Data.Sqlite has no schema collections to read the keywords from.
            configuration.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");

            foreach (var type in GetStoredTypes(assembly))
            {
                configuration.AddXmlString(CreateMapping(type));
            }

            using (var connection = new SqliteConnection(configuration.GetProperty(NHibernate.Cfg.Environment.ConnectionString)))
            {
                connection.Open();
                foreach (var statement in configuration.GenerateSchemaCreationScript(new SqliteDialect()))
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = statement;
                        command.ExecuteNonQuery();
                    }
                }
            }

            s_SessionFactory?.Dispose();
            s_SessionFactory = configuration.BuildSessionFactory();
        }

        internal static ISession OpenSession()
        {
            if (s_SessionFactory == null)
                throw new InvalidOperationException("The default database has not been set up (call DatabaseManager.SetupDefaultDatabase).");

            return s_SessionFactory.OpenSession();
        }

        private static Type[] GetStoredTypes(Assembly assembly)
        {
            return assembly.GetLoadableTypes().Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && IsDatabaseObject(x)).ToArray();
        }

        private static bool IsDatabaseObject(Type type)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(DatabaseObject<>))
                    return true;
            }
            return false;
        }

        private static string CreateMapping(Type type)
        {
            var mapping = new StringBuilder();
            mapping.AppendLine("<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\">");
            mapping.AppendFormat("<class name=\"{0}\" table=\"{1}\" lazy=\"false\">", SecurityElement.Escape(type.AssemblyQualifiedName), type.Name).AppendLine();
            mapping.AppendLine("<id name=\"Id\" column=\"Id\"><generator class=\"native\" /></id>");

            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.IsDefined(typeof(DatabaseFieldAttribute), true)))
            {
                mapping.AppendFormat("<property name=\"{0}\" unique=\"{1}\" />", property.Name, property.IsDefined(typeof(UniqueFieldAttribute), true) ? "true" : "false").AppendLine();
            }

            mapping.AppendLine("</class>");
            mapping.AppendLine("</hibernate-mapping>");
            return mapping.ToString();
        }
    }
}
