using Shotcrete;

using System;
using System.ComponentModel;
using System.Linq;

using UtilitiesLib.Logs;

using PointsLib.Monitoring;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// Viewmodel class for data information regarding points selected in 3D Viewer
    /// </summary>
    public class SelectedDataInfoViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel, IDisposable
    {
        #region Fields and Constants
        /// <summary>
        /// Source name attached to every log entry from this view model.
        /// </summary>
        private const string s_LogSource = "SelectedDataInfoVM";

        private ShotcreteDataProvider m_DataProvider;

        private double m_Range;

        private double m_Thickness;

        private double m_X;

        private double m_Y;

        private double m_Z;

        private bool m_ShowRange;

        private bool m_ShowThickness;
        #endregion

        #region Properties

        /// <summary>
        /// Returns average range of the selected points
        /// </summary>
        public double Range
        {
            get { return m_Range; }
            private set
            {
                m_Range = value;
                notifyPropertyChanged("Range");
            }
        }

        /// <summary>
        /// Returns the average X value of the points selected in 3D Viewer
        /// </summary>
        public double X
        {
            get { return m_X; }
            private set
            {
                m_X = value;
                notifyPropertyChanged("X");
            }
        }

        /// <summary>
        /// Returns the average Y value of the points selected in 3D Viewer
        /// </summary>
        public double Y
        {
            get { return m_Y; }
            private set
            {
                m_Y = value;
                notifyPropertyChanged("Y");
            }
        }

        /// <summary>
        /// Returns the average Z value of the points selected in 3D Viewer
        /// </summary>
        public double Z
        {
            get { return m_Z; }
            private set
            {
                m_Z = value;
                notifyPropertyChanged("Z");
            }
        }

        /// <summary>
        /// Get and set thickness property. Rounds to millimetres. 
        /// </summary>
        public string Thickness
        {
            // Multiplies the stored average by 1000 and rounds to a whole number, e.g. 0.0126
            // gives "13". Math.Round defaults to rounding exact halves to the even neighbour.
            get { return (Math.Round(m_Thickness * 1000)).ToString(); }
            private set
            {
                // The average reaches this setter as a string and is parsed with the current
                // culture. This matches the culture-dependent ToString used when the value is
                // assigned.
                m_Thickness = Convert.ToDouble(value);
                notifyPropertyChanged("Thickness");
            }
        }

        /// <summary>
        /// Controls whether information regarding range is shown in 3D Viewer
        /// </summary>
        public bool ShowRange
        {
            get { return m_ShowRange; }
            private set
            {
                m_ShowRange = value;
                notifyPropertyChanged("ShowRange");
            }
        }

        /// <summary>
        /// Controls whether information regarding thickness change is shown in 3D Viewer
        /// </summary>
        public bool ShowThickness
        {
            get { return m_ShowThickness;}
            private set
            {
                m_ShowThickness = value;
                notifyPropertyChanged("ShowThickness");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of the SelectedDataInfoViewModel class.
        /// </summary>
        /// <param name="data_provider">The ShotcreteDataProvider to use to access the set of monitoring data.</param>
        public SelectedDataInfoViewModel(ShotcreteDataProvider data_provider):base(false)
        {
            if (data_provider == null)
            {
                throw new ArgumentNullException("data_provider");
            }
            m_DataProvider = data_provider;
            // The provider's event keeps a reference to this view model until Dispose removes the
            // handler.
            m_DataProvider.PrimaryPointProvider.PropertyChanged += onSelectedPointChange;

        }
        #endregion
        #region Methods
        
        /// <summary>
        /// Delegate method to populate properties of the SelectedDataInfoViewModel after a new selection of points has been made
        /// </summary>
        /// <param name="sended">Object that changed.</param>
        /// <param name="e">Arguments for the property changed event.</param>
        private void onSelectedPointChange(object sended, PropertyChangedEventArgs e)
        {
            // Other property names are ignored. A null selection leaves every property and flag at
            // its previous value.
            if (e.PropertyName == "SelectedPoints" && m_DataProvider.PrimaryPointProvider.SelectedPoints!=null)
            {
                // Average throws on an empty sequence, so both averaging branches depend on this
                // count check.
                bool selectedIsNotEmpty = m_DataProvider.PrimaryPointProvider.SelectedPoints.Count > 0;
                // Only the first selected point is type-tested. The cast below needs every
                // selected point to implement IDisplacedPoint.
                if (selectedIsNotEmpty && m_DataProvider.PrimaryPointProvider.SelectedPoints.FirstOrDefault() is IDisplacedPoint)
                { 
                    ShowRange = true;
                    ShowThickness = true;
                    Range= m_DataProvider.PrimaryPointProvider.SelectedPoints.Average(p => p.R);
                    Thickness= (m_DataProvider.PrimaryPointProvider.SelectedPoints.Select(p=>(IDisplacedPoint) p).Average(dp=>dp.GetThickness())).ToString();
                    // Reads the Thickness getter, so the log shows the rounded value, not the raw
                    // average.
                    Logger.Log(string.Format("Change data points selected. Range is {0}. Average change is {1}.",
                                              Range, Thickness), s_LogSource, ApplicationLogType.Info);
                }
                else if (selectedIsNotEmpty)
                {
                    ShowRange = true;
                    ShowThickness = false;
                    Range = m_DataProvider.PrimaryPointProvider.SelectedPoints.Average(p=>p.R);
                    X = m_DataProvider.PrimaryPointProvider.SelectedPoints.Average(P => P.X);
                    Y = m_DataProvider.PrimaryPointProvider.SelectedPoints.Average(p=>p.Y);
                    Z = m_DataProvider.PrimaryPointProvider.SelectedPoints.Average(p=>p.Z);
                    Logger.Log(string.Format("Raw data points selected. Range is {0}.", Range), s_LogSource, ApplicationLogType.Info);
                }
                else
                {
                    // Range and the coordinates keep their last values; only the flags hide them.
                    ShowRange = false;
                    ShowThickness = false;
                }
            }
        }


        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Unsubscribe from the propertyChanged event of the primary point provider
        /// </summary>
        /// <param name="disposing">Whether the property changed event is being unsubscribed from.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_DataProvider != null && m_DataProvider.PrimaryPointProvider != null)
                    {
                        // Removing the handler stops later selection changes from updating a
                        // disposed view model.
                        m_DataProvider.PrimaryPointProvider.PropertyChanged -= onSelectedPointChange;
                        m_DataProvider = null;
                    }
                }
                // Set even when there was no provider to unsubscribe from, so later calls do
                // nothing.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Unsubscribe from the propertyChanged event of the primary point provider
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
