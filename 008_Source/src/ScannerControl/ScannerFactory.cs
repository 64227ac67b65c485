using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utilities.Extensions;

namespace ScannerControl
{
    /// <summary>
    /// Static class to handle 3D scanners.
    /// </summary>
    public static class ScannerFactory
    {
        #region Variables and constants
        /// <summary>
        /// Dictionary mapping each scanner model to the parameterless constructor of its implementation.
        /// </summary>
        private static Dictionary<ScannerModelInfo, ConstructorInfo> _type_mapping = null;
        #endregion Variables and constants

        #region Private properties
        /// <summary>
        /// Private accessor for TypeMapping
        /// </summary>
        private static Dictionary<ScannerModelInfo, ConstructorInfo> TypeMapping
        {
            get
            {
                return _type_mapping;
            }

            set
            {
                _type_mapping = value;
            }
        }
        #endregion Private properties

        #region Public properties
        /// <summary>
        /// Returns a list of all 3D scanner manufacturer present in the
        /// assembly
        /// </summary>
        public static IEnumerable<ScannerManufacturer> ScannerManufacturers
        {
            get
            {
                return ScannerModels.Select(smi => new ScannerManufacturer(smi.Manufacturer)).Distinct();
            }
        }

        /// <summary>
        /// Returns a list of all scanner models for found in the assembly
        /// </summary>
        public static IEnumerable<ScannerModelInfo> ScannerModels
        {
            get
            {
                if (TypeMapping == null)
                {
                    generateTypeDictionary();
                }

                return TypeMapping.Keys;
            }
        }
        #endregion Public properties

        /// <summary>
        /// Returns all the scanner models for a particular manufacturer.
        /// </summary>
        /// <param name="manufacturer">Name of the manufacturer.</param>
        /// <returns>List of all the scanner models from a particular manufacturer.</returns>
        public static IEnumerable<string> GetModelsForManufacturer(string manufacturer)
        {
            if (manufacturer == null)
                throw new ArgumentNullException("manufacturer");

            var manufacturer_lw_inv = manufacturer.ToLowerInvariant();

            return (from smi in ScannerModels where smi.Manufacturer.ToLowerInvariant()
                == manufacturer_lw_inv select smi.Model);
        }

        /// <summary>
        /// With the given information about a model of scanner, return an ILaserScanner implementation for it.
        /// </summary>
        /// <param name="model_info">Information about the specific scanner.</param>
        /// <returns>A concrete ILaserScanner implementation; throws InvalidOperationException if not found.</returns>
        public static ILaserScanner GetScannerByManufacturerAndModel(ScannerModelInfo model_info)
        {
            if (model_info == null)
                throw new ArgumentNullException("model_info");

            if (TypeMapping == null)
            {
                generateTypeDictionary();
            }

            if (!TypeMapping.ContainsKey(model_info))
            {
                throw new InvalidOperationException();
            }

            return (ILaserScanner)_type_mapping[model_info].Invoke(
                new object[0]
                );
        }

        /// <summary>
        /// With the given information about a model of scanner, return an ILaserScanner implementation for it.
        /// </summary>
        /// <param name="manufacturer">The name of the manufacturer of the scanner.</param>
        /// <param name="model">The name of the scanner.</param>
        /// <returns>A concrete ILaserScanner implementation; throws InvalidOperationException if not found.</returns>
        public static ILaserScanner GetScannerByManufacturerAndModel(string manufacturer, string model)
        {
            if (manufacturer == null)
                throw new ArgumentNullException("manufacturer");

            if (model == null)
                throw new ArgumentNullException("model");

            if (TypeMapping == null)
            {
                generateTypeDictionary();
            }

            ScannerModelInfo info = new ScannerModelInfo(manufacturer, model);

            if (!TypeMapping.ContainsKey(info))
            {
                throw new InvalidOperationException();
            }

            return (ILaserScanner)_type_mapping[info].Invoke(
                new object[0]
            );
        }

        /// <summary>
        /// Generates a dictionary containing the constructor of each ILaserScanner implementation
        /// in the assembly, keyed by its model information.
        /// </summary>
        private static void generateTypeDictionary()
        {
            TypeMapping = (from tp in Assembly.GetExecutingAssembly().GetLoadableTypes()
                          where tp.GetInterfaces().Contains(typeof(ILaserScanner)) && tp.IsDefined(typeof(LaserScannerAttribute), true)
                          select new { Type = tp, ConstructorInfo = tp.GetConstructor(Type.EmptyTypes) }).
                          Where(kvp => kvp.ConstructorInfo != null).

                          Select(kvp =>
                              {
                                  LaserScannerAttribute attr = (LaserScannerAttribute)kvp.Type.GetCustomAttributes(typeof(LaserScannerAttribute), true).FirstOrDefault();

                                  return new { ModelInfo = new ScannerModelInfo(attr.Manufacturer, attr.Name), ConstructorInfo = kvp.ConstructorInfo };
                              }).ToDictionary(kvp => kvp.ModelInfo, kvp => kvp.ConstructorInfo);
        }
    }
}
