/*
 * Checks that RegistryOptions falls back to defaults when its HKEY_LOCAL_MACHINE key is absent,
 * and that later registry writes show through the same instance.
 */
using System;
using System.IO;
using com.dalrazo.email.Option;
using Microsoft.Win32;
using NUnit.Framework;

namespace com.dalrazo.email.Test
{
    [TestFixture]
    public class TestRegistryOptions
    {
        [Test]
        public void TestSettings()
        {
            const string SUBKEY = @"SOFTWARE\VELVOVO\E-View";
            IOptions options = new Option.RegistryOptions();
            // Passing false makes a missing key no error, so the defaults below are read from a
            // clean state.
            Registry.LocalMachine.DeleteSubKeyTree(SUBKEY, false);
            Assert.AreEqual(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"VELVOVO\E-View\Mail Attachments"), options.ReportDirectory);
            Assert.IsFalse(options.IsDebug);
            try
            {
                options.ReportDirectory = "/srv/reports";
                Assert.AreEqual("/srv/reports", options.ReportDirectory);
                // OpenSubKey gives null for a missing key, so this step relies on the
                // ReportDirectory setter above having created the key.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SUBKEY, true))
                {
                    key.SetValue("Debug", "True");
                }
                Assert.IsTrue(options.IsDebug);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(SUBKEY);
            }
        }
    }
}
