/*
 * Keeps every message in memory. Each log call appends a "[level] time text" line, ended by \n, to
 * one StringBuilder, and ToString returns everything so far. Nothing is ever removed, so the
 * buffer grows with each call.
 */
using System;
using System.Text;

namespace com.dalrazo.util.Logging
{
    public class MemoryLogger : ILogger
    {
        private StringBuilder _log = new StringBuilder();

        private void Write(string level, string message)
        {
            _log.AppendFormat("[{0}] {1} {2}\n", level, DateTime.Now, message);
        }

        #region ILogger Members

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

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        public override string ToString()
        {
            return _log.ToString();
        }
    }
}
