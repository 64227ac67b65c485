using System;
using NHibernate;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// A unit of work on the default database: the changes made through it are committed together when it is disposed.
    /// </summary>
    public class DatabaseSession : IDisposable
    {
        private readonly ISession m_Session;
        private readonly ITransaction m_Transaction;

        public DatabaseSession()
        {
            m_Session = DatabaseManager.OpenSession();
            m_Transaction = m_Session.BeginTransaction();
        }

        /// <summary>
        /// Deletes a stored object's row when the session is committed.
        /// </summary>
        public void Delete(object databaseObject)
        {
            m_Session.Delete(databaseObject);
        }

        public void Dispose()
        {
            try
            {
                m_Transaction.Commit();
            }
            finally
            {
                m_Transaction.Dispose();
                m_Session.Dispose();
            }
        }
    }
}
