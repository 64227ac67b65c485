using DataModel;
using System;
using System.IO;
using Shotcrete.Localisation;
using UserInterfaceLibrary.WindowServices;

namespace Shotcrete
{
    /// <summary>
    /// This class used as a data returning interface for the Project Setup general settings tab
    /// The data is populated by input directly from the user in the GUI
    /// </summary>
    public class ShotcreteProjectPathService : IProjectService
    {
        private IWindowDialogService m_DirectoryWinDialog;

        private IDataProvider m_DataProvider;

        public string Name { get; set; }


        public string DirectoryString { get; private set; }

        public string FullPath
        {
            get { return Path.Combine(DirectoryString, Name, Name + ShotcreteProject.FileNameSuffix); }
        }

        public string Description { get; set; }

        #region Constructor
        public ShotcreteProjectPathService(IDataProvider dataProvider)
        {
            if (dataProvider == null)
                throw new ArgumentNullException("dataProvider");

            m_DataProvider = dataProvider;

            m_DirectoryWinDialog = WindowsServiceFactory.CreateDirectoryDialogService(WindowsServiceConfigFactory.CreateDirectoryDialogConfig(true), (pth) => DirectoryString = pth);
        }
        #endregion

        public void SetDirectory(string directory)
        {
            DirectoryString = directory;
        }


        public void PickDirectoryName()
        {
            m_DirectoryWinDialog.ShowDialog();
        }

        public bool CreateProject()
        {
            string message = string.Format(MessageStrings.CREATE_NEW_PROJECT_IN_DIRECTORY, Name, DirectoryString);

            ShotcreteProjectInfo creationInfo = new ShotcreteProjectInfo(DateTime.Now, Description);

            if (UserInterfaceLibrary.WindowServices.YesNoConfirmationDialogBox.Show(message, UIStrings.PROJECT_VALIDATION, null, null))
            {
                try
                {
                    //Catch in case project directory exists error is thrown by  ShotcreteProject.CreateNewProject
                    //Will mean can differentiate between not being able to create a folder and the project already existing
                    ShotcreteProject.CreateNewProject(Name, DirectoryString, creationInfo);
                    return true;
                }
                catch (PathTooLongException)
                {
                    UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(ErrorStrings.PATH_TOO_LONG, UIStrings.PROJECT_VALIDATION, MessageType.Error);
                }
                catch (Exception)
                {
                    if (Directory.Exists(Path.Combine(DirectoryString, Name)))
                    {
                        //An error about information
                        UserInterfaceLibrary.WindowServices.InformationDialogBox.Show(ErrorStrings.PROJECT_DIRECTORY_ALREADY_EXISTS, UIStrings.PROJECT_VALIDATION, MessageType.Error);
                        return false;
                    }
                    else
                    {
                        throw;
                    }

                }

            }
            return false;
        }
    }
}
