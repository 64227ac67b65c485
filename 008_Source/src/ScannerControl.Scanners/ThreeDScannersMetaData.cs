/*
 * Links scanner types to WPF user controls through an attribute put on control classes. On first
 * lookup the factory reflects over the executing assembly and caches a scanner-type to
 * control-type dictionary in a static field. Later it builds a control by calling that control's
 * constructor with the scanner.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ScannerControl.Scanners
{
    public class ThreeDScannerControlAttribute: Attribute
    {
        public Type ScannerType { get { return _scanner_type; } }

        private Type _scanner_type;

        public ThreeDScannerControlAttribute(Type scanner_type)
        {
            if (scanner_type == null)
            {
                throw new ArgumentNullException("scanner_type");
            }

            _scanner_type = scanner_type;
        }
    }

    public class ThreeDScannerControlFactory
    {
        static Dictionary<Type, Type> _type_mapping;

        static Dictionary<Type, Type> typeMapping
        {
            get {
                // Builds the dictionary only on the first read, while the backing field is still
                // null.
                if (_type_mapping == null) { generateTypeDictionary(); }
                return _type_mapping;
            }

            set { _type_mapping = value; }
        }

        public static UserControl CreateUserControlForScannerType(I3DScanner scanner)
        {
            if (scanner == null) { throw new ArgumentNullException("scanner"); }
            // Lookup uses the exact runtime type, so a subclass of a mapped scanner type is not
            // found and this throws.
            if (!typeMapping.ContainsKey(scanner.GetType())) { throw new InvalidOperationException(); }

            // The control type needs a public constructor taking exactly one I3DScanner parameter.
            return (UserControl)typeMapping[scanner.GetType()].GetConstructor(new Type[] { typeof(I3DScanner) }).Invoke(new object[] { scanner });
        }


        private static void generateTypeDictionary()
        {
            // ToDictionary throws ArgumentException if two controls name the same scanner type.
            typeMapping = Assembly.GetExecutingAssembly().GetTypes()
                 .Where(tp => tp.IsDefined(typeof(ThreeDScannerControlAttribute), true))
                 .SelectMany(tp => tp.GetCustomAttributes(typeof(ThreeDScannerControlAttribute), true).Cast<ThreeDScannerControlAttribute>()
                 .Select(lfta => new { ScannerType = lfta.ScannerType, ControlType = tp }))
                 .ToDictionary(kvp => kvp.ScannerType, kvp => kvp.ControlType);
        }
    }
}
