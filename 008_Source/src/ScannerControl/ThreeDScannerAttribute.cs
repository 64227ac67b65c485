using System;

namespace ScannerControl
{
    #region Attribute class
    /// <summary>
    /// This custom attribute forms a way of searching
    /// assemblies for ILaserScanner implementations.
    /// </summary>
    public class ThreeDScannerAttribute : Attribute
    {
        #region Private members
        /// <summary>
        /// Private accessor for the Manufacturer property.
        /// </summary>
        private readonly string _manufacturer;

        /// <summary>
        /// Private accessor for the Name property.
        /// </summary>
        private readonly string _name;
        #endregion

        #region Public Members
        /// <summary>
        /// Returns the name of the manufacturer that creates the scanner.
        /// </summary>
        public string Manufacturer { get { return _manufacturer; } }

        /// <summary>
        /// Returns the name of the particular 3D scanner source.
        /// </summary>
        public string Name { get { return _name; } }
        #endregion

        /// <summary>
        /// Attribute constructor with a few properties.
        /// </summary>
        /// <param name="manufacturer">Name of the manufacturer.</param>
        /// <param name="name">Name of the scanner.</param>
        public ThreeDScannerAttribute(string manufacturer, string name)
        {
            // Both values are required and fixed once set. Empty strings are accepted. Without an
            // AttributeUsage declaration, the attribute allows any target and only one use per
            // target.
            if (manufacturer == null)
                throw new ArgumentNullException("manufacturer");
            if (name == null)
                throw new ArgumentNullException("name");

            _manufacturer = manufacturer;
            _name = name;
        }
    }
    #endregion
}
