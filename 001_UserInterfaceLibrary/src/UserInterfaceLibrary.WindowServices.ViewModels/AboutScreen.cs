/*
 * View models for an about window. AboutScreenViewModel holds the version, the EULA path and link
 * text, the image converted for WPF binding, and a list of licence rows. Each row is a
 * LicenceViewModel that pairs an activation ID with a multi-line feature breakdown. The
 * constructor picks the licence source once. Each feature line is built by passing the feature
 * code through the supplied friendly-name lookup and then appending its maintenance expiry. Two
 * commands are provided: one opens the EULA through explorer, and the other closes the window
 * passed as the command parameter.
 */
using DataModel.Licences;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Windows.Input;
using UserInterfaceLibrary.Localisation;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace UserInterfaceLibrary.WindowServices.ViewModels
{
    public class AboutScreenViewModel : ViewModel
    {
        /// <summary>
        /// Format for maintenance expiry dates: two-digit day, abbreviated month name and
        /// four-digit year, joined by hyphens. The month name comes from the current culture.
        /// </summary>
        private const string s_DateFormat = "dd-MMM-yyyy";

        private string m_EulaLinkText;
        private string m_Version;
        private string m_EulaPath;
        /// <summary>
        /// Turns a feature code into display text. It is called once for each feature in both
        /// formatting methods, so it must be non-null whenever any licence has features.
        /// </summary>
        private Func<string, string> m_FriendlyNameLookup;

        public string Version
        {
            get { return m_Version; }
        }

        public string EulaPath
        {
            get { return m_EulaPath; }
        }

        public string EulaLinkText
        {
            get { return m_EulaLinkText; }
        }

        public System.Windows.Media.Imaging.BitmapImage AboutImage { get; }
        
        public ObservableCollection<LicenceViewModel> Licences { get; }

        /// <summary>
        /// Each read of this property builds a new command object bound to ViewEula.
        /// </summary>
        public ICommand ViewEulaCommand
        {
            get { return new GenericCommand(ViewEula); }
        }

        public ICommand CloseCommand
        {
            // The view passes its own window as the command parameter, and that window is what
            // gets closed.
            get { return new GenericCommand<System.Windows.Window>(Close); }
        }

        public AboutScreenViewModel(Bitmap image,
            string version,
            ILicenceLineItem[] licences,
            IPerpetualLicenceLineItem[] perpetualLicences,
            string eulaPath,
            string eulaLinkText,
            Func<string, string> friendlyNameLookup
            )
            : base(false)
        {
            m_Version = version;
            m_EulaPath = eulaPath;
            m_EulaLinkText = eulaLinkText;
            m_FriendlyNameLookup = friendlyNameLookup;

            // The GDI bitmap is converted once here so the view can bind to a WPF BitmapImage.
            AboutImage = image.BitmapToImageSource();
            // Perpetual licences take priority, even when ordinary licences are also supplied.
            // Ordinary licences are used only when the perpetual array is null or empty.
            if (perpetualLicences != null && perpetualLicences.Count() > 0)
            {
                Licences = FormatPerpetualLicences(perpetualLicences);
            }
            else if (licences == null || licences.Length == 0)
            {
                // A placeholder row with an empty breakdown, so the list always shows something
                // when there are no licences.
                Licences = new ObservableCollection<LicenceViewModel>()
                {
                    new LicenceViewModel(UIStrings.NONE, string.Empty)
                };
            }
            else
            {
                Licences = FormatLicences(licences);
            }
        }

        private void ViewEula()
        {
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "explorer";
            // The path is wrapped in quotes so that a path containing spaces reaches explorer as a
            // single argument, and explorer opens it with the associated application.
            startInfo.Arguments = "\"" + m_EulaPath + "\"";
            process.StartInfo = startInfo;
            process.Start();
        }

        private void Close(System.Windows.Window win)
        {
            // The null-conditional call means a missing command parameter does nothing instead of
            // throwing.
            win?.Close();
        }

        private ObservableCollection<LicenceViewModel> FormatLicences(ILicenceLineItem[] licences)
        {
           // Produces one row per line item, keyed by ActivationID.
           return licences.Select(x => new LicenceViewModel(x.ActivationID, FormatLicence(x.GetFeatures()))).ToObservableCollection();
        }

        private string FormatLicence(IList<ILicensingLineItemFeature> licence)
        {
            // Each feature becomes "<lookup(code)> (<MAINTENANCE_EXPIRY>: <date>)", and the
            // features are joined with newlines. A null MaintenanceExpiry leaves empty text inside
            // the brackets. An empty feature list gives an empty string.
            return string.Join(Environment.NewLine, licence.Select(x => m_FriendlyNameLookup(x.Code) + " (" + UIStrings.MAINTENANCE_EXPIRY + ": " + x.MaintenanceExpiry?.ToString(s_DateFormat) + ")"));
        }

        private ObservableCollection<LicenceViewModel> FormatPerpetualLicences(IPerpetualLicenceLineItem[] licences)
        {
            return licences.Select(x => new LicenceViewModel(x.ActivationID, FormatPerpetualLicence(x.GetFeatures()))).ToObservableCollection();
        }

        private string FormatPerpetualLicence(IList<IPerpetualLicensingLineItemFeature> licence)
        {
            // Same layout as FormatLicence, but MaintenanceExpiryDisplayInfo is inserted as given,
            // with no date formatting applied here.
            return string.Join(Environment.NewLine, licence.Select(x => m_FriendlyNameLookup(x.Code) + " (" + UIStrings.MAINTENANCE_EXPIRY + ": " + x.MaintenanceExpiryDisplayInfo+ ")"));
        }
    }

    /// <summary>
    /// An immutable row shown in the licence list. Both values are fixed at construction.
    /// </summary>
    public class LicenceViewModel : ViewModel
    {
        public string LicenceKey { get; }
        public string FeatureBreakdown { get; }

        public LicenceViewModel(string licenceKey, string featureBreakdown) : base(false)
        {
            LicenceKey = licenceKey;
            FeatureBreakdown = featureBreakdown;
        }
    }
}
