/*
 * Starts the WPF application and recreates the main window whenever the language changes.
 */
using System;
using System.Threading;
using System.Windows;

namespace Shotcrete_Acquisition
{
    public static class Program
    {

        /// <summary>
        /// A language change signals this event. The Closed handler consumes the signal with
        /// WaitOne(0), so each change causes exactly one reopen.
        /// </summary>
        static readonly AutoResetEvent m_languageChanged = new AutoResetEvent(false);

        [STAThread]
        public static void Main()
        {
            SplashScreen splashscreen = new SplashScreen("resources/splashscreenlive_0.6.png");
            splashscreen.Show(true);

            // Explicit shutdown keeps the application alive while the main window is closed for a
            // language switch.
            App app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            app.InitializeComponent();
            app.LanguageChanged += App_LanguageChange;

            //Set to the main window
            app.Run(CreateMainWindow());
        }

        private static void App_LanguageChange(object sender, EventArgs e)
        {
            m_languageChanged.Set();
            // Closing the window fires MainWindow_Closed, which sees the signal set just before.
            Application.Current.MainWindow.Close();
        }

        private static void MainWindow_Closed(object sender, EventArgs e)
        {
            if (m_languageChanged.WaitOne(0))
            {
                if (sender is MainWindow mainWindow)
                {
                    // The old window is unsubscribed so it keeps no hold on this handler.
                    mainWindow.Closed -= MainWindow_Closed;
                }

                // The new window is built under the thread culture that SetLanguage already
                // applied.
                CreateMainWindow().Show();
            }
            else
            {
                // Closed other than for a language change (Alt+F4, the window's close button): with OnExplicitShutdown
                // nothing else would end the process.
                Application.Current.Shutdown();
            }
        }

        private static MainWindow CreateMainWindow()
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Closed += MainWindow_Closed;
            return mainWindow;
        }
    }
}
