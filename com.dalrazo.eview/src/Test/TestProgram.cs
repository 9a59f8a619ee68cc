using System;
using System.IO;
using System.Linq;
using System.Reflection;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;
using NUnit.Framework;

namespace com.dalrazo.eview.Test
{
    /// <summary>
    /// Runs eView as it is started, on the encrypted samples, with the test key in its folder.
    /// </summary>
    [TestFixture]
    public class TestProgram
    {
        private string _reports = new RegistryOptions().ReportDirectory;

        private static void Run(params string[] args)
        {
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        [Test]
        public void TestOpenReport()
        {
            Run(@"..\..\..\com.dalrazo.email\TestFiles\00001_Transaction_Report_062810_1904.htm.gpg");
            string html = File.ReadAllText(Path.Combine(_reports, @"06-28-10\00001_Transaction_Report_062810_1904.htm"));
            // The logo now points at the program folder.
            StringAssert.Contains(String.Format("file://{0}/VELVOVOLogo.jpg", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')), html);

            // A name whose period became a space gets its extension back.
            Run(@"..\..\..\com.dalrazo.email\TestFiles\00001_Statistics_Report_082106_1818 htm.gpg");
            Assert.IsTrue(File.Exists(Path.Combine(_reports, @"08-21-06\00001_Statistics_Report_082106_1818.htm")));
        }

        [Test]
        public void TestOpenArchive()
        {
            foreach (string name in new[] { "itf_150520101205_1.xml", "itf_150520101205_2.xml" })
                File.Delete(Path.Combine(_reports, name));
            Run(@"..\..\..\com.dalrazo.email\TestFiles\CARFAX1505le.car.gpg");
            // Every entry is expanded into the report folder, and the decrypted archive deleted.
            StringAssert.StartsWith("<?xml", File.ReadAllText(Path.Combine(_reports, "itf_150520101205_1.xml")));
            Assert.IsTrue(File.Exists(Path.Combine(_reports, "itf_150520101205_2.xml")));
            Assert.IsFalse(File.Exists(Path.Combine(_reports, "CARFAX1505le.car")));
        }

        [Test]
        public void TestDamagedArchive()
        {
            // Damaged.car.gpg holds an archive whose data is cut short: the failure is logged and the archive kept.
            File.Delete(Path.Combine(_reports, "Damaged.car"));
            Run(@"..\..\..\com.dalrazo.email\TestFiles\Damaged.car.gpg");
            string text;
            using (CircleLog log = new CircleLog("EView"))
                text = log.ToString();
            StringAssert.Contains("Main Decompress: Invalid Data", text.Substring(text.LastIndexOf("Version: ")));
            Assert.IsTrue(File.Exists(Path.Combine(_reports, "Damaged.car")));
        }

        [Test]
        public void TestShowLog()
        {
            Run();
            Run("missing.htm.gpg");
            string[] before = Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp");
            Run("-s");
            // -s hands a copy of the ring log to notepad.exe in a new temporary file.
            string shown = File.ReadAllText(Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Except(before).Single());
            StringAssert.Contains("No file was supplied to decrypt. Parameter count=0", shown);
            StringAssert.Contains("Main Decrypt: Could not find file", shown);
        }
    }
}
