/*
 * Static entry point for creating this library's dialog services. Several of the concrete classes
 * have internal constructors, so code outside the assembly obtains them here. Most methods return
 * IWindowDialogService, which lets callers just call ShowDialog. To read Result, ObjectName or
 * TranslationVector afterwards, a caller must cast back to the concrete type. The about-screen
 * overloads differ in licence type and in whether the caller supplies the EULA link text.
 */
using DataModel;
using PointsLib;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Windows;
using UserInterfaceLibrary.Dialog;
using UserInterfaceLibrary.WindowServices.ViewModels;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    public static class WindowsServiceFactory
    {
        #region SetDataFolder

        /// <summary>
        /// The config and callback are passed through unchanged; the callback receives the chosen
        /// path.
        /// </summary>
        public static IWindowDialogService CreateFileDialogService(FileDialogConfig config, Action<string> path_action)
        {
            return new FilePathDialogService(config, path_action);
        }

        public static IWindowDialogService CreateDirectoryDialogService(DirectoryDialogConfig config, Action<string> path_action)
        {
            return new DirectoryDialogService(config, path_action);
        }

        public static IWindowDialogService CreateProgressDialogService(string label)
        {
            return new ProgressDialogService(label);
        }

        /// <summary>
        /// Overload that also passes a step count to the progress dialog.
        /// </summary>
        public static IWindowDialogService CreateProgressDialogService(string label, int steps)
        {
            return new ProgressDialogService(label, steps);
        }

        #endregion

        /// <summary>
        /// Throws ArgumentNullException before any window is built. showArchiveSettings defaults to
        /// false, which hides the archive fields.
        /// </summary>
        public static IWindowDialogService CreateSetScanDataFolderDialogService(IDataProvider dataProvider, System.Windows.Style windowStyle, bool showArchiveSettings = false)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }
            return new SetDataFolderWindow(dataProvider, windowStyle, showArchiveSettings);
        }

        public static IWindowDialogService CreateNameObjectDialogService(string title, string header, System.Windows.Style windowStyle, string originalName)
        {
            return new NameObjectDialog(title, header, windowStyle, originalName);
        }

        public static IWindowDialogService CreateComboBoxDialogService(string header, string label, IEnumerable<string> options, bool includeUndefined, Action<string> callback)
        {
            return new ComboBoxDialogService(header, label, options, includeUndefined, callback);
        }

        /// <summary>
        /// The factory takes originalName before the options, but the constructor takes them in the
        /// opposite order, so the arguments are swapped here on purpose.
        /// </summary>
        public static IWindowDialogService CreateNameObjectWithCoordinateSystemDialogService(string title, string header, string originalName, IEnumerable<string> coordinateSystemOptions)
        {
            return new NameObjectWithCoordinateSystemDialog(title, header, coordinateSystemOptions, originalName);
        }

        public static IWindowDialogService CreateGlobalShiftDialogService(I3DCoordinate point, System.Windows.Style windowStyle)
        {
            return new SetGlobalShiftDialog(point, windowStyle);
        }

        /// <summary>
        /// Returns the concrete YesNoDialog so callers can read Result without a cast. The
        /// attribute's false flag makes any use a compiler warning, not an error.
        /// </summary>
        [Obsolete("Avoid using if possible use the YesNoConfirmationDialogControl instead", false)]
        public static YesNoDialog CreateYesNoDialogService(string message, System.Windows.Style windowStyle, bool showYellowTriangle = false, string caption = "")
        {
            return new YesNoDialog(message, windowStyle, showYellowTriangle, caption);
        }

        public static IWindowDialogService CreateMessageDialogService(string message, System.Windows.Style windowStyle)
        {
            return new MessageDialogService(message, windowStyle);
        }

        /// <summary>
        /// Overload that fills in the localised UIStrings.EULA_ENGLISH_ONLY text as the EULA link
        /// text.
        /// </summary>
        public static IWindowDialogService CreateAboutScreenService(Bitmap aboutImage,
            string version,
            DataModel.Licences.ILicenceLineItem[] licences,
            string eulaPath,
            Func<string, string> licenceNameLookup)
        {
            return new AboutScreenService(aboutImage, version, licences, eulaPath, Localisation.UIStrings.EULA_ENGLISH_ONLY, licenceNameLookup);
        }

        public static IWindowDialogService CreateAboutScreenService(Bitmap aboutImage,
            string version,
            DataModel.Licences.ILicenceLineItem[] licences,
            string eulaPath,
            string eulaLinkText,
            Func<string, string> licenceNameLookup)
        {
            return new AboutScreenService(aboutImage, version, licences, eulaPath, eulaLinkText, licenceNameLookup);
        }

        /// <summary>
        /// The perpetual overload takes the licences before the version, unlike the other two. The
        /// compiler chooses between the overloads by the array's type.
        /// </summary>
        public static IWindowDialogService CreateAboutScreenService(Bitmap aboutImage,
            DataModel.Licences.IPerpetualLicenceLineItem[] licences,
            string version,
            string eulaPath,
            string eulaLinkText,
            Func<string, string> licenceNameLookup)
        {
            return new AboutScreenService(aboutImage, version, licences, eulaPath, eulaLinkText, licenceNameLookup);
        }
    }
}
