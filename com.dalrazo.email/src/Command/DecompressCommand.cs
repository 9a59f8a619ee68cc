/*
 * Extracts every entry of a CAR archive into the report directory and returns the extracted files.
 * A BinaryReader over the source stream goes to CarFile, whose ExtractAll writes the files. When
 * the command opened the stream itself from a FileInfo, it then closes the stream and deletes the
 * archive file. IsArchive only tests the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dalrazo.email.Option;
using com.dalrazo.email.lscar;
using com.dalrazo.util.Logging;

namespace com.dalrazo.email.Command
{
	public class DecompressCommand
	{
		public DecompressCommand(FileInfo source, ILogger log, IOptions options)
			: this(source, new FileStream(source.FullName, FileMode.Open, FileAccess.Read, FileShare.Read), log, options)
		{
			_log.LogInfo(String.Format("Decompress Source: \"{0}\"", source.FullName));
			// Only this constructor opens the stream itself, so only this path makes Execute
			// delete the archive afterwards.
			_OwnedStream = true;
		}
		private ILogger _log = new NullLogger();
		private IOptions _options;
		private Stream _source;
		private FileInfo _file;
		private Boolean _OwnedStream;

		public DecompressCommand(FileInfo file, Stream sourcestream, ILogger log, IOptions options)
		{
			_file = file;
			_source = sourcestream;
			_log = log;
			_options = options;
		}

		public List<FileInfo> Execute()
		{
			List<FileInfo> retVal = new List<FileInfo>();
			using (BinaryReader source = new BinaryReader(_source))
			{
				CarFile car = new CarFile(source, _options, _log);
				retVal = car.ExtractAll();
			}
			if (_OwnedStream)
			{
				_source.Close();
				_log.LogInfo(String.Format("Deleting archive: \"{0}\"", _file.FullName));
				_file.Delete();
			}
			return retVal;
		}

		/// <summary>
		/// The match is exact and case-sensitive, so "x.CAR" is not an archive, and neither is
		/// "x.car.gpg", whose extension is ".gpg".
		/// </summary>
		public static bool IsArchive(FileInfo file)
		{
			return Path.GetExtension(file.FullName) == ".car";
		}
	}
}
