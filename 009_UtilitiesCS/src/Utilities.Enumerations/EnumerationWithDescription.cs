using System;

namespace Utilities.Enumerations
{
    /// <summary>
    /// An enumeration member with the text shown for it (e.g. in a combo box).
    /// </summary>
    public class EnumerationWithDescription
    {
        public EnumerationWithDescription(Enum enumeration, string description)
        {
            Enumeration = enumeration;
            Description = description;
        }

        public Enum Enumeration { get; }

        public string Description { get; }

        public bool EnumerationEquals(Enum enumeration)
        {
            return Equals(Enumeration, enumeration);
        }

        public bool DescriptionEquals(string description)
        {
            return string.Equals(Description, description);
        }
    }
}
