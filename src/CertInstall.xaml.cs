/*
 * Provides a window whose button replaces certificates in the local machine stores with copies
 * embedded in the assembly. The click handler reads a PFX resource and puts it into the Personal
 * store only if a certificate with a given serial number was there. It then reads a CRT resource
 * and adds it to the trusted root store after removing any certificate with another given serial.
 * Outcomes are logged through Logger and shown in message boxes using the same resource set that
 * App loads.
 */
namespace CertificateUpdater {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.IO;
    using System.Windows.Input;

    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography;

    /// <summary>
    /// CertInstall.xaml 的交互逻辑
    /// </summary>
    public partial class CertInstall : Window {
        private ResourceManager rmanager;
        public enum EnumLogLevel
        {
            DEBUG = 0,//Debug信息?
            INFO,//提示信息信息
            WARN,//警告信息
            ERROR,//错误信息
            FATAL,//及其错误信息
        }
        public CertInstall() {
            try {
                InitializeComponent();
                // Binding expressions in the XAML resolve against the window itself.
                this.DataContext = this;
                rmanager = new ResourceManager("CertificateUpdater.Resources.CertInstall", this.GetType().Assembly);
                // Exceptions in this block are only logged, so construction finishes even if a
                // step fails; `as` yields null if the resource is not a LinearGradientBrush.
                btnUpdateCert.Background = this.Resources["GrayBlueGardientBrush"] as LinearGradientBrush;
            }
            catch (Exception ex) {
                Logger.Error(ex.Message);
            }
        }

        private void btnUpdateCert_Click(object sender, RoutedEventArgs e) {
            Cursor busyCursor = null;
            try {
                // The cursor file is resolved next to the executable, and the cursor is kept in
                // busyCursor so the finally block can dispose it.
                Mouse.OverrideCursor = busyCursor = new Cursor(AppDomain.CurrentDomain.BaseDirectory + "Images\\aero_busy.ani");
                string resourceIdentifier = "CertificateUpdater.4GSAServer_2020-2030.pfx";
                string pwd = "<PFX_PASSWORD>";

                X509Certificate2 newCert;
                byte[] bytes;
                // The buffer is sized from the stream length so the whole embedded resource is
                // read in one call.
                using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceIdentifier)) {
                    bytes = new byte[resourceStream.Length];
                    resourceStream.Read(bytes, 0, bytes.Length);
                }
                // MachineKeySet with PersistKeySet keeps the private key in the machine key store
                // after this object is gone, so the copy added to the LocalMachine store stays
                // usable; Exportable allows the key to be exported later.
                newCert = new X509Certificate2(bytes, pwd, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                bool oldCertFound = false;
                try {
                    store.Open(OpenFlags.ReadWrite);
                    // Every certificate with the matching serial is removed, and the store's
                    // serial is uppercased before comparing.
                    foreach (X509Certificate2 cert in store.Certificates) {
                        if (cert.SerialNumber.ToUpper() == "D33B883C3E05AF824A779233D93558EB") {
                            store.Remove(cert);
                            oldCertFound = true;
                        }
                    }
                    // The new certificate is added only when an old one was removed, so machines
                    // that never had it are left unchanged.
                    if (oldCertFound) {
                        store.Add(newCert);
                    }
                } finally {
                    // Closing in finally releases the store even if Remove or Add throws; the
                    // exception then reaches the outer catch.
                    store.Close();
                }

                resourceIdentifier = "CertificateUpdater.CA_2020-2030.crt";
                using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceIdentifier)) {
                    bytes = new byte[resourceStream.Length];
                    resourceStream.Read(bytes, 0, bytes.Length);
                }

                // The CA certificate is loaded without a password or key storage flags.
                newCert = new X509Certificate2(bytes);


                store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                try {
                    store.Open(OpenFlags.ReadWrite);
                    foreach (X509Certificate2 cert in store.Certificates) {
                        if (cert.SerialNumber.ToUpper() == "EEEE168E01B07E9D43C3F5581B9EED12") {
                            store.Remove(cert);
                        }
                    }
                    // Unlike the Personal store step, the root certificate is added whether or not
                    // a matching one was found.
                    store.Add(newCert);
                } finally {
                    store.Close();
                }

                // Reached only when both stores were updated without an exception.
                Logger.Info(rmanager.GetObject("msg_Certificate_Install_Success").ToString());
                System.Windows.MessageBox.Show(this, rmanager.GetObject("msg_Certificate_Install_Success").ToString(), rmanager.GetObject("caption_Certificate_Updater_Utility").ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
            catch (Exception ex) {
                // Failures from either step land here; the log gets the exception message
                // appended, while the user sees only the generic text. A failure in the root store
                // step leaves the Personal store change in place.
                Logger.Error(rmanager.GetObject("msg_Certificate_Install_Fail").ToString() + ex.Message);
                System.Windows.MessageBox.Show(this, rmanager.GetObject("msg_Certificate_Install_Fail").ToString(), rmanager.GetObject("caption_Certificate_Updater_Utility").ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            } finally {
                // Clears and releases the busy cursor on both success and failure.
                Mouse.OverrideCursor = null;
                // busyCursor stays null if the Cursor constructor threw.
                if (busyCursor != null) {
                    busyCursor.Dispose();
                }
            }
        }
    }
}
