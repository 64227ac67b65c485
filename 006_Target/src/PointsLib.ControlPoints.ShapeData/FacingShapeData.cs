using System.ComponentModel;
using System.Runtime.Serialization;
using MathsLib;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// Shape data of a target that faces a direction: its facing angles relative to the direction to the scanner
    /// (see <see cref="VectorAngleConversion"/>).
    /// </summary>
    [DataContract]
    public abstract class FacingShapeData : INotifyPropertyChanged
    {
        [DataMember(Name = "HorizontalFacingAngle")]
        private double _horizontal_facing_angle;

        [DataMember(Name = "VetricalFacingAngle")]
        private double _vetrical_facing_angle;

        public virtual Angle HorizontalFacingAngle
        {
            get { return _horizontal_facing_angle; }
            set
            {
                _horizontal_facing_angle = value;
                notifyPropertyChanged("HorizontalFacingAngle");
            }
        }

        public virtual Angle VetricalFacingAngle
        {
            get { return _vetrical_facing_angle; }
            set
            {
                _vetrical_facing_angle = value;
                notifyPropertyChanged("VetricalFacingAngle");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void notifyPropertyChanged(string property_name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }
    }
}
