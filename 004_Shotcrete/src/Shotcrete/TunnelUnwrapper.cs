using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.MonitorableExtensions;
using PointsLib.Projections;
using PointsLib.VTK;
using PointsLib.VTKFunctions;
using Shotcrete.Localisation;
using Shotcrete.Reports.ShotcreteReport;
using Shotcrete.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterfaceLibrary._3DViewer;
using UtilitiesLib;
using UtilitiesLib.Logs;

namespace Shotcrete
{
    public class TunnelUnwrapper
    {
        #region Const

        private const int s_MinimumPointsForUnwrapping = 3;
        private const string s_LogSource = "TunnelUnwrapper";                   // A string showing what class created the logs
        private const int s_TunnelStartCropDistance = 1;
        private const int s_DownsampleRatio = 2;
        private const int s_VolumeCalcualtionDecimationRatio = 5;

        #endregion

        #region Variables

        private IProjectionCreationProvider m_Provider;
        private I3DPointSet<IMonitorable> m_CroppedData;
        private I3DPointSet<IMonitorable> m_DataToUnwrap;
        private double m_Radius;
        private Vector3d m_MutableCentre;
        private Vector3d m_MutableAxis;
        private Vector3d m_MutableUpward;
        private double m_PlaneScale;
        private I3DViewerSettablePointProvider<IMonitorable> m_AxisView;
        private I3DViewerSettablePointProvider<IMonitorable> m_UpwardView;
        private bool m_PerformFaceCrop;
        private bool m_Downsample;
        private int m_DecimationRatio;
        private ReportTypes m_ReportType;

        #endregion

        #region Event Handlers

        public event EventHandler OnAutoCroppingComplete;                       // An event handler to be raised by a finished calculation event
        public event EventHandler OnCalculationComplete;                        // An event handler to be raised by a finished calculation event
        public event EventHandler OnProjectionComplete;                         // An event handler to be raised by a finished projection creation event
        public event EventHandler OnVolumeCalculationComplete;                  // An event handler to be raised when a volu calculation is complete
        public event EventHandler<string> OnError;                              // An event handler to be raised if there is an error in the unwrap

        #endregion

        #region Properties

        /// <summary>
        /// A call back method used to give user updates on the progress of the test.
        /// </summary>
        public Action<string> StatusUpdate { get; set; }

        /// <summary>
        /// The projection points. This contains the data points. The projected points are the key.
        /// </summary>
        public IDictionary<I2DCoordinate, IMonitorable> Projection { get; private set; }

        /// <summary>
        /// The meshed volume of the unwrapped data.
        /// </summary>
        public double Volume { get; private set; }

        /// <summary>
        /// The points of the tunnel ready for unwrapping.
        /// Note that if volume calculations are happening then these points will have been downsponged.
        /// </summary> 
        public I3DPointSet<IMonitorable> UnwrappedPoints
        {
            get
            {
                return m_DataToUnwrap;
            }
        }

        /// <summary>
        /// The radius of the tunnel.
        /// </summary>
        internal double Radius
        {
            get
            {
                return m_Radius;
            }
            set
            {
                m_Radius = Math.Abs(value);
            }
        }

        /// <summary>
        /// The axis of the tunnel.
        /// </summary>
        internal Vector3d Axis
        {
            get
            {
                return m_MutableAxis;
            }
            set
            {
                m_MutableAxis = value;
            }
        }

        /// <summary>
        /// The centre of the tunnel.
        /// </summary>
        internal Vector3d Centre
        {
            get
            {
                return m_MutableCentre;
            }
            set
            {
                m_MutableCentre = value;
            }
        }

        /// <summary>
        /// The centre of the tunnel as a point.
        /// Used for internal calculations.
        /// </summary>
        private I3DCoordinate CentreCoordinate
        {
            get
            {
                return MonitoringPointFactory.CreateMonitoringPoint(Centre.X, Centre.Y, Centre.Z);
            }
        }

