/*
 * Collects control-point time associations and fits a calibration that relates each one's
 * TruePosition to its CalculatedPosition. Calibrate runs a non-linear least-squares match seeded
 * with the guessed RCF and angles and limited by Tollerance and MaxIterations.
 * CalibateViaHillClimb uses fixed settings and an RCF of 1 instead. Both replace Calibration and
 * copy its IsValid into CalibatrionValid. Calculated positions must be filled in before either fit
 * runs, since both read them.
 */
using System.Collections.Generic;
using System.Linq;

namespace PointsLib.Targets
{
    public class CalibrationSet : IEnumerable<ControlPoints.TimeAssociation.IControlPointTimeAssociation>
    {
        private List<ControlPoints.TimeAssociation.IControlPointTimeAssociation> _set;
        /// <summary>
        /// Only the two fitting methods and InvalidateCalibration change this flag. Adding
        /// associations leaves it as it was.
        /// </summary>
        private bool _calibration_valid;
        private MatchingCalibration _calibration;
        /// <summary>
        /// Starting guesses for the least-squares fit: RCF 1 and all three angles 0.
        /// </summary>
        private double _guess_rcf = 1;
        private MathsLib.Angle _guess_theta = (MathsLib.Angle)0d;
        private MathsLib.Angle _guess_phi = (MathsLib.Angle)0d;
        private MathsLib.Angle _guess_psi = (MathsLib.Angle)0d;
        /// <summary>
        /// Convergence tolerance and iteration cap for Calibrate. The hill climb does not use them.
        /// </summary>
        private double _tollerance = 1e-9;
        private int _max_iterations = 100;

        /// <summary>
        /// Returns the live list, so a caller can change the set without the flag being cleared.
        /// </summary>
        public List<ControlPoints.TimeAssociation.IControlPointTimeAssociation> TimeAssociations
        {
            get { return _set; }
        }

        public bool CalibatrionValid { get { return _calibration_valid; } }

        public double GuessRCF { get { return _guess_rcf; } set { _guess_rcf = value; } }

        /// <summary>
        /// The angle guesses are stored as MathsLib.Angle and exposed as double through casts in
        /// both directions.
        /// </summary>
        public double GuessTheta { get { return (double)_guess_theta; } set { _guess_theta = (MathsLib.Angle)value; } }

        public double GuessPhi { get { return (double)_guess_phi; } set { _guess_phi = (MathsLib.Angle)value; } }

        public double GuessPsi { get { return (double)_guess_psi; } set { _guess_psi = (MathsLib.Angle)value; } }

        public double Tollerance { get { return _tollerance; } set { _tollerance = value; } }

        public int MaxIterations { get { return _max_iterations; } set { _max_iterations = value; } }

        public MatchingCalibration Calibration
        {
            get { return _calibration; }
        }

        public CalibrationSet()
        {
            _set = new List<ControlPoints.TimeAssociation.IControlPointTimeAssociation>();
        }

        public IEnumerator<ControlPoints.TimeAssociation.IControlPointTimeAssociation> GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void AddTimeAssociation(ControlPoints.TimeAssociation.IControlPointTimeAssociation control_point_time_association)
        {
            _set.Add(control_point_time_association);
        }


        public void Calibrate()
        {
            // The two lists are built from the same _set in the same order, so the true and
            // calculated positions pair up by index.
            ControlPointNonLinearLeastSquares match =
                new ControlPointNonLinearLeastSquares(
                    (from tg in _set select tg.TruePosition).ToList(), 
                    (from tg in _set select tg.CalculatedPosition).ToList(),_guess_rcf,_guess_theta,_guess_phi,_guess_psi,_tollerance);
            match.Match(_max_iterations);
            _calibration = new MatchingCalibration(match.RCF,match.Tilt,true);
            // Validity comes from the new calibration itself, not from whether the match
            // converged.
            _calibration_valid = _calibration.IsValid;
        }
        public void CalibateViaHillClimb()
        {
            // This path ignores the guess and tolerance settings and uses its own fixed step and
            // stopping values.
            ControlPointMatchingBasicHillClimb basic_hill_climb = new ControlPointMatchingBasicHillClimb(
                (from tg in _set select tg.TruePosition).ToList(),
                (from tg in _set select tg.CalculatedPosition).ToList(), 
                true, 1);
            basic_hill_climb.CalculateTilt((MathsLib.Angle)0.01, (MathsLib.Angle)0.0001, 0.001, 0.00000001);
            // The RCF is fixed at 1, and only the tilt comes from the hill climb.
            _calibration = new MatchingCalibration(1,basic_hill_climb.TiltMatrix,true);
            _calibration_valid = _calibration.IsValid;
        }
        /// <summary>
        /// Clears only the flag; the last Calibration object is kept.
        /// </summary>
        public void InvalidateCalibration() { _calibration_valid = false; }
    }
}
