using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NHibernate.Linq;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// A row of the default database: a class deriving from it is stored in a table of its own name,
    /// with an Id column and a column for each property marked [DatabaseField].
    /// </summary>
    public abstract class DatabaseObject<T> where T : DatabaseObject<T>
    {
        /// <summary>
        /// The row id; 0 until the object is first saved.
        /// </summary>
        public virtual int Id { get; protected set; }

        /// <summary>
        /// Loads the stored objects that match the predicate.
        /// </summary>
        public static IList<T> Load(Expression<Func<T, bool>> predicate)
        {
            using (var session = DatabaseManager.OpenSession())
            {
                return session.Query<T>().Where(predicate).ToList();
            }
        }

        /// <summary>
        /// Loads every stored object of the class.
        /// </summary>
        public static IList<T> LoadAll()
        {
            using (var session = DatabaseManager.OpenSession())
            {
                return session.Query<T>().ToList();
            }
        }

        /// <summary>
        /// Inserts the object, or updates its row if it was saved or loaded before.
        /// </summary>
        public virtual void Save()
        {
            using (var session = DatabaseManager.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.SaveOrUpdate(this);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Deletes the object's row (nothing for an object that was never saved).
        /// </summary>
        public virtual void Delete()
        {
            if (Id == 0)
                return;

            using (var session = new DatabaseSession())
            {
                session.Delete(this);
            }
        }
    }
}
