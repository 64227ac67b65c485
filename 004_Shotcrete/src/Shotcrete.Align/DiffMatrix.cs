/*
 * Holds four numbers, X, Y, Z and overall, which the runner fills with RMSE values. Converts them
 * to and from one comma-separated line written in the invariant culture.
 */
using System.Globalization;
using UtilitiesLib.Extensions;

namespace Shotcrete.Align
{
    public class DiffMatrix
    {
        #region Public Properties

        /// <summary>
        /// The setters are private, so the values are fixed once constructed.
        /// </summary>
        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        public double Overall { get; private set; }

        #endregion

        #region Public Constructors

        public DiffMatrix(double x, double y, double z, double overall)
        {
            X = x;
            Y = y;
            Z = z;
            Overall = overall;
        }

        /// <summary>
        /// Expects at least four invariant-culture numbers, for example "0.01,0.02,0.005,0.023".
        /// Fewer parts raise IndexOutOfRangeException, non-numeric parts raise FormatException, and
        /// extra parts are ignored.
        /// </summary>
        public DiffMatrix(string matrix)
        {
            string[] split = matrix.Split(',');
            X = double.Parse(split[0], CultureInfo.InvariantCulture);
            Y = double.Parse(split[1], CultureInfo.InvariantCulture);
            Z = double.Parse(split[2], CultureInfo.InvariantCulture);
            Overall = double.Parse(split[3], CultureInfo.InvariantCulture);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the layout the string constructor parses. The invariant culture keeps the decimal
        /// point from clashing with the comma separator.
        /// </summary>
        public override string ToString()
        {
            return X.ToString(CultureInfo.InvariantCulture) + "," +
                   Y.ToString(CultureInfo.InvariantCulture) + "," +
                   Z.ToString(CultureInfo.InvariantCulture) + "," +
                   Overall.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
