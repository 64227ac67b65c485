using System.Runtime.Serialization;
using MathsLib;

namespace PointsLib.Acquisition
{
    /// <summary>
    /// The region a scanner acquires: start and end angles and angular increments [rad], vertical and horizontal.
    /// </summary>
    [DataContract]
    public class ScanFieldOfView
    {
        [DataMember(Name = "StartVertical")]
        private double _start_vertical;
        [DataMember(Name = "EndVertical")]
        private double _end_vertical;
        [DataMember(Name = "VerticalIncrement")]
        private double _vertical_increment;
        [DataMember(Name = "StartHorizontal")]
        private double _start_horizontal;
        [DataMember(Name = "EndHorizontal")]
        private double _end_horizontal;
        [DataMember(Name = "HorizontalIncrement")]
        private double _horizontal_increment;

        public ScanFieldOfView(Angle start_vertical, Angle end_vertical, double vertical_increment,
            Angle start_horizontal, Angle end_horizontal, double horizontal_increment)
        {
            _start_vertical = start_vertical;
            _end_vertical = end_vertical;
            _vertical_increment = vertical_increment;
            _start_horizontal = start_horizontal;
            _end_horizontal = end_horizontal;
            _horizontal_increment = horizontal_increment;
        }

        public Angle StartVertical { get { return _start_vertical; } }

        public Angle EndVertical { get { return _end_vertical; } }

        public double VerticalIncrement { get { return _vertical_increment; } }

        public Angle StartHorizontal { get { return _start_horizontal; } }

        public Angle EndHorizontal { get { return _end_horizontal; } }

        public double HorizontalIncrement { get { return _horizontal_increment; } }
    }
}
