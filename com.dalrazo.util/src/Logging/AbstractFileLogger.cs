using System;
using System.IO;

namespace com.dalrazo.util.Logging
{
    /// <summary>
    /// All file loggers should extend this class.
    /// </summary>
    [Serializable]
    public abstract class AbstractFileLogger
    {
        /// <summary>
        /// Change a logFileName to a log file name.
        /// </summary>
        /// <param name="logName">logFileName to change to a valid file name.</param>
        /// <returns>a valid file name</returns>
        protected string Name2File(string logName)
        {
            // Any directory and extension in logName are dropped. Example: "C:\x\Wash.txt" becomes
            // "Wash.log".
            string logFileName = Path.ChangeExtension(Path.GetFileNameWithoutExtension(logName), "log");
            // All file logs share one folder under the common application data folder.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VELVOVO");
            
            // Creates the folder on first use, so a later open does not fail on a missing folder.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            return Path.Combine(dir, logFileName);
        }
    }
}
