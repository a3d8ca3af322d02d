/*
 * Checks that the application assembly carries what the updater reads: three nonblank strings in a
 * resource table, a server certificate file with its private key, and a root certificate. The test
 * then builds a chain from the server certificate to show that the embedded root is its issuer.
 */
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace CertificateUpdater.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// Logger is used only to locate the application assembly.
        /// </summary>
        static readonly Assembly app = typeof(Logger).Assembly;

        static byte[] ReadEmbedded(string name)
        {
            using (Stream stream = app.GetManifestResourceStream(name))
            {
                // GetManifestResourceStream returns null for an unknown name, so this fails with
                // an assertion instead of a NullReferenceException.
                Assert.NotNull(stream);
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        [Fact]
        public void UpdateFindsItsStringsAndCertificates()
        {
            var rmanager = new ResourceManager("CertificateUpdater.Resources.CertInstall", app);
            foreach (string key in new[] { "caption_Certificate_Updater_Utility", "msg_Certificate_Install_Success", "msg_Certificate_Install_Fail" })
            {
                // The as cast gives null for a missing or non-string entry, so both cases fail,
                // and the key is the failure message.
                Assert.False(string.IsNullOrWhiteSpace(rmanager.GetObject(key) as string), key);
            }

            var server = new X509Certificate2(ReadEmbedded("CertificateUpdater.4GSAServer_2020-2030.pfx"), "<PFX_PASSWORD>", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            var root = new X509Certificate2(ReadEmbedded("CertificateUpdater.CA_2020-2030.crt"));
            Assert.True(server.HasPrivateKey);
            Assert.Equal("CN=4GSAServer", server.Subject);

            var chain = new X509Chain();
            // The root sits only in ExtraStore, not a trusted store, so
            // AllowUnknownCertificateAuthority is what lets Build succeed; NoCheck skips
            // revocation lookups.
            chain.ChainPolicy.ExtraStore.Add(root);
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
            Assert.True(chain.Build(server));
            // The last chain element is the anchor, and matching its thumbprint shows the chain
            // ended at the embedded root.
            Assert.Equal(root.Thumbprint, chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint);
        }
    }
}
