using System;

namespace UtilitiesLib.DatabaseManager
{
    /// <summary>
    /// Marks a property of a <see cref="DatabaseObject{T}"/> that is stored as a column of its table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DatabaseFieldAttribute : Attribute
    {
    }
}
