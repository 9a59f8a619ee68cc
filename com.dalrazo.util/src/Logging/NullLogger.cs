/*
 * Discards every message: the three log methods and Dispose have empty bodies, for callers that
 * need an ILogger but want no output.
 */
using System;

namespace com.dalrazo.util.Logging
{
    /// <summary>
    /// Logger which dos nothing
    /// </summary>
    public class NullLogger : ILogger
    {
        //just does nothing

        #region ILogger Members

        public void LogInfo(string message)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogWarning(string message)
        {
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
