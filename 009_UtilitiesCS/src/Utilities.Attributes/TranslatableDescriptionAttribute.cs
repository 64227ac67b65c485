using System;

namespace Utilities.Attributes
{
    /// <summary>
    /// Gives the key, in the resource file named by the enumeration's <see cref="ResourceLocationAttribute"/>,
    /// of the translated description of an enumeration member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class TranslatableDescriptionAttribute : Attribute
    {
        public TranslatableDescriptionAttribute(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The resource key of the description.
        /// </summary>
        public string Key { get; }
    }
}
