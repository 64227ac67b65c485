using System;

namespace Utilities.Attributes
{
    /// <summary>
    /// Names the resource file (its base name, e.g. "MotorControl.Localisation.UIStrings") that holds
    /// the translated descriptions of an enumeration's members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class ResourceLocationAttribute : Attribute
    {
        public ResourceLocationAttribute(string resourceLocation)
        {
            ResourceLocation = resourceLocation;
        }

        /// <summary>
        /// The base name of the resource file, as given to a ResourceManager.
        /// </summary>
        public string ResourceLocation { get; }
    }
}
