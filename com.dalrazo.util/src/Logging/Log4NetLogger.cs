using System;
using System.IO;
using log4net;
using log4net.Config;

namespace com.dalrazo.util.Logging
{    /// <summary>
     /// Writes log using Log4Net library
     /// </summary>
    public class Log4NetLogger : ILogger
    {
        private ILog _log;

        /// <summary>
        /// Create a log4net logger. 
        /// Log4net reloads config file if changed
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="type"></param>
        public Log4NetLogger(FileInfo configFile, Type type)
        {
            // Configures log4net process-wide and watches the file for changes.
            XmlConfigurator.ConfigureAndWatch(configFile);
            // Each logger is named after the given type, which selects the appenders the config
            // applies.
            _log = LogManager.GetLogger(type);
        }

        public void LogInfo(string message)
        {
            _log.Info(message);
        }

        public void LogWarning(string message)
        {
            _log.Warn(message);
        }

        public void LogError(string message)
        {
            _log.Error(message);
        }

        public void Dispose()
        {
        }
    }
}
