/*
 * An attribute that stores one description string given at construction and exposes it read-only
 * through a virtual property.
 */
using System;

namespace UtilitiesLib.Attributes.API
{
    public class APIDescriptionAttribute : Attribute
    {
        public APIDescriptionAttribute(string description)
        {
            m_Description = description;
        }

        public virtual string APIDescription
        {
            get{ return m_Description; }
        }

        private string m_Description;

    }
}
