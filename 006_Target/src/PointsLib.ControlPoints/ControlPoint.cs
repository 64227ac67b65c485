using MathsLib;
using PointsLib.Acquisition;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.Geometry;
using PointsLib.Localisation;
using PointsLib.Navigation;
using PointsLib.Targets.ProcessTargetCommands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints
{
    /// <summary>
    /// A control target.
    /// </summary>
    [KnownType(typeof(SquareShapeData))]
    [KnownType(typeof(CircleShapeData))]
    [KnownType(typeof(RectangleShapeData))]
    [KnownType(typeof(CylinderShapeData))]
    [KnownType(typeof(ServerControlPointTimeAssociation))]
    [KnownType(typeof(ProcessTargetSegmentByRange))]
    [KnownType(typeof(ProcessTargetSegmentByReflectance))]
    [KnownType(typeof(ProcessTargetSegmentByEcho))]
    [KnownType(typeof(ProcessTargetSegmentByDeviation))]
    [KnownType(typeof(ProcessTargetSegmentByNeighbours))]
    [KnownType(typeof(ProcessTargetCentreFindByMean))]
    [KnownType(typeof(ProcessTargetCentreFindByWeightedMean))]
    [KnownType(typeof(ProecesSquareTargetSegmentByLocalStandardDeviation))]
    [KnownType(typeof(ProcessSquareTargetSegmentByNormals))]
    [KnownType(typeof(ProcessSquareTargetByInPlaneCorrellation))]
    [KnownType(typeof(ProcessSquareTargetFacingFindByPlane))]
    [DataContract]
    public class ControlPoint : INotifyPropertyChanged, ILaserScannable, IUniquelyIdentifiable, IDeepCloneable<ControlPoint>
    {

        #region Private memebers

        #region Description
        /// <summary>
        /// Name given to control target.
        /// </summary>
        [DataMember(Name = "Name")]
        private string _name;
        #endregion

        #region Parameters

        #region Motion
        /// <summary>
        /// A unique reference given to a target instance.
        /// </summary>
        [DataMember(Name = "UniqueRef")]
        private Guid _unique_ref;
        #region Limits
        /// <summary>
        /// Defins one propersed limt on the X axis.
        /// </summary>
        [DataMember(Name = "MotionLimitX")]
        private double _x_motion_limit;

        /// <summary>
        /// Defins one propersed limt on the Y axis.
        /// </summary>
        [DataMember(Name = "MotionLimitY")]
        private double _y_motion_limit;

        /// <summary>
        /// Defins one propersed limt on the Z axis.
        /// </summary>
        [DataMember(Name = "MotionLimitZ")]
        private double _z_motion_limit;
        #endregion

        #region Use These
        /// <summary>
        /// Enables the use of <see cref="x_motion_limit"/>
        /// </summary>
        [DataMember(Name = "UseXMotionLimit")]
        private bool _use_x_motion_limit;

        /// <summary>
        /// Enables the use of <see cref="y_motion_limit"/>
        /// </summary>
        [DataMember(Name = "UseYMotionLimit")]
        private bool _use_y_motion_limit;

        /// <summary>
        /// Enables the use of <see cref="z_motion_limit"/>
        /// </summary>
        [DataMember(Name = "UseZMotionLimit")]
        private bool _use_z_motion_limit;
        #endregion

        #region Position stuff
        /// <summary>
        /// X coordinate of this control target.
        /// </summary>
        [DataMember(Name = "X")]
        private double _x;

        /// <summary>
        /// Y coordinate of this control target.
        /// </summary>
        [DataMember(Name = "Y")]
        private double _y;

        /// <summary>
        /// Z coordinate of this control target.
        /// </summary>
        [DataMember(Name = "Z")]
        private double _z;
        #endregion
        #endregion

        #region Range calibration
        /// <summary>
        /// Tells if the user acknoledges this target is valid.
        /// </summary>
        [DataMember(Name = "IsVaildByUser")]
        private bool _is_valid_by_user;

        /// <summary>
        /// Flag inidcating whether to use this target for range calibration.
        /// </summary>
        [DataMember(Name = "UseForRangeCalibration")]
        private bool _use_for_range_calibration;

        /// <summary>
        /// Defines the maximum able jdugement of movement.
        /// </summary>
        [DataMember(Name = "MaximumnPersiableMovement")]
        private double _max_movement;

        /// <summary>
        /// Defines the maximum able jdugement of movement.
        /// </summary>
        [DataMember(Name = "MinimumPermissableScanPoint")]
        private double _min_points;
        #endregion
        #endregion

        #region Range calibration
        [DataMember(Name = "TimeAsscoations")]
        private Dictionary<DateTime, IControlPointTimeAssociation> _time_asscoations;
        #endregion

        #region Specifics about scanning region
        /// <summary>
        /// The density of points aquired by the scanner [m].
        /// </summary>
        [DataMember(Name = "ScanPointDensity")]
        private double _scan_point_density;

        /// <summary>
        /// Aquisition region of the laser scanner.
        /// </summary>
        [DataMember(Name = "ScanFieldOfView")]
        private ScanFieldOfView _scan_field_of_view;
        #endregion
        #endregion

        #region Accesssors

        #region Description
        /// <summary>
        /// A unique reference given to a target instance.
        /// </summary>
        public Guid UniqueReference
        {
            get { return _unique_ref;}
        }

        /// <summary>
        /// Name given to control target.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (value != _name)
                {
                    _name = value;
                    notifyPropertyChanged();
                }
            }
        }
        #endregion

        #region Motion
        /// <summary>
        /// X coordinate of this control target.
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }

            set
            {
                if (value != _x)
                {
                    _x = value;
                    _scan_field_of_view = null;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Y coordinate of this control target.
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }

            set
            {
                if (value != _y)
                {
                    _y = value;
                    _scan_field_of_view = null;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Z coordinate of this control target.
        /// </summary>
        public double Z
        {
            get
            {
                return _z;
            }

            set
            {
                if (value != _z)
                {
                    _z = value;
                    _scan_field_of_view = null;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The Control target's current position.
        /// </summary>
        public I3DCoordinate Position
        {
            get { return CoordinateFactory.Create3DCartesian(_x, _y, _z); }
            set { _x = value.X; _y = value.Y; _z = value.Z; _scan_field_of_view = null; }
        }

        #region Limits

        /// <summary>
        /// Defins one propersed limt on the X axis.
        /// </summary>
        public double LimitOnXMotion
        {
            get
            {
                return _x_motion_limit;
            }

            set
            {
                if (value != _x_motion_limit)
                {
                    _x_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Defins one propersed limt on the Y axis.
        /// </summary>
        public double LimitOnYMotion
        {
            get
            {
                return _y_motion_limit;
            }

            set
            {
                if (value != _y_motion_limit)
                {
                    _y_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Defins one propersed limt on the Z axis.
        /// </summary>
        public double LimitOnZMotion
        {
            get
            {
                return _z_motion_limit;
            }

            set
            {
                if (value != _z_motion_limit)
                {
                    _z_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }
        #endregion

        #region Use These
        /// <summary>
        /// Enables the use of <see cref="x_motion_limit"/>
        /// </summary>
        public bool UseLimitOnXMotion
        {
            get
            {
                return _use_x_motion_limit;
            }

            set
            {
                if (value != _use_x_motion_limit)
                {
                    _use_x_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Enables the use of <see cref="y_motion_limit"/>
        /// </summary>
        public bool UseLimitOnYMotion
        {
            get
            {
                return _use_y_motion_limit;
            }

            set
            {
                if (value != _use_y_motion_limit)
                {
                    _use_y_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Enables the use of <see cref="Z_motion_limit"/>
        /// </summary>
        public bool UseLimitOnZMotion
        {
            get
            {
                return _use_z_motion_limit;
            }

            set
            {
                if (value != _use_z_motion_limit)
                {
                    _use_z_motion_limit = value;
                    notifyPropertyChanged();
                }
            }
        }
        #endregion
        #endregion

        #region Geometry 
        /// <summary>
        /// Container for tearget's geometric shape data.
        /// </summary>
        [DataMember(Name = "ShapeData")]
        public ITargetShapeData ShapeData { get; set; }
        #endregion

        #region Range calibration

        /// <summary>
        /// Tells if the user acknoledges this target is valid.
        /// </summary>
        public bool IsValidByUser
        {
            get
            {
                return _is_valid_by_user;
            }

            set
            {
                if (value != _is_valid_by_user)
                {
                    _is_valid_by_user = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Flag inidcating whether to use this target for range calibration.
        /// </summary>
        public bool UseForRangeCalibration
        {
            get
            {
                return _use_for_range_calibration;
            }

            set
            {
                if (value != _use_for_range_calibration)
                {
                    _use_for_range_calibration = value;
                    notifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Flag to indicating whether or not to process the target, on loading from a file or receiving via webserver.
        /// </summary>
        [DataMember(Name = "ProcessOnLoading")]
        public bool ProcessOnLoadingData { get; set; }

        /// <summary>
        /// Flag indicating whether or not the target can be sacanned by user.
        /// </summary>
        [DataMember(Name = "IsScanableByUser")]
        public bool IsScanableByUser { get; set; }
        /// <summary>
        /// Defines the maximum able jdugement of movement.
        /// </summary>
        public double MaxiumumPermittedMovement
        {
            get
            {
                return _max_movement;
            }

            set
            {
                if (value != _max_movement)
                {
                    if (value >= 0.0)
                    {
                        _max_movement = value;
                        notifyPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("vaule", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
                    }
                }
            }
        }

        /// <summary>
        /// Defines the maximum able jdugement of movement.
        /// </summary>
        public double MinPermittedPoints
        {
            get
            {
                return _min_points;
            }

            set
            {
                if (value != _min_points)
                {
                    if (value > 0)
                    {
                        _min_points = value;
                        notifyPropertyChanged();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("vaule", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
                    }
                }
            }
        }
        #endregion 
        #region Movement Detection
        public IDictionary<DateTime, IControlPointTimeAssociation> TimeAssocations
        {
            get { return _time_asscoations; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Adds a control point time association for a scan acquired at the given time.
        /// </summary>
        public void CreateAndAddTimeAssociation(DateTime acquisition_time, string path_to_scan)
        {
            CreateAndAddTimeAssociation(acquisition_time, path_to_scan, CoordinateFactory.Create3DCartesian(0, 0, 0));
        }

        /// <summary>
        /// Adds a control point time association for a scan acquired at the given time and scanner position.
        /// </summary>
        public void CreateAndAddTimeAssociation(DateTime acquisition_time, string path_to_scan, I3DCoordinate scanner_position)
        {

            Dictionary<DateTime, IControlPointTimeAssociation> new_dict = TimeAssocations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            new_dict.Add(acquisition_time, new ServerControlPointTimeAssociation(path_to_scan, this, scanner_position));
            _time_asscoations = new_dict;

            notifyPropertyChanged(() => TimeAssocations);
        }

        /// <summary>
        /// Constructs a new target and sets all of its parameters to defaults.
        /// </summary>
        public ControlPoint()
        {
            _unique_ref = Guid.NewGuid();
            setDefaults();

            _time_asscoations = new Dictionary<DateTime, IControlPointTimeAssociation>();
        }

        #region Parameter Defaults

        /// <summary>
        /// Sets the defafults of various paramerters.
        /// </summary>
        [ApplicationDevelopment("Control Point deafults", "Should propable load a `defaults' files")]
        private void setDefaults()
        {
            UseLimitOnXMotion = false;
            UseLimitOnYMotion = false;
            UseLimitOnZMotion = false;

            LimitOnXMotion = 2.0;
            LimitOnYMotion = 2.0;
            LimitOnZMotion = 2.0;

            MaxiumumPermittedMovement = 4.0;
            MinPermittedPoints = 50.0;

            ScanPointDensity = 0.01;

            UseForRangeCalibration = true;
            IsValidByUser = true;
            IsScanableByUser = true;
            ProcessOnLoadingData = true;
        }
        #endregion

        #region Property Changed Notification
        /// <summary>
        /// Event to notify the ui of parameter(s) change(s).
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Generic notify peroperty changed method.
        /// </summary>
        private void notifyPropertyChanged([CallerMemberName] string property_name = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property_name));
            }
        }
        #endregion

        #region ILaserscannable
        /// <summary>
        /// <see cref="LaserScannable"/> for details.
        /// </summary>
        public double ScanPointDensity
        {
            get { return _scan_point_density; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException(locals.POINT_SPACEING_MUST_BE_GREATER_THAN_ZERO, nameof(value));
                }
                _scan_point_density = value;
                _scan_field_of_view = null;
            }
        }

        /// <summary>
        /// Flag indicating whether the target can or should be scanned.
        /// </summary>
        public bool IsScannable 
        {
            get 
            {
                // Control target's position will determin the range of scanning from the scanner
                // scan of a target behind the scaner is of no use.
                if (ScanRange <= 0)
                {
                    return false;
                }

                if (!IsScanableByUser)
                {
                    return false;
                }

                // If the point spacing is larger than the target, the will be no points on the target.
                if (ScanPointDensity > ShapeData.DefaultScanHeight || ScanPointDensity > ShapeData.DefaultScanWidth)
                {
                    return false;
                }

                if (ScanFieldOfView == null)
                {
                    return false;
                }

                // Horizontal or vertical scan with 0'd area.
                if ((double)ScanFieldOfView.StartHorizontal == (double)ScanFieldOfView.EndHorizontal)
                {
                    return false;
                }

                if ((double)ScanFieldOfView.StartVertical == (double)ScanFieldOfView.EndVertical)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// <see cref="LaserScannable"/> for details.
        /// </summary>
        public ScanFieldOfView ScanFieldOfView
        {
            get 
            {
                return _scan_field_of_view ?? (_scan_field_of_view = GetDefaultScanFileOfView());
            }
        }

        /// <summary>
        /// The target's linear distance from the scanner.
        /// </summary>
        public double ScanRange
        {
            get
            {
                return Position.R;
            }
        }

        /// <summary>
        /// <see cref="LaserScannable"/> for details.
        /// </summary>
        /// <returns><see cref="LaserScannable"/> for details.</returns>
        private ScanFieldOfView GetDefaultScanFileOfView()
        {

            if (ScanRange <= 0)
            {
                throw new InvalidOperationException(locals.RANGE_MUST_BE_GREATER_THAN_ZERO);
            }

            // Determine an upreperiated limit based on the distance from the target as a ratio
            // of the points spacing. https://stackoverflow.com/a/14134988/1151471
            double angular_res = Math.Atan(0.5 * ScanPointDensity / ScanRange);

            // Esitmate the aqisition limits base don the distance from the target to the scanner.
            Angle horizontal_start = (Angle)((double)Position.Phi - 0.5 * ShapeData.DefaultScanWidth / ScanRange);
            Angle horizontal_end = (Angle)((double)Position.Phi + 0.5 * ShapeData.DefaultScanWidth / ScanRange);

            double elevation = Math.Asin(Position.Z / ScanRange);
            Angle vertical_start = (Angle)(elevation - 0.5 * ShapeData.DefaultScanHeight / ScanRange);
            Angle vertical_end = (Angle)(elevation + 0.5 * ShapeData.DefaultScanHeight / ScanRange);

            return new ScanFieldOfView(vertical_start, vertical_end, angular_res, horizontal_start, horizontal_end, angular_res);
        }
        #endregion

        public ControlPoint DeepClone()
        {
            return new ControlPoint()
            {
                _is_valid_by_user = _is_valid_by_user,
                _max_movement = _max_movement,
                _min_points = _min_points,
                _name = _name,
                _scan_field_of_view = _scan_field_of_view,
                _scan_point_density = _scan_point_density,
                _time_asscoations = _time_asscoations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.DeepClone()),
                _unique_ref = _unique_ref,
                _use_for_range_calibration = _use_for_range_calibration,
                _use_x_motion_limit = _use_x_motion_limit,
                _use_y_motion_limit = _use_y_motion_limit,
                _use_z_motion_limit = _use_z_motion_limit,
                _x = _x,
                _x_motion_limit = _x_motion_limit, 
                _y = _y, 
                _y_motion_limit = _y_motion_limit, 
                _z = _z, 
                _z_motion_limit = _z_motion_limit, 
                ShapeData = ShapeData.DeepClone(), 
                ProcessOnLoadingData = ProcessOnLoadingData, 
                IsScanableByUser = IsScanableByUser, 
            };
        }

        protected void notifyPropertyChanged<T>(Expression<Func<T>> expression)
        {
            var body = (MemberExpression)expression.Body;

            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(body.Member.Name));
        }
    }
}
