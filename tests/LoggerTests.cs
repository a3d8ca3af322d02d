/*
 * Checks that Logger sends info and error messages to separate files in a Logs folder beside the
 * test binaries, then reads both files back to confirm each message landed only in its own file.
 */
using System;
using System.IO;
using Xunit;

namespace CertificateUpdater.Tests
{
    public class LoggerTests
    {
        static string ReadLog(string name)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", name);
            // FileShare.ReadWrite lets the file open even while the logger still holds it open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void InfoAndErrorLandInTheirConfiguredFiles()
        {
            // A fresh mark per run keeps earlier log entries from satisfying the assertions.
            string mark = Guid.NewGuid().ToString("N");
            Logger.Info("installed " + mark);
            // The format arguments fill the placeholders, so the expected text is "failed <mark>
            // 42".
            Logger.Error("failed {0} {1}", mark, 42);

            string info = ReadLog("CertificateUpdaterInfo.log");
            string log = ReadLog("CertificateUpdater.log");
            Assert.Contains("INFO installed " + mark, info);
            Assert.Contains("ERROR failed " + mark + " 42", log);
            // Each message is also checked to be absent from the other file.
            Assert.DoesNotContain("installed " + mark, log);
            Assert.DoesNotContain("failed " + mark, info);
        }
    }
}
