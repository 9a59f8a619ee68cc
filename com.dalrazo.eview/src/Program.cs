/*
 * Decrypts the one file named on the command line, unpacks the result if it is an archive, and
 * opens what comes out for viewing. Decryption, decompression and viewing run in that order, and
 * each stage takes the FileInfo the stage before it produced. All stages share one logger and one
 * registry-backed options object. If decryption or decompression throws, the error is logged and
 * the run ends; a failure while viewing is logged but still lets the log be shown. With -s or
 * --showlog, the collected log opens in Notepad.
 */
using com.dalrazo.email.Command;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;
using NDesk.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;


namespace com.dalrazo.eview
{
    class Program
    {
        static void Main(string[] args)
        {
            IOptions registry = new RegistryOptions();
            ILogger log = new CircleLog("EView");
            bool showLog = false;
            FileInfo decrypted, sourceFile;
            var p = new OptionSet
            {
                {"s|showlog", (v) => {showLog = v != null;}}
            };

            List<string> extra;
            try
            {
                extra = p.Parse(args);
            }
            catch (OptionException e)
            {
                MessageBox.Show(e.Message, "eView Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            log.LogInfo($"Version: {Assembly.GetExecutingAssembly().GetName().Version}");
            // Exactly one positional argument is needed; for example, two file names give Count=2,
            // so nothing is decrypted and only the warning is logged, or the log is shown if -s
            // was given.
            if (extra.Count == 1)
                log.LogInfo($"Attempting to decrypt {extra[0]}");
            else {
                if (showLog)
                    ShowLogfile(log);

                else
                    log.LogWarning($"No file was supplied to decrypt. Parameter count={extra.Count}");

                return;
            }

            try
            {
                sourceFile = new FileInfo(extra[0]);
                decrypted = new DecryptCommand(sourceFile, log, registry).Execute();
            }
            catch (Exception e)
            {
                log.LogError($"Main Decrypt: {e.Message}\n{e.StackTrace}");
                return;
            }


            // if it's an archive, decompress it
            ViewCommand viewCommand;
            // The archive check runs on the decrypted output, so an archive is unpacked before
            // viewing and anything else is viewed as decrypted. A failure to unpack is logged and
            // ends the run, as a decryption failure does.
            try
            {
                if (DecompressCommand.IsArchive(decrypted))
                    viewCommand = new ViewCommand(new DecompressCommand(decrypted, log, registry).Execute(), log);
                else
                    viewCommand = new ViewCommand(decrypted, log);
            }
            catch (Exception e)
            {
                log.LogError($"Main Decompress: {e.Message}\n{e.StackTrace}");
                return;
            }

            try
            {
                viewCommand.Execute();
            }
            catch (Exception e)
            {
                log.LogError($"Main View: {e.Message}\n{e.StackTrace}");
            }

            // This is also reached after a view failure, because that catch does not return.
            if (showLog)
                ShowLogfile(log);
        }

        private static void ShowLogfile(ILogger log)
        {
            // GetTempFileName creates an empty file, and the log text is appended to it. The file
            // is not deleted here, so it stays behind after Notepad opens it.
            string logFile = Path.GetTempFileName();
            File.AppendAllText(logFile, log.ToString());
            Process.Start(new ProcessStartInfo("notepad.exe") { Arguments = logFile });
        }
    }
}
