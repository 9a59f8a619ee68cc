/*
 * Tests services-file parsing and port lookup. Sample lines go straight into WellKnownServices and
 * Service.Parse. GetServicePort is tested through a temporary services file, since it always reads
 * from disk. The comment-line cases check that Parse returns null once the '#' part is removed.
 */
using System;
using System.IO;
using com.dalrazo.util.Clock;
using com.dalrazo.util.Net;
using NUnit.Framework;

namespace com.dalrazo.util.Test
{
    [TestFixture]
    public class TestWellKnownService
    {
        [Test]
        public void TestWellKnownServices()
        {
            // Same name with two protocols gives two keys, "echo/tcp" and "echo/udp".
            WellKnownServices wkss = new WellKnownServices(new string[] {
                "echo                7/tcp",
			    "echo                7/udp"
			                                                           });
            Assert.IsNotNull(wkss.GetServiceByName("echo", "tcp"), "missing echo/tcp");
            Assert.IsNotNull(wkss.GetServiceByName("echo", "udp"), "missing echo/udp");
            // Names not in the list return null rather than throwing.
            Assert.IsNull(wkss.GetServiceByName("systat", "tcp"), "existing systat/tcp");
            Assert.IsNull(wkss.GetServiceByName("systat", "udp"), "existing systat/udp");
        }

        [Test]
        public void TestGetServicePort()
        {
            // Environment.SystemDirectory is "" under Mono: the services file is read from the working folder.
            Directory.CreateDirectory("drivers/etc");
            // The trailing "# database" on the second line is cut off by Service.Parse before the
            // fields are split.
            File.WriteAllLines("drivers/etc/services", new string[] { "echo                7/tcp", "hub              2638/tcp    # database" });
            try
            {
                Assert.AreEqual(2638, WSock.GetServicePort("hub", "tcp"));
                // No hub/udp entry exists, so GetServicePort throws ApplicationException.
                Assert.Throws<ApplicationException>(() => WSock.GetServicePort("hub", "udp"));
            }
            finally
            {
                // Removes the temporary folder even when an assertion fails.
                Directory.Delete("drivers", true);
            }
        }

        [Test]
        public void TestService()
        {
            // Runs of spaces and tabs count as one separator.
            Service s = Service.Parse("echo                7/tcp");
            Assert.IsNotNull(s);
            Assert.AreEqual("echo", s.Name);
            Assert.AreEqual("tcp", s.Protocol);
            Assert.AreEqual(7, s.Port);
        }

        [Test]
        public void TestService_Comment_Simple()
        {
            Service s = Service.Parse("#");
            Assert.IsNull(s);
        }

        [Test]
        public void TestService_Comment()
        {
            Service s = Service.Parse("# some comment");
            Assert.IsNull(s);
        }

        [Test]
        public void TestService_Comment_Hard()
        {
            // Everything from '#' on is removed, which leaves an empty line and a null result.
            Service s = Service.Parse("#echo                7/tcp");
            Assert.IsNull(s);
        }

        [Test]
        public void TestService_Comment_w_whitespace()
        {
            // Whitespace before the '#' is blank once trimmed, so the result is still null.
            Service s = Service.Parse("   \t#echo                7/tcp");
            Assert.IsNull(s);
        }
    }
}
