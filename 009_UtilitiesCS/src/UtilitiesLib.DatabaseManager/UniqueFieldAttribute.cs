using System;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// Marks a stored property whose value must be unique in its table; saving a duplicate throws NHibernate's GenericADOException.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UniqueFieldAttribute : Attribute
    {
    }
}
