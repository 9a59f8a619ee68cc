/*
 * Keeps a fixed-size ring of log lines in a stream. The stream is cut into records of _recLen
 * bytes. Record 0 holds, as text, the number of the last message written, and records 1 to _maxRec
 * hold timestamped messages. LogString reads that pointer and moves it on, wrapping from _maxRec
 * back to 1. It then rewrites record 0 and the message record, all under _lock. ToString walks the
 * ring from oldest to newest. Every record read and write seeks first, so the stream's own
 * position carries nothing between calls.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using com.dalrazo.util.Clock;

namespace com.dalrazo.util.Logging
{
    /// <summary>
    /// Each log call overwrites one record in place, so the stream never grows past (_maxRec + 1) ×
    /// _recLen bytes; with the defaults 1000 and 10000 that is 10,001,000 bytes.
    /// </summary>
    [Serializable]
    public class CircleLog : AbstractFileLogger, ILogger, IDisposable
    {
        /// <summary>
        /// Number of message records, numbered 1 to _maxRec because record 0 is the pointer.
        /// </summary>
        private int _maxRec;
        /// <summary>
        /// Bytes per record, line break included; record n starts at byte n × _recLen.
        /// </summary>
        private int _recLen;
        private Stream _fileStream;
        private ISystemClock _clock;

        public CircleLog(string logName)
        {
            Init(logName);
        }

        public CircleLog(string logName, int recLength, int maxRecords)
        {
            this.Init(logName, recLength, maxRecords);
        }

        public CircleLog(Stream logFile)
        {
            this.Init(logFile);
        }

        public CircleLog(Stream logFile, int recLength, int maxRecords)
        {
            this.Init(logFile, recLength, maxRecords);
        }

        public CircleLog(Stream logFile, int recLength, int maxRecords, ISystemClock clock)
        {
            this.Init(logFile, recLength, maxRecords, clock);
        }

        private void Init(string logName)
        {
            this.Init(logName, 1000, 10000);
        }

        private void Init(string logName, int recLength, int maxRecords)
        {
            string fileName = this.Name2File(logName);
            // OpenOrCreate keeps an existing file, so the pointer in record 0 lets logging carry
            // on where the last run stopped.
            this.Init(new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite), recLength, maxRecords, new SystemClock());

            // After the stream is open, a Modify right for the Users group is added to the file;
            // any failure is swallowed and logging goes on without it.
            FileSystemAccessRule rule = new FileSystemAccessRule("Users", FileSystemRights.Modify, AccessControlType.Allow);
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

        private void Init(Stream logFile)
        {
            this.Init(logFile, 1000, 10000, new SystemClock());
        }

        private void Init(Stream logFile, int recLength, int maxRecords)
        {
            this.Init(logFile, recLength, maxRecords, new SystemClock());
        }

        private void Init(Stream logFile, int recLength, int maxRecords, ISystemClock clock)
        {
            this._clock = clock;
            this._fileStream = logFile;
            this._maxRec = maxRecords;
            this._recLen = recLength;
        }

        private string readRecord(int recordNumber)
        {
            byte[] buf = new byte[this._recLen];
            int bytesRead;
            // Seek and Read stay together under the lock so another thread cannot move the stream
            // between them.
            lock (_lock)
            {
                this.positionStream(recordNumber);
                bytesRead = this._fileStream.Read(buf, 0, this._recLen);
            }
            //since data is already UTF-8  encoded put it back that way
            //bytesRead is length of buffer read
            return Encoding.UTF8.GetString(buf, 0, bytesRead);
        }

        private void positionStream(int recordNumber)
        {
            this._fileStream.Seek(recordNumber * this._recLen, SeekOrigin.Begin);
        }

        private void writeRecord(int recordNumber, string contents)
        {
            lock (_lock)
            {
                string truncatedStr;
                // Two bytes are kept for CR LF. With _recLen 25, 23 characters remain: "01-01-09
                // 08:00:00: " plus a 20-digit message is 39 characters, cut to "01-01-09 08:00:00:
                // 1234".
                int maxDataLen = (this._recLen - 2);

                if (contents.Length > maxDataLen)
                {
                    truncatedStr = contents.Substring(0, maxDataLen);
                }
                else
                {
                    // Padding to full width means a shorter line fully covers an older, longer one
                    // in the same record.
                    truncatedStr = contents.PadRight(maxDataLen, ' ');
                }

                this.positionStream(recordNumber);
                byte[] toWrite = Encoding.UTF8.GetBytes(truncatedStr + "\r\n");

                // Only the first _recLen bytes are written, so each record stays exactly _recLen
                // bytes; when non-ASCII text encodes longer, the end of the line, CR LF included,
                // is dropped.
                this._fileStream.Write(toWrite, 0, this._recLen);
                this._fileStream.Flush();
            }
        }

        private string getTimeStamp()
        {
            // Gives a 19-character prefix such as "01-01-09 08:00:03: ", which uses up part of
            // each record's room.
            return this._clock.Now().ToString("MM-dd-yy HH:mm:ss: ");
        }


        #region ILogger Members

        public void Dispose()
        {
            this.closeLog();
        }

        private void closeLog()
        {
            this._fileStream.Close();
        }

        public void LogInfo(string message)
        {
            this.LogString(message);
        }

        public void LogError(string message)
        {
            this.LogString(message);
        }

        public void LogWarning(string message)
        {
            this.LogString(message);
        }

        public void LogString(string message)
        {
            // Reading the pointer and both writes form one step, so two callers cannot get the
            // same record number; the locks taken again inside readRecord and writeRecord are
            // re-entered by the same thread.
            lock (_lock)
            {
                int currentRecord = readCurrentRecordPointer();
                // With _maxRec 3 and the pointer at 3, the next value is 4, which is over 3, so
                // record 1 is reused.
                if (++currentRecord > this._maxRec)
                {
                    currentRecord = 1;
                }
                this.writeRecord(0, Convert.ToString(currentRecord));
                this.writeRecord(currentRecord,
                                 this.getTimeStamp() + message);
            }
        }

        private int readCurrentRecordPointer()
        {
            string s = readRecord(0);
            // A new, empty stream gives "", so the first message goes to record 1.
            if (s == "")
            {
                return 0;
            }
            int val = 0;
            // Padded text such as "1   ...\r\n" parses because int.TryParse allows leading and
            // trailing white space; on failure val is 0 and logging restarts at record 1.
            int.TryParse(s, out val);
            return val;
        }

        #endregion

        /// <summary>
        /// Presents the records in the order they were written.
        /// </summary>
        /// <returns>The readable file if the record size is big enough</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Oldest first: the records after the pointer, then 1 up to it. With _maxRec 3 and
            // four messages the pointer is 1, so records 2, 3 and 1 give test2, test3 and test4.
            int currentRecord = readCurrentRecordPointer();
            for (int idx = currentRecord + 1; idx <= _maxRec; idx++)
            {
                // Trim removes padding and CR LF; records not yet written read as "" and are
                // skipped, which covers a ring that has not wrapped.
                string s = readRecord(idx).Trim();
                if (s != "")
                    sb.AppendLine(s);
            }

            for (int idx = 1; idx <= currentRecord; idx++)
            {
                string s = readRecord(idx).Trim();
                if (s != "")
                    sb.AppendLine(s);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The lock covers each record read and write, and the whole read-then-write in LogString.
        /// </summary>
        private object _lock = new object();
    }
}
