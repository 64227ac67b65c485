using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Core;

namespace PointsLib.Targets
{
    /// <summary>
    /// A scanner calibration found from control targets: surveyed = Tilt x (RangeCorrectionFactor x measured).
    /// </summary>
    public class MatchingCalibration
    {
        public MatchingCalibration(double range_correction_factor, RealMatrix tilt, bool is_valid)
        {
            RangeCorrectionFactor = range_correction_factor;
            Tilt = tilt;
            IsValid = is_valid;
        }

        public double RangeCorrectionFactor { get; }

        /// <summary>
        /// 3x3 rotation.
        /// </summary>
        public RealMatrix Tilt { get; }

        public bool IsValid { get; }
    }

    internal static class TiltRotation
    {
        /// <summary>
        /// Rz(psi) Ry(phi) Rx(theta), row by row.
        /// </summary>
        internal static double[][] Rows(double theta, double phi, double psi)
        {
            double ct = Math.Cos(theta), st = Math.Sin(theta), cp = Math.Cos(phi), sp = Math.Sin(phi), cs = Math.Cos(psi), ss = Math.Sin(psi);
            return new[]
            {
                new[] { cs * cp, cs * sp * st - ss * ct, cs * sp * ct + ss * st },
                new[] { ss * cp, ss * sp * st + cs * ct, ss * sp * ct - cs * st },
                new[] { -sp, cp * st, cp * ct }
            };
        }

        internal static Vector3d Apply(double[][] rows, Vector3d v)
        {
            return new Vector3d(
                rows[0][0] * v.X + rows[0][1] * v.Y + rows[0][2] * v.Z,
                rows[1][0] * v.X + rows[1][1] * v.Y + rows[1][2] * v.Z,
                rows[2][0] * v.X + rows[2][1] * v.Y + rows[2][2] * v.Z);
        }
    }

    /// <summary>
    /// Finds the range correction factor and the tilt (angles theta about X, phi about Y, psi about Z) that take
    /// the calculated target positions onto the surveyed ones, by Gauss-Newton least squares.
    /// </summary>
    public class ControlPointNonLinearLeastSquares
    {
        private readonly List<Vector3d> _truth;
        private readonly List<Vector3d> _calculated;
        private readonly double _tolerance;
        private VectorNd _parameters;

        public ControlPointNonLinearLeastSquares(List<I3DCoordinate> truth, List<I3DCoordinate> calculated,
            double guess_rcf, Angle guess_theta, Angle guess_phi, Angle guess_psi, double tolerance)
        {
            _truth = truth.Select(pt => pt.AsVector3d()).ToList();
            _calculated = calculated.Select(pt => pt.AsVector3d()).ToList();
            _parameters = new VectorNd(new[] { guess_rcf, (double)guess_theta, (double)guess_phi, (double)guess_psi });
            _tolerance = tolerance;
        }

        public double RCF
        {
            get { return _parameters[0]; }
        }

        public RealMatrix Tilt
        {
            get { return RealMatrix.FromRowVectors(TiltRotation.Rows(_parameters[1], _parameters[2], _parameters[3])); }
        }

        /// <summary>
        /// Iterates from the guesses until the residual changes by less than the tolerance (relative) or is below it,
        /// or <paramref name="max_iterations"/> steps are done.
        /// </summary>
        public void Match(int max_iterations)
        {
            FSharpFunc<VectorNd, double>[] residuals = Enumerable.Range(0, _truth.Count).SelectMany(i => Enumerable.Range(0, 3)
                .Select(axis => FuncConvert.FromFunc((VectorNd p) => component(TiltRotation.Apply(TiltRotation.Rows(p[1], p[2], p[3]), p[0] * _calculated[i]) - _truth[i], axis))))
                .ToArray();
            var criterion = FuncConvert.FromFunc((FSharpFunc<VectorNd, double>[] funcs) => FuncConvert.FromFunc((VectorNd point) => FuncConvert.FromFunc((VectorNd next) =>
            {
                double before = GaussNewton.residual(funcs, point), after = GaussNewton.residual(funcs, next);
                return Math.Abs(before - after) <= _tolerance * before || after <= _tolerance
                    ? Iteration.ConvergenceStatus<double, double, Unit>.NewHasConverged(after)
                    : Iteration.ConvergenceStatus<double, double, Unit>.NewNotYetConverged(after);
            })));
            var result = GaussNewton.solve(criterion, 4, 1e-7, max_iterations, residuals, _parameters);
            if (result is Iteration.IterationResult<VectorNd, Tuple<double, int>, double>.Converged converged)
            {
                _parameters = converged.Item1;
            }
            else if (result is Iteration.IterationResult<VectorNd, Tuple<double, int>, double>.TimedOut timed_out)
            {
                _parameters = timed_out.Item1;
            }
        }

