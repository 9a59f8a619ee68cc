/*
 * Tests DecryptCommand's name handling and its decryption. The string tests of
 * ConvertFile2FolderName and FixName use instances that run nothing. The other tests run gpg.exe
 * from the lib folder on encrypted samples. Those tests write into the registry's report
 * directory, in a dated subfolder whenever the name holds a date.
 */
using com.dalrazo.email.Command;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;
using NUnit.Framework;
using System.IO;

namespace com.dalrazo.email.Test
{
    [TestFixture]
    public class TestDecryptCommand
    {
        [Test]
        public void TestConvertFile2FolderName()
        {
            // With a MemoryStream given, the constructor opens no file, so this instance only
            // serves the string helpers.
            DecryptCommand dc = new DecryptCommand(new FileInfo("test.gpg"), new MemoryStream(), new ConsoleLogger(), new RegistryOptions());
            // The second-to-last underscore part, "091309", is six digits and gives "09-13-09".
            // Whatever follows the last underscore, including the extensions, does not matter.
            Assert.AreEqual(Path.Combine(@"c:\", "09-13-09"), dc.ConvertFile2FolderName("01000_Transaction_Report_091309_0050.htm", @"c:\"));
            Assert.AreEqual(Path.Combine(@"c:\", "08-21-06"), dc.ConvertFile2FolderName("00001_Statistics_Report_082106_1818.htm", @"c:\"));
            Assert.AreEqual(Path.Combine(@"c:\", "06-08-06"), dc.ConvertFile2FolderName("00003_Transaction_Report_060806_1833.htm.gpg", @"c:\"));
            Assert.AreEqual(Path.Combine(@"c:\", "09-13-09"), dc.ConvertFile2FolderName("01000_Sales_by_Category_Report_091309_0050.htm.gpg", @"c:\"));
            Assert.AreEqual(Path.Combine(@"c:\", "09-13-09"), dc.ConvertFile2FolderName("01000_Statistics_Report_091309_0050.htm.gpg", @"c:\"));
            // With no underscore, Split gives one part, so index -1 throws
            // IndexOutOfRangeException, which is caught and the base folder returned.
            Assert.AreEqual(@"c:\", dc.ConvertFile2FolderName("00001aiz.inf.gpg", @"c:\"));
            // So is a name whose date part is too short, or not six digits.
            Assert.AreEqual(@"c:\", dc.ConvertFile2FolderName("a_b.htm.gpg", @"c:\"));
            // The second-to-last part here is "Summary", and for "a_b.htm.gpg" it is "a"; neither
            // is six digits.
            Assert.AreEqual(@"c:\", dc.ConvertFile2FolderName("Monthly_Summary_final.htm.gpg", @"c:\"));
        }

        [Test]
        public void TestNameWithoutDate()
        {
            // The folder of the source has an underscore; the name has no date, so the base folder is used.
            RegistryOptions options = new RegistryOptions();
            // The name has no underscore, so the base folder is used. The output name drops only
            // the last extension, which leaves "CARFAX1505le.car".
            FileInfo car = new DecryptCommand(new FileInfo(@"..\..\TestFiles\CARFAX1505le.car.gpg"), new ConsoleLogger(), options)
                { GpgHomeDir = Path.GetFullPath(@"..\..\lib") }.Execute();
            Assert.AreEqual(new FileInfo(Path.Combine(options.ReportDirectory, "CARFAX1505le.car")).FullName, car.FullName);
            // The decrypted output is removed so that it does not stay in the report directory.
            car.Delete();
        }
        
        [Test]
        public void TestTxt()
        {
            // The output goes into subfolder "02-08-10". Its name ends in ".txt", so it has an
            // extension and VerifyTarget keeps it.
            new DecryptCommand(new FileInfo(@"..\..\TestFiles\00093_Franchise_Report_020810_1802.txt.gpg"), new ConsoleLogger(), new RegistryOptions())
                { GpgHomeDir = Path.GetFullPath(@"..\..\lib") }.Execute();
        }

        [Test]
        public void TestPeriodBug()
        {
            // A space stands where the period before "htm" would be, so the output "..._1818 htm"
            // has no extension. VerifyTarget then moves it to "..._1818.htm" in folder "08-21-06".
            new DecryptCommand(new FileInfo(@"..\..\TestFiles\00001_Statistics_Report_082106_1818 htm.gpg"), new ConsoleLogger(), new RegistryOptions())
                 { GpgHomeDir = Path.GetFullPath(@"..\..\lib") }.Execute();
        }

        [Test]
        public void TestFixName()
        {
            DecryptCommand dc = new DecryptCommand(new FileInfo(@"..\..\TestFiles\00001_Transaction_Report_062810_1904.htm.gpg"), new ConsoleLogger(), new RegistryOptions());
            // There is no separator, so the last space (index > -1) splits the name, and "htm"
            // becomes the extension.
            string result = dc.FixName("00001_Transaction_Report_062810_1904 htm");
            Assert.AreEqual("00001_Transaction_Report_062810_1904.htm", result);
            // With no space, LastIndexOf gives -1, which is not greater than -1, so the name comes
            // back unchanged.
            Assert.AreEqual("00093_Franchise_Report_020810_1802.txt", dc.FixName("00093_Franchise_Report_020810_1802.txt"));
            // So does one whose only space is in a folder name.
            Assert.AreEqual(@"c:\Mail Attachments\06-28-10\report", dc.FixName(@"c:\Mail Attachments\06-28-10\report"));
        }
    }

}
