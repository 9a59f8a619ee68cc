using System;
using System.Collections.Generic;

namespace com.dalrazo.util.Logging
{
    /// <summary>
    /// Fans each message out to every added logger in the order they were added.
    /// </summary>
    [Serializable]
    public class CompositLogger : ILogger
    {
        private List<ILogger> _loggers = new List<ILogger>();

        public void Add(ILogger logger)
        {
            _loggers.Add(logger);
        }

        #region ILogger Members

        public void LogInfo(string message)
        {
            foreach (ILogger logger in _loggers)
            {
                // A failing logger is skipped so the others still receive the message.
                try
                {
                    logger.LogInfo(message);
                }
                catch (Exception)
                {
                    // Do it for now to make sure we are not exploding here.
                }
            }
        }

        public void LogError(string message)
        {
            foreach (ILogger logger in _loggers)
            {
                try
                {
                    logger.LogError(message);
                }
                catch (Exception)
                {
                    // Do it for now to make sure we are not exploding here.
                }
            }
        }

        public void LogWarning(string message)
        {
            foreach (ILogger logger in _loggers)
            {
                try
                {
                    logger.LogWarning(message);
                }
                catch (Exception)
                {
                    // Do it for now to make sure we are not exploding here.
                }
            }
        }

        /// <summary>
        /// Does not dispose the child loggers; their owners must dispose them.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
