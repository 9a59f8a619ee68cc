/*
 * Test logger that echoes each message to the console and appends it as one line to the public
 * LogText buffer, where tests can read it; levels are not recorded, so all three look alike.
 */
using System;
using System.Text;

namespace com.dalrazo.util.Logging.Test
{
    public class MockLogger : ILogger
    {
        public StringBuilder LogText = new StringBuilder();

        #region ILogger Members

        public void LogInfo(string message)
        {
            Console.WriteLine(message);
            LogText.AppendLine(message);
        }

        public void LogError(string message)
        {
            Console.WriteLine(message);
            LogText.AppendLine(message);
        }

        public void LogWarning(string message)
        {
            Console.WriteLine(message);
            LogText.AppendLine(message);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
