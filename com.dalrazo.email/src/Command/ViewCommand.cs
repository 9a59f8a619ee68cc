/*
 * Opens a report, or its folder, through Process.Start. A single file first passes through
 * HtmlFormatter, which rewrites .htm and .html files in place. The file is then opened if it is
 * .htm, .html or .txt; otherwise its containing folder is opened. A folder, or a list of several
 * files, opens that folder directly.
 */
namespace com.dalrazo.email.Command
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using com.dalrazo.email;
	using com.dalrazo.util.Logging;

	public class ViewCommand
	{
		private ILogger _log;
		private FileInfo _file;
		private DirectoryInfo _dir;

		public ViewCommand(FileInfo file, ILogger log)
		{
			_file = file;
			_log = log;
		}

		public ViewCommand(DirectoryInfo dir, ILogger log)
		{
			_dir = dir;
			_log = log;
		}

		/// <summary>
		/// An empty list throws. One file is handled like the file constructor; for several files
		/// only the first file's folder is used, and it is opened for all of them.
		/// </summary>
		public ViewCommand(List<FileInfo> files, ILogger log)
		{
			_log = log;
			if (files.Count == 0)
			{
				throw new ArgumentException("There are no files to view");
			}
			else if (files.Count == 1)
			{
				_file = files[0];
			}
			else
			{
				_dir = files[0].Directory;
			}
		}

		public void Execute()
		{
			// _dir is null only after the file constructor or a one-element list.
			if (_dir == null)
			{
				HtmlFormatter f = new HtmlFormatter();
				if (f.Handles(_file))
				{
					string baseContents;
					using (StreamReader reader = _file.OpenText())
					{
						baseContents = reader.ReadToEnd();
					}
					string newContents = f.Reformat(baseContents);
					// The file is rewritten from the start, dropping its old contents.
					StreamWriter writer = new StreamWriter(_file.Create());
					writer.Write(newContents);
					writer.Close();
				}
				if (IsViewable(_file))
				{
					ShowFile(_file);
				}
				else
				{
					ShowDir(_file.Directory);
				}
			}
			else
			{
				ShowDir(_dir);
			}
		}

		/// <summary>
		/// The extension match is exact and case-sensitive, so a report such as a .xml file, or a
		/// ".HTM" file, is shown by opening its folder instead.
		/// </summary>
		private bool IsViewable(FileInfo file)
		{
			string ext = Path.GetExtension(file.FullName);
			if (ext == ".htm" || ext == ".html" || ext == ".txt")
			{
				return true;
			}
			return false;
		}

		private void ShowDir(DirectoryInfo directoryInfo)
		{
			_log.LogInfo("Attempting to view dir: " + directoryInfo.FullName);
			Show(directoryInfo.FullName);
		}

		private void ShowFile(FileInfo file)
		{
			_log.LogInfo("Attempting to view file: " + file.FullName);
			Show(file.FullName);
		}

		private void Show(string item)
		{
			// The path is wrapped in quotes, so a path with spaces reaches Process.Start as one
			// item.
			Process.Start(new ProcessStartInfo(String.Format("\"{0}\"", item)));
		}
	}
}
