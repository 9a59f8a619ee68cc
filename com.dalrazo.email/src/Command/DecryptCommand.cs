using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;
using Microsoft.Win32;

namespace com.dalrazo.email.Command
{
	public class DecryptCommand
	{
		/// <summary>
		/// Opens the encrypted file for reading; the stream is closed by Close after gpg finishes
		/// or times out.
		/// </summary>
		public DecryptCommand(FileInfo file, ILogger log, IOptions options)
			: this(file, new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read), log, options)
		{
			_log.LogInfo(String.Format("Decrypt Source: \"{0}\"", file.FullName));
		}

		private ILogger _log = new NullLogger();
		private IOptions _options;
		private Stream _source;
		private FileInfo _file;
		public string GpgHomeDir = "";

		public DecryptCommand(FileInfo file, Stream sourcestream, ILogger log, IOptions options)
		{
			_file = file;
			_source = sourcestream;
			_log = log;
			_options = options;
		}

		public FileInfo Execute()
		{
			string tempFile = Path.GetTempFileName();
			// gpg reads a temporary copy, not the source stream.
			CopyStream(_source, File.OpenWrite(tempFile));

			string targetdir = "";
			if (_options.UseSubfolders)
			{
				// Picks the dated subfolder from the source name, or the base folder when the name
				// has no date part.
				targetdir = ConvertFile2FolderName(_file.Name, _options.ReportDirectory);
			}
			else
			{
				targetdir = _options.ReportDirectory;
			}
			if (!Directory.Exists(targetdir))
			{
				Directory.CreateDirectory(targetdir);
			}
			// The output name drops only the last extension, e.g. "report.htm.gpg" becomes
			// "report.htm".
			string target = GetTargetFilename(targetdir);

			_log.LogInfo(String.Format("GPG Target: \"{0}\"", target));

			// Falls back to the assembly folder, which must contain gpg.exe and its keyring.
			if (!Directory.Exists(GpgHomeDir))
			{
				GpgHomeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			}
			string gpg_running_path = Path.Combine(GpgHomeDir, "gpg.exe");
			_log.LogInfo(string.Format("GPG Path: \"{0}\"", gpg_running_path));
			_log.LogInfo(String.Format("GPG Home: \"{0}\"", GpgHomeDir));

			string gpg_log_dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"VELVOVO");
			if (!Directory.Exists(gpg_log_dir)) Directory.CreateDirectory(gpg_log_dir);
			_log.LogInfo(String.Format("GPG Log Folder: \"{0}\"", gpg_log_dir));

			#region Create GPG FileParams and Run GPG.exe

			// --yes lets gpg overwrite an existing output without prompting.
			String FileParams = String.Format("--yes --home \"{2}\" --status-file \"{3}\\status.txt\" --logger-file \"{3}\\logger.txt\" -d -o \"{0}\" \"{1}\"",target, tempFile, GpgHomeDir, gpg_log_dir);
			_log.LogInfo(String.Format("GPG Params: \"{0}\"", FileParams));
			ProcessStartInfo procStartInf = new ProcessStartInfo(gpg_running_path, FileParams);
			procStartInf.CreateNoWindow = true;
			procStartInf.UseShellExecute = false;
			Process proc = Process.Start(procStartInf);
			// gpg gets 10 seconds; after that it is stopped, the output path and the temporary copy
			// are deleted and an error raised.
			if (proc.WaitForExit(10000))
			{
				Close(tempFile);
				_log.LogInfo(String.Format("GPG exit code: {0}", proc.ExitCode));
			#endregion
				target = VerifyTarget(target);
				return new FileInfo(target);
			}
			else
			{
				proc.Kill();
				proc.WaitForExit();
				File.Delete(target);
				Close(tempFile);
				throw new ApplicationException("GPG timed out");
			}
		}

		private string VerifyTarget(string target)
		{
			if (!File.Exists(target))
			{
				// there are some broken cars that appear to be caused in errors when the car 
				// was created (version 1.00.000 used to compress the report then encrypt): 
				_log.LogWarning(String.Format("Target file does not exist after valid decrypt. Attempting to locate {0}.", target));
				// Some archives produce an output whose periods became spaces, so that name is
				// tried; the folder keeps its periods.
				string alternate = Path.Combine(Path.GetDirectoryName(target), Path.GetFileName(target).Replace('.', ' '));
				if (File.Exists(alternate))
				{
					File.Copy(alternate, FixName(alternate));
					File.Delete(alternate);
					// new target name
					return FixName(alternate);
				}

				_log.LogError(String.Format("Unable to locate {0}", target));
			}
			else // not the best place for this, only sorta related.
			{
				_log.LogInfo("Valid target found, checking extension");
				// A mangled name has no period before the extension, so "X_1904 htm" is renamed to
				// "X_1904.htm", replacing any existing file.
				if (Path.GetExtension(target) == "")
				{
					_log.LogInfo("No extension, checking for mangled extension");
					string newName = FixName(target);
					if (newName != target)
					{
						_log.LogInfo("Mangled file found, replacing with " + newName);
						if (File.Exists(newName))
						{
							File.Delete(newName);
						}
						File.Move(target, newName);
						return newName;
					}
				}
			}
			return target;
		}

		public string FixName(string alt)
		{
			// The last space of the file name separates the name from the lost extension; a space
			// in a folder name is left.
			int pos = alt.LastIndexOf(' ');
			if (pos > alt.LastIndexOfAny(new char[] { '\\', '/' }))
			{
				string ext = alt.Substring(pos + 1);
				return Path.ChangeExtension(alt.Substring(0, pos), ext);
			}
			return alt;
		}

		public string GetTargetFilename(string targetDir)
		{
			return Path.Combine(targetDir, Path.GetFileNameWithoutExtension(_file.FullName));
		}

		/// <summary>
		/// Deletes the given path and closes the source stream.
		/// </summary>
		private void Close(string tempFile)
		{
			File.Delete(tempFile);
			_source.Close();
		}

		public static void CopyStream(Stream input, Stream output)
		{
			byte[] buffer = new byte[8 * 1024];
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, read);
			}

			// Closes the output when done; the input stays open.
			output.Close();
		}

		public string ConvertFile2FolderName(string fileName, string baseDir)
		{
			try
			{
				string[] parts = fileName.Split('_');
				string str = parts[parts.Length - 2];
				if (!System.Text.RegularExpressions.Regex.IsMatch(str, @"^\d{6}$"))
				{
					return baseDir;
				}
				// Takes the six-digit date from the second-to-last underscore part, e.g. "091309"
				// gives "09-13-09". A name without that part gives the base folder.
				return Path.Combine(baseDir, str.Substring(0, 2) + "-" + str.Substring(2, 2) + "-" + str.Substring(4, 2));
			}
			catch (IndexOutOfRangeException)
			{
				return baseDir;
			}
		}
	}
}