        /// <summary>
        /// The upward direction of the tunnel.
        /// Must be orthagonal to the axis.
        /// </summary>
        internal Vector3d Upward
        {
            get
            {
                return m_MutableUpward;
            }
            set
            {
                m_MutableUpward = value;
            }
        }

        /// <summary>
        /// How big the cross-sectional plane should be in case project.
        /// Increase for large tunnels. [0 - infinity]?
        /// </summary>
        public double PlaneScale
        {
            get
            {
                return m_PlaneScale;
            }
            set
            {
                m_PlaneScale = Math.Abs(value);
            }
        }

        /// <summary>
        /// A (Ui command <see cref="UtilitiesLib.GenericCommand"/>) method to begin the calculations to unwrap the tunnel.
        /// It will find the most likely tunnel axes based on a heat map.
        /// This will need double checking by the user by looking at it using the 3 dimensional view.
        /// </summary>
        public System.Windows.Input.ICommand Calculate
        {
            get
            {
                return m_Calculate;
            }
        }
        private UtilitiesLib.GenericCommand m_Calculate;

        /// <summary>
        /// A (Ui command <see cref="UtilitiesLib.GenericCommand"/>) method to draw the projection.
        /// Produces data for graphs.
        /// Produces bitmaps for storage.
        /// </summary>
        public System.Windows.Input.ICommand Create
        {
            get
            {
                return m_Create;
            }
        }
        private UtilitiesLib.GenericCommand m_Create;

        /// <summary>
        /// A (Ui command <see cref="UtilitiesLib.GenericCommand"/>) method to auto crop the tunnel by axis.
        /// The tunnel will be cropped lengthwise as well as flatways.
        /// </summary>
        public System.Windows.Input.ICommand AutoCrop
        {
            get
            {
                return m_AutoCrop;
            }
        }
        private UtilitiesLib.GenericCommand m_AutoCrop;

        /// <summary>
        /// A (Ui command <see cref="UtilitiesLib.GenericCommand"/>) method to calculate the meshed volume of the project.
        /// This needs to know about the coefficient of deviation for the meshing algorithm to runs.
        /// </summary>
        public System.Windows.Input.ICommand CalculateVolume
        {
            get
            {
                return m_CalculateVolume;
            }
        }
        private UtilitiesLib.GenericCommand m_CalculateVolume;

        #endregion

        #region Functions

        /// <summary>
        /// Fires the specified event handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        private void FireEventHandler(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TunnelUnwrapper"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="decimationRatio">The decimation ratio.</param>
        public TunnelUnwrapper(IProjectionCreationProvider provider, ReportTypes reportType, int decimationRatio)
        {
            m_ReportType = reportType;
            m_DecimationRatio = decimationRatio;
            if (m_ReportType == ReportTypes.TunnelReport)
            {
                m_PerformFaceCrop = true;
            }
            else
            {
                m_PerformFaceCrop = false;
            }
            if (decimationRatio > 0)
            {
                m_Downsample = true;
            }
            else
            {
                m_Downsample = false;
            }
            m_Provider = ArgumentHelper.IsNotNull(provider, "provider");
            Centre = Vector3d.Xhat;
            Axis = Vector3d.Yhat;
            Upward = Vector3d.Zhat;
            m_AxisView = GenericPointProviderFactory.CreateGenericPointProvider<IMonitorable>(Enumerable.Empty<IMonitorable>().AsI3DPointSet());
            m_UpwardView = GenericPointProviderFactory.CreateGenericPointProvider<IMonitorable>(Enumerable.Empty<IMonitorable>().AsI3DPointSet());
            PlaneScale = 1;
            m_Calculate = new GenericCommand(CalculateVectors);
            m_Create = new GenericCommand(MakeProjection);
            m_AutoCrop = new GenericCommand(DownsampleAndCropTunnel);
            m_CalculateVolume = new GenericCommand(CalculateVolumeFromUnwrappedTunnel);
        }

        #endregion

