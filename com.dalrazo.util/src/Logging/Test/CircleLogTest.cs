using System;
using System.IO;
using System.Text;
using com.dalrazo.util.Clock.Test;
using NUnit.Framework;

namespace com.dalrazo.util.Logging.Test
{
    /// <summary>
    /// CircleLog test to ensure proper behavior of CircleLog.
    /// </summary>
    [TestFixture]
    public class CircleLogTest
    {
        [Test]
        public void TestLogRoll()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            // Three slots of 30 bytes; four writes force one wrap.
            CircleLog log = new CircleLog(ms, 30, 3, clock);

            // 2. Write  LogInfo Messages
            log.LogInfo("test1");
            log.LogInfo("test2");
            log.LogInfo("test3");
            log.LogInfo("test4");

            // 3.Copy From memory Buffer (MemoryStream) to byte[] And 
            //   then Encoded to a UTF8 String.
            String sBuffStr = MemoryStreamToUTF8String(ms);

            // 4. Conduct Test to see if everything is Ok.
            Assert.AreEqual(
                "1                           \r\n01-01-09 08:00:03: test4    \r\n01-01-09 08:00:01: test2    \r\n01-01-09 08:00:02: test3    \r\n",
                sBuffStr);
        }

        [Test]
        public void TestMaxLength()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            // 25-byte records leave 23 chars of data: 19 for the timestamp and 4 for the message.
            CircleLog log = new CircleLog(ms, 25, 10, clock);

            // 2. Write  LogInfo Messages
            //   - Testing for truncation
            log.LogInfo("12345678901234567890"); //20 characters

            // 3.Copy From memory Buffer (MemoryStream) to byte[] And 
            //   then Encoded to a UTF8 String.
            String sBuffStr = MemoryStreamToUTF8String(ms);

            // 4. Conduct Test to see if everything is Ok.
            Assert.AreEqual("1                      \r\n" +
                            "01-01-09 08:00:00: 1234\r\n",
                sBuffStr);
        }

        [Test]
        public void TestUnicode()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            CircleLog log = new CircleLog(ms, 50, 10, clock);

            // Each kanji is 3 UTF-8 bytes, so the padded chars encode to more than 50 bytes and
            // the trailing CRLF is cut.
            log.LogInfo("start " + "日本語漢字" + " end");

            // 3.Copy From memory Buffer (MemoryStream) to byte[] And 
            //   then Encoded to a UTF8 String.
            String sBuffStr = MemoryStreamToUTF8String(ms);

            // 4. Conduct Test to see if everything is Ok.
            Assert.AreEqual("1                                               \r\n" +
                            "01-01-09 08:00:00: start 日本語漢字 end      ",
                sBuffStr);
        }

        [Test]
        public void TestLogPerf()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            // Measures wall time only; nothing is asserted.
            DateTime start = DateTime.Now;

            CircleLog log = new CircleLog(ms, 50, 10, clock);

            for (int i = 0; i < 10000; i++)
            {
                log.LogInfo("some random log info");
            }

            Console.WriteLine("elapsed time: {0}", DateTime.Now - start);
        }

        [Test]
        public void TestToStringWrap()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            CircleLog log = new CircleLog(ms, 30, 3, clock);

            // 2. Write LogInfo for this file rest will be automatic
            log.LogInfo("test1");
            log.LogInfo("test2");
            log.LogInfo("test3");
            log.LogInfo("test4");
            // ToString starts after the pointer, so output comes out oldest first.
            Assert.AreEqual("01-01-09 08:00:01: test2" + Environment.NewLine + "01-01-09 08:00:02: test3" + Environment.NewLine + "01-01-09 08:00:03: test4" + Environment.NewLine,
                log.ToString());
        }

        [Test]
        public void TestToStringShort2()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            CircleLog log = new CircleLog(ms, 30, 10, clock);

            // 2. Write LogInfo for this file rest will be automatic
            log.LogInfo("test1");
            log.LogInfo("test2");
            Assert.AreEqual("01-01-09 08:00:00: test1" + Environment.NewLine + "01-01-09 08:00:01: test2" + Environment.NewLine,
                log.ToString());
        }

        [Test]
        public void TestToStringShort1()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            CircleLog log = new CircleLog(ms, 30, 10, clock);

            // 2. Write LogInfo for this file rest will be automatic
            log.LogInfo("test1");
            Assert.AreEqual("01-01-09 08:00:00: test1" + Environment.NewLine,
                log.ToString());
        }

        [Test]
        public void TestToStringExact()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            // Exactly filling the slots never wraps, so the order is unchanged.
            CircleLog log = new CircleLog(ms, 30, 4, clock);

            // 2. Write LogInfo for this file rest will be automatic
            log.LogInfo("test1");
            log.LogInfo("test2");
            log.LogInfo("test3");
            log.LogInfo("test4");
            Assert.AreEqual(
                "01-01-09 08:00:00: test1" + Environment.NewLine + "01-01-09 08:00:01: test2" + Environment.NewLine + "01-01-09 08:00:02: test3" + Environment.NewLine +
                "01-01-09 08:00:03: test4" + Environment.NewLine,
                log.ToString());
        }

        [Test]
        public void TestToStringEmpty()
        {
            // 1. Create Circular Log File
            MemoryStream ms = new MemoryStream();
            MockSystemClock clock = new MockSystemClock(new DateTime(2009, 1, 1, 8, 0, 0));
            CircleLog log = new CircleLog(ms, 30, 10, clock);

            // An empty stream makes every slot read empty, giving an empty string.
            Assert.AreEqual("", log.ToString());
        }

        /// <summary>
        /// This function only served the purpose of converting the memory 
        /// buffer that was actually in character format to become encoded to UTF8.
        /// </summary>
        /// <param name="m">Memory Stream</param>
        /// <returns>UTF Encoded Text</returns>
        private static string MemoryStreamToUTF8String(MemoryStream m)
        {
            //Convert MemoryStream to String.
            Byte[] byteArray = new byte[m.Length];
            // The stream is positioned at the last write, so it must be rewound before reading.
            m.Seek(0, SeekOrigin.Begin);
            m.Read(byteArray, 0, (int) m.Length);

            return Encoding.UTF8.GetString(byteArray);
        }
    }
}
