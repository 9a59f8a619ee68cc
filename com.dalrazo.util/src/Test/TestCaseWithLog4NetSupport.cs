/*
 * Base for NUnit fixtures: before a fixture's tests run, it sets _log to a log4net logger
 * configured from NUnitTests.config in the current folder.
 */
using System.IO;
using System.Runtime.CompilerServices;
using com.dalrazo.util.Logging;
using NUnit.Framework;

namespace com.dalrazo.util.Test
{
    public class TestCaseWithLog4NetSupport
    {
        protected ILogger _log;

        [TestFixtureSetUp]
        public void ConfigureLogForNet()
        {
            _log = new Log4NetLogger(new FileInfo(@".\NUnitTests.config"), typeof(TestCaseWithLog4NetSupport));
        }
    }
}
