/*
 * Dialog service that stores the about-screen inputs and builds the view and view model only when
 * ShowDialog runs. The two constructors differ only in licence type. Each one fills one licence
 * array and leaves the other null. The view model treats a null array as absent and falls back to
 * the other array, or to a single "none" row.
 */
using DataModel.Licences;
using System;
using System.Drawing;
using UserInterfaceLibrary.WindowServices.ViewModels;

namespace UserInterfaceLibrary.WindowServices
{
    internal class AboutScreenService : IWindowDialogService
    {
        private Bitmap m_AboutImage;
        private string m_Version;
        private string m_EulaPath;
        private string m_EulaLinkText;

        /// <summary>
        /// Only one of these two arrays is set, depending on which constructor ran.
        /// </summary>
        private ILicenceLineItem[] m_Licences;
        private IPerpetualLicenceLineItem[] m_PerpetualLicences;
        private Func<string, string> m_LicenceNameLookup;

        public AboutScreenService(
            Bitmap aboutImage,
            string version,
            ILicenceLineItem[] licences,
            string eulaPath,
            string eulaLinkText,
            Func<string, string> licenceNameLookup)
        {
            m_AboutImage = aboutImage;
            m_EulaPath = eulaPath;
            m_EulaLinkText = eulaLinkText;
            m_Version = version;
            m_Licences = licences;
            m_LicenceNameLookup = licenceNameLookup;
        }

        public AboutScreenService(
            Bitmap aboutImage,
            string version,
            IPerpetualLicenceLineItem[] licences,
            string eulaPath,
            string eulaLinkText,
            Func<string, string> licenceNameLookup)
        {
            m_AboutImage = aboutImage;
            m_EulaPath = eulaPath;
            m_EulaLinkText = eulaLinkText;
            m_Version = version;
            m_PerpetualLicences = licences;
            m_LicenceNameLookup = licenceNameLookup;
        }

        /// <summary>
        /// Each call creates a fresh view and view model, so the service can show the dialog more
        /// than once. The call blocks until the window closes.
        /// </summary>
        public void ShowDialog()
        {
            var view = new AboutScreenView();
            var context = new AboutScreenViewModel(m_AboutImage, m_Version, m_Licences, m_PerpetualLicences, m_EulaPath, m_EulaLinkText, m_LicenceNameLookup);
            view.DataContext = context;
            view.ShowDialog();
        }
    }
}
