using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Targets;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.Targets.ProcessTargetCommands;
using System.Runtime.Serialization;
using PointsLib.Acquisition ;
using PointsLib.Localisation;

namespace PointsLib.ControlPoints.TimeAssociation
{
    /// <summary>
    /// General implementation of a control point time association
    /// </summary>
    /// <remarks>
    /// New implementations or types are created by creating types of <see cref="ITargetShapeData"/>
    /// </remarks>
    [DataContract]
    [KnownType(typeof(SquareShapeData))]
    [KnownType(typeof(RectangleShapeData))]
    [KnownType(typeof(CircleShapeData))]
    [KnownType(typeof(CylinderShapeData))]
    [KnownType(typeof(CalculatedFacingShapeData))]
    [KnownType(typeof(CalculatedAxisFacingShapeData))]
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
    public abstract class ControlPointTimeAssociationBase : IControlPointTimeAssociation
    {
        #region Serialised as aggregated
        [DataMember(Name = "ScannerX")]
        private double _scanner_x;
        [DataMember(Name = "ScannerY")]
        private double _scanner_y;
        [DataMember(Name = "ScannerZ")]
        private double _scanner_z;
        [DataMember(Name = "X")]
        private double _x;
        [DataMember(Name = "Y")]
        private double _y;
        [DataMember(Name = "Z")]
        private double _z;
        [DataMember(Name = "CalculatedShapeData")]
        private ICalculatedShapeData _calculated_shape_data;
        [DataMember(Name = "MaximumnPermisibleMovement")]
        private double _max_movement;
        [DataMember(Name = "MinimumPermisibleScanPoint")]
        private double _min_points;
        [DataMember(Name = "CalculatedX")]
        private double _calculatedX;
        [DataMember(Name = "CalculatedY")]
        private double _calculatedY;
        [DataMember(Name = "CalculatedZ")]
        private double _calculatedZ;
        [DataMember(Name = "ProcessingCommands")]
        private List<IProcessTargetCommand> _processing_commands;
        [DataMember(Name = "ScanFieldOfView")]
        private ScanFieldOfView _scan_field_of_view;
        #endregion
        #region Base decective & interface overrides

        public abstract  I3DPointSet<ITargetPoint> RawPoints { get; }

        public I3DCoordinate scannerPosition
        {
            get { return CoordinateFactory.Create3DCartesian(_scanner_x, _scanner_y, _scanner_z); }
            private set
            {
                _scanner_x = value.X;
                _scanner_y = value.Y;
                _scanner_z = value.Z;
            }
        }


        /// <summary>
        /// Gets the unique reference of this.
        /// </summary>
        /// <value>
        /// The unique reference of this time association.
        /// </value>
        [DataMember(Name = "UniqueRef")]
        public Guid UniqueReference { private set; get; }
        /// <summary>
        /// Gets the name of this.
        /// </summary>
        /// <value>
        /// The name of this time association.
        /// </value>
        [DataMember(Name = "Name")]
        public string Name { private set; get; }

