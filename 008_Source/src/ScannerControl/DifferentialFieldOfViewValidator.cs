/*
 * Combines a vertical and a horizontal profile validator into one result whose IsValid is fixed at
 * construction as the AND of both axes.
 */
using PointsLib;
using System;

namespace ScannerControl
{
    public class DifferentialFieldOfViewValidator : IDifferentialFieldOfViewValidator
    {
        public IProfileFieldOfViewValidator Horizontal { get; private set; }

        public bool IsValid { get; private set; }

        public IProfileFieldOfViewValidator Vertical { get; private set; }

        private DifferentialFieldOfViewValidator(IProfileFieldOfViewValidator vertical, IProfileFieldOfViewValidator horizontal)
        {
            // Construction goes only through CreateFromProfiles, and a null validator for either
            // axis throws.
            if (vertical == null) throw new ArgumentNullException("vertical");
            if (horizontal == null) throw new ArgumentNullException("horizontal");

            IsValid = vertical.IsValid && horizontal.IsValid;
            Vertical = vertical;
            Horizontal = horizontal;
        }

        public static IDifferentialFieldOfViewValidator CreateFromProfiles(IProfileFieldOfViewValidator vertical,
			IProfileFieldOfViewValidator horizontal)
        {
            return new DifferentialFieldOfViewValidator(vertical, horizontal);
        }
    }
}
