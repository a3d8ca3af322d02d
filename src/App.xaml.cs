/*
 * Creates the static resource manager for localized strings and hooks the UI dispatcher, so any
 * exception that escapes it is shown in an error message box and marked handled rather than ending
 * the application.
 */
using System;
using System.Windows;
using System.Resources;

namespace CertificateUpdater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static ResourceManager rmanager;
        private App()
        {
            rmanager = new ResourceManager("CertificateUpdater.Resources.CertInstall", this.GetType().Assembly);
            System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
        }

        public static void CurrentDispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The caption comes from the static rmanager, which the constructor assigns before
            // attaching this handler.
            MessageBox.Show(e.Exception.Message, rmanager.GetObject("caption_Certificate_Updater_Utility").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            e.Handled = true;
        }


    }
}