        /// <summary>
        /// Time of instatination; returns time of first point in points array
        /// </summary>
        /// <returns></returns>
        [DataMember(Name = "AcquiredTime")]
        public DateTime Time
        {
            get
            {
                // all points in target cloud should have been gathered by the same scanner
                // so the time attribute of one point should be enough
                return _time ?? (DateTime)(_time = RawPoints.FirstOrDefault().Time);
            }
            private set { _time = value; }
        }
        private DateTime? _time;




        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPointTimeAssociationBase"/> class with no target data added.
        /// </summary>
        /// <remarks>
        /// This facilitates serialisation.
        /// </remarks>
        protected ControlPointTimeAssociationBase()
        { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPointTimeAssociationBase" /> class.
        /// </summary>
        /// <param name="control_point">The control point that this data refers to</param>
        /// <param name="scanner_position">The position of the scanner.</param>
        public ControlPointTimeAssociationBase(ControlPoint control_point, I3DCoordinate scanner_position)
        {
            _x = control_point.X;
            _y = control_point.Y;
            _z = control_point.Z;

            Name = control_point.Name;
            UniqueReference = control_point.UniqueReference;
            IsValidByUser = control_point.IsValidByUser;
            ProcessOnLoadingData = control_point.ProcessOnLoadingData;
            IsProcessed = false;
            MaxiumumPermittedMovement = control_point.MaxiumumPermittedMovement;
            MinPermittedPoints = control_point.MinPermittedPoints;
            UseForCalibration = control_point.UseForRangeCalibration;
            _processing_commands = control_point.ShapeData.ProcessingCommands.Select(pc => pc.DeepClone()).ToList();

            _scanner_x = scanner_position.X;
            _scanner_y = scanner_position.Y;
            _scanner_z = scanner_position.Z;
            _scan_field_of_view = control_point.ScanFieldOfView;

            // Vector from the scanner TO the target
            Vector3d scanner_to_target
                = scannerPosition.AsVector3d() - TruePosition.AsVector3d();

            TrueShapeData = control_point.ShapeData;
            CalculatedShapeData = control_point.ShapeData.CreateCalculatedShapeData();
        }

        #endregion
        #region Processing

        /// <summary>
        /// Method to find points of interst
        /// </summary>
        /// <exception cref="TargetException">LocalTarget is null</exception>
        public void ProcessTarget()
        {
            if (LocalTarget == null)
            {
                throw new TargetException("LocalTarget is null.  " 
                    + "When deserialising a client time assocation you must provide points ");
            }

            LocalTarget.Process();

            // you would imagine that we would get better calculations on various metrics by 
            // including already found non target data points ... surely?
            MeanReflectance = LocalTarget.Points.Average(pt => pt.Reflectance);
            StandardDeviationReflectance = LocalTarget.Points.StandardDeviation(pt => pt.Reflectance);
            IsProcessed = true;
        }

        #endregion

        #region Target Spatial/Shape related data 
        [DataMember(Name = "TrueShapeData")]
        public ITargetShapeData TrueShapeData { get; set; }

        /// <summary>
        /// Calculated target size height (y-axis) and width (x-axis) (and rotation)
        /// of our target from analysis of points of interest 
        /// </summary>
        public ICalculatedShapeData CalculatedShapeData
        {
            get
            {
                return _calculated_shape_data == null ? _calculated_shape_data = TrueShapeData.CreateCalculatedShapeData() : _calculated_shape_data;
            }
            set
            {
                _calculated_shape_data = value;
            }
        }

        #endregion

        #region Flags/state specific fields

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid by user decision.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid by user; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "IsVaildByUser")]
        public bool IsValidByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this 
        /// <see cref="ControlPointTimeAssociationBase"/>
        /// is valid by processing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if valid by processing; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "IsValidByProcessing")]
        public bool IsValidByProcessing { get; set; }

