using System;


namespace ScannerControl
{
    /// <summary>
    /// Labels a scanner type with its manufacturer and name. No AttributeUsage is declared, so the
    /// language defaults apply.
    /// </summary>
    public class LaserScannerAttribute : Attribute
    {
        private readonly string _manufacturer;
        /// <summary>
        /// The manufacturer of the scanner.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
        }

        private readonly string _name;
        /// <summary>
        /// The name of the scanner.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Constructs a new instance of a LaserScannerAttribute.
        /// </summary>
        /// <param name="manufacturer">The manufacturer of the scanner.</param>
        /// <param name="name">The name of the scanner.</param>
        public LaserScannerAttribute(string manufacturer, string name)
        {
            // Both values are stored as given. A null for either is accepted.
            _manufacturer = manufacturer;
            _name = name;
        }
    }
}
