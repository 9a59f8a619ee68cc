/*
 * Appends level-tagged lines to a log file placed by Name2File. The constructor opens a
 * StreamWriter in append mode, so earlier contents stay. It then tries to give the Users group
 * Modify rights and ignores any failure. Each write takes _lock so lines from different threads
 * don't interleave. Lines carry no timestamp. Nothing flushes after a line; buffered text is
 * written out when Dispose closes the writer.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace com.dalrazo.util.Logging
{
    public class TextFileLogger : AbstractFileLogger, ILogger
    {
        private StreamWriter _logfile;

        public TextFileLogger(string logName)
        {
            string fileName = this.Name2File(logName);
            this._logfile = new StreamWriter(fileName, true);

            const string SYSTEM_USERS_GROUP = "Users";
            FileSystemAccessRule rule = new FileSystemAccessRule(SYSTEM_USERS_GROUP, FileSystemRights.Modify, AccessControlType.Allow);
            try
            {
                FileInfo fInfo = new FileInfo(fileName);
                FileSecurity security = fInfo.GetAccessControl();
                security.SetAccessRule(rule);
                fInfo.SetAccessControl(security);
            }
            catch (Exception) 
            {
            }
        }

        private void write(string level, string message)
        {
            lock (_lock)
            {
                this._logfile.WriteLine(string.Format("[{0}] {1}", level, message));
            }
        }

        #region ILogger Members

        public void Dispose()
        {
            this._logfile.Close();
        }

        public void LogInfo(string message)
        {
            this.write("Info", message);
        }

        public void LogError(string message)
        {
            this.write("Error", message);
        }

        public void LogWarning(string message)
        {
            this.write("Warning", message);
        }

        #endregion

        private object _lock = new object();
    }
}
