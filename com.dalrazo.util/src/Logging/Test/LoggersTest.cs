/*
 * Exercises the loggers against what they actually write. It covers the ring log carrying on
 * across instances and under two threads, and the text and event loggers' files under
 * CommonApplicationData\VELVOVO. It also covers log4net's shared test log and CompositLogger
 * passing a message on past a member that fails. The helpers build the expected log paths and read
 * a file that another writer still holds open.
 */
using System;
using System.IO;
using System.Threading;
using com.dalrazo.util.Test;
using NUnit.Framework;

namespace com.dalrazo.util.Logging.Test
{
    /// <summary>
    /// The loggers as a program uses them, on the files they write under CommonApplicationData.
    /// </summary>
    [TestFixture]
    public class LoggersTest : TestCaseWithLog4NetSupport
    {
        private static string LogFile(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VELVOVO", name);
        }

        /// <summary>
        /// FileShare.ReadWrite lets this open a log that its appender keeps open for writing, which
        /// File.ReadAllText would refuse with a sharing error.
        /// </summary>
        private static string ReadShared(string path)
        {
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        [Test]
        public void TestRingLog()
        {
            // Starting from no file lets the pattern below be anchored at both ends, with exactly
            // the two messages of this test.
            File.Delete(LogFile("RingTest.log"));
            using (CircleLog first = new CircleLog("RingTest"))
            {
                first.LogInfo("one");
            }
            // A second log on the same name goes on where the first stopped.
            using (CircleLog second = new CircleLog("RingTest"))
            {
                second.LogError("two");
                // Both entries have the same shape of a timestamp, ": " and the message, so the
                // ring log records no level tag for info or error.
                StringAssert.IsMatch("^[-0-9 :]+: one\n[-0-9 :]+: two\n$", second.ToString());
            }
            // Two threads logging at once lose no message.
            using (CircleLog ring = new CircleLog(new MemoryStream(), 40, 1000))
            {
                ThreadStart logSome = () => { for (int i = 0; i < 200; i++) ring.LogInfo("x"); };
                Thread other = new Thread(logSome);
                other.Start();
                logSome();
                other.Join();
                // With 2 threads logging 200 times each there are 400 lines; splitting text that
                // ends in "\n" gives 401 pieces, hence the minus one.
                Assert.AreEqual(400, ring.ToString().Split('\n').Length - 1);
            }
        }

        [Test]
        public void TestFileLoggers()
        {
            // A fresh GUID matches only this run's line, even when the log files keep lines from
            // earlier runs.
            string message = Guid.NewGuid().ToString();
            using (TextFileLogger text = new TextFileLogger("TextTest"))
            {
                text.LogWarning(message);
            }
            StringAssert.Contains("[Warning] " + message, File.ReadAllText(LogFile("TextTest.log")));

            // No event source exists here, so the event log falls back to its file.
            using (EventLogLogger events = new EventLogLogger("EventTest"))
            {
                events.LogError(message);
            }
            // Level and message are checked apart because the fallback line may hold other text
            // between "[Error] " and the message.
            StringAssert.Contains("[Error] ", File.ReadAllText(LogFile("EventTest.log")));
            StringAssert.Contains(": " + message, File.ReadAllText(LogFile("EventTest.log")));

            _log.LogInfo(message);
            // The expected logger name is the base class's, where _log is declared.
            StringAssert.Contains("INFO  com.dalrazo.util.Test.TestCaseWithLog4NetSupport - " + message, ReadShared("NUnitTests.log"));
        }

        [Test]
        public void TestCompositLogger()
        {
            MemoryLogger memory = new MemoryLogger();
            // Disposed before use, so the composite meets a logger whose write fails.
            TextFileLogger closed = new TextFileLogger("ClosedTest");
            closed.Dispose();
            StringWriter console = new StringWriter();
            // ConsoleLogger's output is captured only if it writes to Console.Out as it stands
            // when each message is logged.
            Console.SetOut(console);

            CompositLogger all = new CompositLogger();
            all.Add(memory);
            // A logger that throws doesn't keep the message from the loggers after it.
            all.Add(closed);
            all.Add(new ConsoleLogger());
            all.LogInfo("a");
            all.LogWarning("b");
            all.LogError("c");
            // Puts back a real standard output, flushed on each write, so later tests still print.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

            foreach (string log in new[] { memory.ToString(), console.ToString() })
            {
                // Memory and console loggers must both hold all three messages in order, which
                // shows the failing logger in between stopped neither.
                StringAssert.IsMatch(@"^\[Info\] .* a\n\[Warning\] .* b\n\[Error\] .* c\n$", log);
            }
        }
    }
}