        /// <summary>
        /// If setup for calibration is this Control Point to be used in calulating
        /// the up coming calibration file.
        /// </summary>
        [DataMember(Name = "UseForRangeCalibration")]
        public bool UseForCalibration { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to run the <see cref="ProcessTarget"/>function
        /// upon data loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if process on loading; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "ProcessOnLoading")]
        public bool ProcessOnLoadingData { get; set; }

        /// <summary>
        /// Has this target been processed?
        /// </summary>
        /// <returns></returns>
        [DataMember(Name = "IsProcessed")]
        public bool IsProcessed { get; private set; }
        #endregion

        #region Maximum permissible movement; this will vary with range to the target
        /// <summary>
        /// The maximum distance permitted for this control point time association
        /// to move from its <see cref="TruePosition"/> to its <see cref="CalculatedPosition"/>; <see cref="ControlPoints.ControlPoint.MinPermittedPoints"/> that make up localisation points.
        /// </summary>
        /// <value>
        /// The maxiumum permitted distance.
        /// </value>
        /// <remarks>
        /// This attribute is used in ascertaining whether  target processing can be classed as successful or not.
        /// </remarks>
        public double MaxiumumPermittedMovement
        {
            get { return _max_movement; }
            set
            {
                if (value >= 0) _max_movement = value;
                else throw new ArgumentOutOfRangeException("vaule", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
            }
        }
        /// <summary>
        /// The minimum nunmber of points that must be present on the target to be useable for
        /// localisation; <see cref="ControlPoints.ControlPoint.MinPermittedPoints"/>
        /// </summary>
        /// <value>
        /// The minimum permited points.
        /// </value>
        public double MinPermittedPoints
        {
            get { return _min_points; }
            set
            {
                if (value > 0) _min_points = value;
                else throw new ArgumentOutOfRangeException("vaule", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
            }
        }
        #endregion

        #region Truth, Calculated and Residual positions

        /// <summary>
        /// Gets or sets the truth X and truth Y position.
        /// </summary>
        /// <value>
        /// The truth X and truth Y.
        /// </value>
        public I3DCoordinate TruePosition
        {
            get { return CoordinateFactory.Create3DCartesian(_x, _y, _z); }
            set
            {
                _x = value.X;
                _y = value.Y;
                _z = value.Z;
                updateRediuals();
            }
        }


        /// <summary>
        /// Gets or sets the calulated X and Y position.
        /// </summary>
        /// <value>
        /// The calulated  X and Y.
        /// </value>
        public I3DCoordinate CalculatedPosition
        {
            get { return CoordinateFactory.Create3DCartesian(_calculatedX, _calculatedY, _calculatedZ); }
            set
            {
                _calculatedX = value.X;
                _calculatedY = value.Y;
                _calculatedZ = value.Z;
                updateRediuals();
            }
        }

        /// <summary>
        /// Gets or sets the X axis comparison
        /// </summary>
        /// <value>
        /// The comparison in X.
        /// </value>
        [DataMember(Name = "DeltaX")]
        public double DeltaX { get; private set; }

        /// <summary>
        /// Gets or sets the Y axis comparison
        /// </summary>
        /// <value>
        /// The comparison in Y.
        /// </value>
        [DataMember(Name = "DeltaY")]
        public double DeltaY { get; private set; }
        /// <summary>
        /// Gets or sets the Z axis comparison
        /// </summary>
        /// <value>
        /// The comparison in Z.
        /// </value>
        [DataMember(Name = "DeltaZ")]
        public double DeltaZ { get; private set; }

        /// <summary>
        /// Gets or sets the distance between the calculated and truth 
        /// positions of the target
        /// </summary>
        /// <value>
        /// The l.
        /// </value>
        [DataMember(Name = "DeltaL")]
        public double DeltaL { get; private set; }

        /// <summary>
        /// The target that processes the points of this control point.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        protected Target LocalTarget { get; set; }

        /// <summary>
        /// Average reflectance for the detected target; includes non target points
        /// </summary>
        [DataMember(Name = "MeanReflectance")]
        public double MeanReflectance { get; private set; }
        /// <summary>
        /// In its raw form this is the standard deviation of reflectance for the detected target; includes non target points.
        /// Write accessor for storing calibrated value that is linked to a control points uniques id and timestamp.
        /// </summary>
        [DataMember(Name = "StandardDeviationReflectance")]
        public double StandardDeviationReflectance { get; private set; }
        /// <summary>
        /// Gets the points that have been identified as being of interest. If not processsed
        /// the target is processed first
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Target Null; provide data before processing</exception>
        public I3DPointSet<ITargetPoint> ProcessedPoints
        {
            get
            {
                if (LocalTarget == null)
                {
                    throw new InvalidOperationException("Target Null; provide data before processing");
                }

                if (!IsProcessed)
                {
                    LocalTarget.Process();
                }

                return LocalTarget.Points;
            }
        }

        public List<IProcessTargetCommand> ProcessingCommands
        {
            get { return _processing_commands; }
            set { _processing_commands = value; }
        }

        public ScanFieldOfView ScanFieldOfView
        {
            get { return _scan_field_of_view; }
        }

        public double ScanRange
        {
            get
            {
                return TruePosition.R;
            }
        }

        protected virtual void updateRediuals()
        {
            if (CalculatedPosition != null)
            {
                DeltaX = TruePosition.X - CalculatedPosition.X;
                DeltaY = TruePosition.Y - CalculatedPosition.Y;
                DeltaZ = TruePosition.Z - CalculatedPosition.Z;

                DeltaL = Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY + DeltaZ * DeltaZ);

                if (DeltaL > MaxiumumPermittedMovement) IsValidByProcessing = false;
            }
        }

        /// <summary>
        /// Clones the base fields.
        /// </summary>
        /// <param name="in_progress_clone">The in progress clone.</param>
        protected void CloneBaseFields(ControlPointTimeAssociationBase in_progress_clone)
        {
            in_progress_clone.scannerPosition = CoordinateFactory.Create3DCartesian(_scanner_x, _scanner_y, _scanner_z);
            in_progress_clone.UniqueReference = UniqueReference;
            in_progress_clone.Name = Name;

            in_progress_clone.TruePosition = CoordinateFactory.Create3DCartesian(TruePosition.X, TruePosition.Y, TruePosition.Z);
            in_progress_clone.CalculatedPosition = CoordinateFactory.Create3DCartesian(CalculatedPosition.X, CalculatedPosition.Y, CalculatedPosition.Z);
            in_progress_clone.TrueShapeData = TrueShapeData.DeepClone();
            in_progress_clone.CalculatedShapeData = CalculatedShapeData.DeepClone();

            in_progress_clone.IsValidByProcessing = IsValidByProcessing;
            in_progress_clone.IsValidByUser = IsValidByUser;
            in_progress_clone.UseForCalibration = UseForCalibration;
            in_progress_clone.ProcessOnLoadingData = ProcessOnLoadingData;

            in_progress_clone.IsProcessed = IsProcessed;

            in_progress_clone.MaxiumumPermittedMovement = MaxiumumPermittedMovement;
            in_progress_clone.MinPermittedPoints = MinPermittedPoints;
            in_progress_clone.MeanReflectance = MeanReflectance;
            in_progress_clone.StandardDeviationReflectance = StandardDeviationReflectance;

            in_progress_clone._processing_commands 
                = _processing_commands?.Select(pc => pc.DeepClone()).ToList();

            in_progress_clone._scan_field_of_view = _scan_field_of_view;
        }
        #endregion 
        public abstract IControlPointTimeAssociation DeepClone();
    }
}
