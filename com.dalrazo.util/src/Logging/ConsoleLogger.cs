/*
 * Writes each message to standard output as one line with the level in brackets, the local time
 * from DateTime.Now, then the text; Dispose has nothing to release.
 */
using System;

namespace com.dalrazo.util.Logging
{
    [Serializable]
    public class ConsoleLogger : ILogger
    {

        public void LogInfo(string message)
        {
            Write("Info", message);
        }

        public void LogError(string message)
        {
            Write("Error", message);

        }

        public void LogWarning(string message)
        {
            Write("Warning", message);
        }

        private void Write(string level, string message)
        {
            Console.WriteLine("[{0}] {1} {2}", level, DateTime.Now, message);
        }

        #region ILogger Members

        public void Dispose()
        {
        }

        #endregion
    }
}