        private static double component(Vector3d v, int axis)
        {
            return axis == 0 ? v.X : axis == 1 ? v.Y : v.Z;
        }
    }

    /// <summary>
    /// Finds the tilt that takes the calculated target positions onto the surveyed ones by a hill climb on the
    /// angles theta (about X), phi (about Y) and, if asked, psi (about Z): a step that lowers the root mean square
    /// distance is taken, else the step is halved.
    /// </summary>
    public class ControlPointMatchingBasicHillClimb
    {
        private readonly List<Vector3d> _truth;
        private readonly List<Vector3d> _calculated;
        private readonly bool _include_heading;
        private readonly int _passes;
        private readonly double[] _angles = new double[3];

        /// <param name="include_heading">Whether psi, the heading about Z, is climbed too.</param>
        /// <param name="passes">The climb is run this many times, each from the last result with the initial step.</param>
        public ControlPointMatchingBasicHillClimb(List<I3DCoordinate> truth, List<I3DCoordinate> calculated, bool include_heading, int passes)
        {
            _truth = truth.Select(pt => pt.AsVector3d()).ToList();
            _calculated = calculated.Select(pt => pt.AsVector3d()).ToList();
            _include_heading = include_heading;
            _passes = passes;
        }

        public RealMatrix TiltMatrix
        {
            get { return RealMatrix.FromRowVectors(TiltRotation.Rows(_angles[0], _angles[1], _angles[2])); }
        }

        /// <param name="initial_step">The first step of each angle.</param>
        /// <param name="minimum_step">The climb stops when the step is halved below this.</param>
        /// <param name="residual_tolerance">The climb stops when the root mean square distance is at most this [m].</param>
        /// <param name="improvement_tolerance">A step is taken only if it lowers the root mean square distance by more than this [m].</param>
        public void CalculateTilt(Angle initial_step, Angle minimum_step, double residual_tolerance, double improvement_tolerance)
        {
            int angles = _include_heading ? 3 : 2;
            double residual = rms();
            for (int pass = 0; pass < _passes; pass++)
            {
                double step = initial_step;
                while (step >= minimum_step && residual > residual_tolerance)
                {
                    double best = residual;
                    int best_angle = -1;
                    double best_step = 0;
                    for (int angle = 0; angle < angles; angle++)
                    {
                        foreach (double signed_step in new[] { step, -step })
                        {
                            _angles[angle] += signed_step;
                            double tried = rms();
                            _angles[angle] -= signed_step;
                            if (tried < best - improvement_tolerance)
                            {
                                best = tried;
                                best_angle = angle;
                                best_step = signed_step;
                            }
                        }
                    }
                    if (best_angle < 0)
                    {
                        step /= 2;
                    }
                    else
                    {
                        _angles[best_angle] += best_step;
                        residual = best;
                    }
                }
            }
        }

        private double rms()
        {
            double[][] rows = TiltRotation.Rows(_angles[0], _angles[1], _angles[2]);
            return Math.Sqrt(_truth.Select((truth, i) => (TiltRotation.Apply(rows, _calculated[i]) - truth).SqMagnitude).Average());
        }
    }
}
