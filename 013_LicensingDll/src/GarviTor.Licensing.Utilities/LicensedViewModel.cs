using GarviTor.WPF.Dialogues;
using GarviTor.WPF.MVVMComponents;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarviTor.Licensing.Utilities
{
	/// <summary>
	/// Base view model class that can be used to handle licences. 
	/// At the moment, only a single sign in feature licence is supported.
	/// </summary>
	public abstract class LicensedViewModel : ViewModel
	{
		/// <summary>
		/// Created once in the constructor and shared with derived view models.
		/// </summary>
		protected readonly FeatureLicenceHandler m_LicenceHandler;

        public string MessageTitleText { get; private set; }

        /// <summary>
        /// Initialises the licence handler and handles the retrieval of the feature licence.
        /// </summary>
        /// <param name="applicationLicenceInfo">The licence information of the application.</param>
        /// <param name="messageTitleText">Title text for any subsequent message box that is generated.</param>
        /// <param name="buttonStyle">Button style to use with the message prompt.</param>
        public LicensedViewModel(ApplicationLicenceInfo applicationLicenceInfo, string messageTitleText, Style buttonStyle) : this(applicationLicenceInfo, messageTitleText, buttonStyle, buttonStyle)
        {}

		/// <summary>
		/// Initialises the licence handler and handles the retrieval of the feature licence.
		/// </summary>
		/// <param name="applicationLicenceInfo">The licence information of the application.</param>
		/// <param name="messageTitleText">Title text for any subsequent message box that is generated.</param>
		/// <param name="buttonStyle">Button style to use with the message prompt.</param>
		/// <param name="noButtonStyle">Button style to use in conjunction with the first button style for yes/no dialogs.</param>
		public LicensedViewModel(ApplicationLicenceInfo applicationLicenceInfo, string messageTitleText, Style buttonStyle, Style noButtonStyle)
		{
			// Set first because every dialogue below uses it as its title.
			MessageTitleText = messageTitleText;
            m_LicenceHandler = new WibuFeatureLicenceHandler(applicationLicenceInfo, "");

			DialogueServices messageHandler = new DialogueServices(buttonStyle, noButtonStyle);

			// Check the licence needed to use the software is valid
			string text;
            string informationText;
            // text holds the failure message when the check fails; informationText may carry a
            // notice even when it passes.
            if (!m_LicenceHandler.IsLicenceValid(out text, out informationText))
			{
				// Yes shuts the application down with exit code 0. No keeps it running with the
				// licence still invalid.
				if (messageHandler.ShowYesNoDialogue(string.Format("{0}{1}Main functionality disabled.{1}Close application?", text, Environment.NewLine), MessageTitleText))
					Application.Current.Shutdown(0);
				else
					return;
			}
			else
			{
				// The notice is shown only when the check passed and gave non-empty text.
				if (!string.IsNullOrEmpty(informationText))
					messageHandler.ShowInformationDialogue(informationText, MessageTitleText, DialogueServices.MessageType.Information);
			}

		}
	}
}
