/*
 * Sends messages to the Windows event log under a named source, or to a text log file when no
 * event log object was set up. The constructor picks the target once. It creates an EventLog only
 * when the source already exists; otherwise it tries to register the source and falls back to a
 * file from Name2File. Add then writes to whichever was chosen, and Dispose closes only the file
 * writer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;

namespace com.dalrazo.util.Logging
{
    public class EventLogLogger : AbstractFileLogger, ILogger
    {
        public EventLogLogger(string sourceName)
        {
            try
            {
                if (!EventLog.SourceExists(sourceName))
                {
                    try
                    {
                        // Even when registration succeeds, _EventLog stays null, so this instance
                        // still writes to the file; a later instance finds the source and uses the
                        // event log.
                        EventLog.CreateEventSource(sourceName, "");
                    }
                    catch (Exception)
                    {
                        // skip
                    }
                }
                else
                {
                    _EventLog = new EventLog();
                    _EventLog.Source = sourceName;
                }
            }
            catch (SecurityException)
            {
                //skip
            }

            // Also reached when SourceExists threw SecurityException.
            if (_EventLog == null)
            {
                _StreamWriter = File.AppendText(Name2File(sourceName));
            }
        }

        private void Add(string Message, EventLogEntryType eType)
        {
            if (_EventLog != null)
            {
                _EventLog.WriteEntry(Message, eType);
                return;
            }
            // File lines look like "[Error] <local time>: text"; Flush after each line sends it to
            // the file at once.
            _StreamWriter.WriteLine("[{0}] {1}: {2}", eType, DateTime.Now, Message);
            _StreamWriter.Flush();
        }

        #region ILogger Members

        public void LogInfo(string message)
        {
            Add(message, EventLogEntryType.Information);
        }

        public void LogError(string message)
        {
            Add(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Message and stack trace are joined with \n and logged as one error entry.
        /// </summary>
        public void LogError(Exception e)
        {
            LogError(string.Format("{0}\n{1}", e.Message, e.StackTrace));
        }

        public void LogWarning(string message)
        {
            Add(message, EventLogEntryType.Warning);
        }

        #endregion

        public void Dispose()
        {
            if (_StreamWriter != null)
                _StreamWriter.Close();
        }

        private EventLog _EventLog;
        private StreamWriter _StreamWriter;
    }
}