        private void DownsampleAndCropTunnel()
        {
            try
            {
                // Attempts to crop out any foundation patches by assuming they are far from the tunnel.
                double tunnelCutOff = 1;
                I3DPointSet<IMonitorable> cropped = m_Provider.DataPointProvider.PointSource.Where(x => x.X > tunnelCutOff).AsI3DPointSet();
                if (m_Downsample)
                {
                    cropped = Downsampler.DownsamplePointCloud(cropped, m_DecimationRatio);
                }
                TunnelPointClassification classification = m_PerformFaceCrop ? TunnelPointClassification.WallPoint : TunnelPointClassification.FaceOfTheTunnel;
                m_CroppedData = cropped.GenerateNormals(.1).ClassifyTunnelPoints(m_PerformFaceCrop)
                    .Where(x => x.Classification == classification )
                    .Select(x => x.Point).AsI3DPointSet();


                FireEventHandler(OnAutoCroppingComplete);
            }
            catch(InvalidOperationException)
            {
                Logger.Log("Auto crop failed. Abandoning unwrapping.", s_LogSource, ApplicationLogType.Warning);
                OnError?.Invoke(this, ErrorStrings.AUTO_CROP_FAILED);
            }
        }

        /// <summary>
        /// Calculates the orientation vectors to produce a projection. 
        /// This will open out the point cloud so it can be looked at in a cross-sectional manner.
        /// </summary>
        private void CalculateVectors()
        {
            // If we haven't been cropped then don't overwrite the points.
            if (m_CroppedData == null)
            {
                // 7.0 We all u to use the downsoampled data if it's intended.

                if(m_Downsample)
                {
                    m_DataToUnwrap = Downsampler.DownsamplePointCloud(m_Provider.DataPointProvider.PointSource, m_DecimationRatio);
                }
                else
                {
                    m_DataToUnwrap = m_Provider.DataPointProvider.PointSource;
                }               
            }
            else
            {
                m_DataToUnwrap = m_CroppedData;
            }
            if(m_DataToUnwrap == null || m_DataToUnwrap.Count() < s_MinimumPointsForUnwrapping)
            {
                Logger.Log("Not enough points to unwrap the point cloud. Abandoning unwrapping.", s_LogSource, ApplicationLogType.Warning);
                OnError?.Invoke(this, ErrorStrings.NOT_ENOUGH_POINTS);
                return;
            }
            TunnelAxesContiner dirs = TunnelUnwrapHelper.findPrimaryAxisAndSecondary(m_DataToUnwrap, PlaneScale);
            Axis = dirs.Axis;
            Upward = dirs.ZeroAngleDirection;
            Centre = MathsLib.Vector3d.Zero;
            Radius = TunnelUnwrapHelper.computeRadius(Axis, CentreCoordinate, m_DataToUnwrap);
            FireEventHandler(OnCalculationComplete);
        }

        /// <summary>
        /// Calculates the 2 dimensional view of the tunnel ready to be meshed and inspected.
        /// </summary>
        private void MakeProjection()
        {
            IBitmapRenderingMethodolgy renderer = new TunnelUnwrapRenderer(m_DataToUnwrap, m_Radius, Axis, CentreCoordinate, Upward);
            Projection2D<I2DCoordinate, IMonitorable> projection = (Projection2D<I2DCoordinate, IMonitorable>)renderer.Projection;
            Projection = projection.TwoDProjection;
            m_Provider.UnwrappedTunnel = renderer.CreateBitmap();
            FireEventHandler(OnProjectionComplete);
        }

        /// <summary>
        /// Calculates the meshed volume from the unwrapped tunnel.
        /// This is different to the volume stored in the <see cref="ShotcreteMetaData"/> property that is of the tunnel itself.
        /// </summary>
        private void CalculateVolumeFromUnwrappedTunnel()
        {
            MeshMaker maker = new MeshMaker(Projection);
            maker.StatusUpdate = this.StatusUpdate;
            Volume = maker.GetVolumeFromUnwrappedMesh();
            FireEventHandler(OnVolumeCalculationComplete);
        }
    }
}
