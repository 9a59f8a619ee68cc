/*
 * Runs DecompressCommand on a fresh copy of sample.car, because Execute deletes an archive it
 * opened from a FileInfo.
 */
using com.dalrazo.email.Command;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;
using NUnit.Framework;
using System.IO;

namespace com.dalrazo.email.Test
{
    [TestFixture]
    public class TestDecompressCommand
    {
        [Test]
        public void TestSimple()
        {
            if (File.Exists(@"..\..\TestFiles\test.car"))
            {
                File.Delete(@"..\..\TestFiles\test.car");
            }
            File.Copy(@"..\..\TestFiles\sample.car", @"..\..\TestFiles\test.car");
            DecompressCommand dc = new DecompressCommand(new FileInfo(@"..\..\TestFiles\test.car"), new ConsoleLogger(), new RegistryOptions());
            // There is no assertion: the test passes if extraction and the deletion of the archive
            // raise nothing.
            dc.Execute();
        }

    }
}
