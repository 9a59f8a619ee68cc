/*
 * NUnit tests of CarFile. They use sample archives found through the relative TestFiles path and
 * short in-memory byte arrays. The tests cover reading the headers, decrypting an archive and then
 * reading it, refusing a bad signature, and failing extraction from a stream that was cut short.
 * RegistryOptions supplies the directory that extraction writes into.
 */
using System;
using com.dalrazo.email.lscar;
using NUnit.Framework;
using System.IO;
using com.dalrazo.email.Command;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;

namespace com.dalrazo.email.Test
{
    [TestFixture]
    public class TestCarFile
    {
        [Test]
        public void Test1()
        {
            using (BinaryReader source = new BinaryReader(File.OpenRead(@"..\..\TestFiles\sample.car")))
            {
                CarFile car = new CarFile(source, new RegistryOptions(), new ConsoleLogger());
                // sample.car holds two entries. The first entry's name comes straight from its
                // header.
                Assert.AreEqual(2, car.Files.Count);

                CarFileInfo info = car.Files[0];
                Assert.AreEqual("itf_284320100506_1.xml", info.Filename);
            }
        }

        [Test]
        public void TestCarFax()
        {
            // The encrypted sample is decrypted first, using gpg.exe from the lib folder, and the
            // resulting .car file is then parsed. ExtractAll writes into the report directory read
            // from the registry.
            using (BinaryReader source = new BinaryReader(File.OpenRead((new DecryptCommand(new FileInfo(@"..\..\TestFiles\CARFAX1505le.car.gpg"), new ConsoleLogger(), new RegistryOptions()) { GpgHomeDir = Path.GetFullPath(@"..\..\lib") }).Execute().FullName)))
            {
                CarFile car = new CarFile(source, new RegistryOptions(), new ConsoleLogger());
                Assert.AreEqual(2, car.Files.Count);

                CarFileInfo info = car.Files[0];
                Assert.AreEqual("itf_150520101205_1.xml", info.Filename);
                car.ExtractAll();
            }
        }

        [Test]
        public void TestInvalidSignature()
        {
            // A wrong signature, or a header cut short, is refused.
            foreach (byte[] bytes in new[] { new byte[] { 0xE1, 0xE1, 0xE0, 1, 0 }, new byte[] { 0xE1, 0xE1 } })
            {
                // E1 E1 E0 fails on its third byte. For E1 E1, ReadBytes returns only two bytes,
                // so the length check fails before anything else is read.
                ApplicationException e = Assert.Throws<ApplicationException>(() => new CarFile(new BinaryReader(new MemoryStream(bytes)), new RegistryOptions(), new NullLogger()));
                StringAssert.StartsWith("Invalid Signature", e.Message);
            }
        }

        [Test]
        public void TestTruncatedData()
        {
            // The first entry's data is cut short, so extracting it fails.
            CarFile car = new CarFile(new BinaryReader(new MemoryStream(File.ReadAllBytes(@"..\..\TestFiles\sample.car"), 0, 200)), new RegistryOptions(), new NullLogger());
            // Parsing the headers never reads entry data. Its Seek may pass the 200-byte end, and
            // that ends the header loop, so the constructor succeeds. Only ExtractAll runs out of
            // bytes, and CarFile wraps that failure in ApplicationException.
            Assert.Throws<ApplicationException>(() => car.ExtractAll());
        }
    }
}
