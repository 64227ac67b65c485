using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathsLib;
using PointsLib.Monitoring;
using PointsLib.VTKFunctions;

namespace PointsLib.VTK
{
    /// <summary>
    /// Meshes an unwrapped tunnel (points keyed by their unwrapped coordinates, X along the axis, as
    /// <see cref="Projections.TunnelUnwrapRenderer"/> makes them) and measures the volume it encloses.
    /// </summary>
    public class MeshMaker
    {
        // cells are this many times the mean point spacing, so that few stay empty
        private const double s_CellsPerPointSpacing = 2.0;

        private readonly IDictionary<I2DCoordinate, IMonitorable> m_Projection;

        public MeshMaker(IDictionary<I2DCoordinate, IMonitorable> projection)
        {
            m_Projection = projection;
        }

        /// <summary>
        /// Told what the meshing is doing.
        /// </summary>
        public Action<string> StatusUpdate { get; set; }

        /// <summary>
        /// The volume between the unwrapped surface and the tunnel's axis (for a lining all round, the cross-section's
        /// area times the length). The axis's direction is read back from the unwrapping (each point's X is its
        /// distance along it), and its place is the centre of the least-squares circle of the points across it. The
        /// surface is meshed on a grid of axial distance by angle about the axis, each cell holding the mean squared
        /// distance of its points from the axis (empty cells between full ones around the axis interpolated), and
        /// each cell adds its angle times its length times half that mean. 0 for fewer than four points.
        /// </summary>
        public double GetVolumeFromUnwrappedMesh()
        {
            KeyValuePair<I2DCoordinate, IMonitorable>[] pairs = m_Projection.ToArray();
            if (pairs.Length < 4)
            {
                return 0;
            }
            StatusUpdate?.Invoke("Finding the axis of the unwrapped tunnel.");
            Vector<double> fit = Matrix<double>.Build.DenseOfRowArrays(pairs.Select(p => new[] { p.Value.X, p.Value.Y, p.Value.Z, 1 }))
                .QR().Solve(Vector<double>.Build.DenseOfEnumerable(pairs.Select(p => p.Key.X)));
            Vector3d axis = new Vector3d(fit[0], fit[1], fit[2]);
            if (!(axis.Magnitude > 0))
            {
                return 0;
            }
            axis = axis.Normalised;
            Vector3d[] across = TunnelUnwrapHelper.perpendiculars(axis);
            Vector<double> circle = Matrix<double>.Build.DenseOfRowArrays(pairs.Select(p => new[] { p.Value.AsVector3d().Dot(across[0]), p.Value.AsVector3d().Dot(across[1]), 1 }))
                .QR().Solve(Vector<double>.Build.DenseOfEnumerable(pairs.Select(p => -p.Value.AsVector3d().PerpendicularProjection(axis).SqMagnitude)));
            Vector3d centre = across[0] * (-circle[0] / 2) + across[1] * (-circle[1] / 2);

            Vector3d[] radial = pairs.Select(p => (p.Value.AsVector3d() - centre).PerpendicularProjection(axis)).ToArray();
            Vector3d middle = radial.Aggregate(Vector3d.Zero, (sum, r) => sum + r.Normalised);
            Vector3d reference = middle.Magnitude > 1e-6 * radial.Length ? middle.Normalised : across[0];
            Vector3d side = axis.Cross(reference);
            double[] s = pairs.Select(p => p.Key.X).ToArray();
            double[] theta = radial.Select(r => Math.Atan2(r.Dot(side), r.Dot(reference))).ToArray();
            double[] squared = radial.Select(r => r.SqMagnitude).ToArray();

            StatusUpdate?.Invoke("Meshing the unwrapped tunnel.");
            double sMin = s.Min(), sLength = s.Max() - sMin;
            double thetaMin = theta.Min(), thetaRange = theta.Max() - thetaMin;
            double meanRadius = squared.Average(Math.Sqrt);
            double cell = s_CellsPerPointSpacing * Math.Sqrt(sLength * thetaRange * meanRadius / pairs.Length);
            if (!(cell > 0))
            {
                return 0;
            }
            int columns = Math.Max(1, (int)Math.Ceiling(sLength / cell));
            int rows = Math.Max(1, (int)Math.Ceiling(thetaRange * meanRadius / cell));
            var sums = new double[columns, rows];
            var counts = new int[columns, rows];
            for (int i = 0; i < pairs.Length; i++)
            {
                int column = Math.Min(columns - 1, (int)((s[i] - sMin) / sLength * columns));
                int row = Math.Min(rows - 1, (int)((theta[i] - thetaMin) / thetaRange * rows));
                sums[column, row] += squared[i];
                counts[column, row]++;
            }

            StatusUpdate?.Invoke("Calculating the volume of the unwrapped tunnel.");
            double cellVolume = sLength / columns * thetaRange / rows / 2;
            double volume = 0;
            for (int column = 0; column < columns; column++)
            {
                int previous = -1;
                for (int row = 0; row < rows; row++)
                {
                    if (counts[column, row] == 0)
                    {
                        continue;
                    }
                    double mean = sums[column, row] / counts[column, row];
                    volume += cellVolume * mean;
                    if (previous >= 0)
                    {
                        // the empty cells since the last full one take values on the line between the two
                        double last = sums[column, previous] / counts[column, previous];
                        for (int gap = previous + 1; gap < row; gap++)
                        {
                            volume += cellVolume * (last + (mean - last) * (gap - previous) / (row - previous));
                        }
                    }
                    previous = row;
                }
            }
            return volume;
        }
    }
}
