/*
 * Reads the record headers of a CAR archive into Files during construction, and later expands each
 * entry into the report directory. Each record holds a signature, a version byte, a NUL-terminated
 * name, six date bytes and fixed fields, followed by compressed data, which the constructor skips
 * after noting its offset. ExtractAll seeks back to each offset on the same reader and runs LZSS
 * there. The reader must therefore stay open and seekable between the two calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dalrazo.email.Option;
using com.dalrazo.util.Logging;

namespace com.dalrazo.email.lscar
{
	public class CarFile
	{
		private ILogger _log;
		private IOptions _opt;
		private BinaryReader _source;

		/// <summary>
		/// Entries are filled in archive order, and ExtractAll writes them in that order.
		/// </summary>
		public List<CarFileInfo> Files = new List<CarFileInfo>();

		public CarFile(BinaryReader source, IOptions opt, ILogger log)
		{
			_opt = opt;
			_log = log;
			_source = source;
			// The loop ends at the end of the stream. It also ends when a zero name byte follows a
			// valid signature and version, which marks the closing record.
			while (source.BaseStream.Position < source.BaseStream.Length)
			{
				byte[] sig = source.ReadBytes(3);
				if (sig.Length != 3 || sig[0] != 0xE1 || sig[1] != 0xE1 || sig[2] != 0xE1)
				{
					throw new ApplicationException("Invalid Signature, Invalid or corrupt CAR file");
				}

				if (source.ReadByte() != 1)
				{
					throw new ApplicationException("Invalid Version, Invalid or corrupt CAR file");
				}

				// PeekChar decodes with the reader's encoding. A zero here means an empty name,
				// which is the end marker; Files keeps the entries read so far.
				if (source.PeekChar() == 0)
				{
					return;
				}

				bool foundEnd = false;
				string filename = "";
				do
				{
					char currentchar = source.ReadChar();
					if (currentchar != 0)
					{
						filename += currentchar;
						// Reaching 128 characters throws, so at most 127 are accepted.
						if (filename.Length == 128)
						{
							throw new ApplicationException("File Name too long, Invalid or corrupt CAR file");
						}
					}
					else
					{
						foundEnd = true;
					}
				} while (!foundEnd);
				if (filename == "")
				{
					throw new ApplicationException("Invalid File Name, Invalid or corrupt CAR file");
				}

				// The bytes come in the order second, minute, hour, day, month, year. An
				// out-of-range value makes the DateTime constructor throw.
				int
				Second = source.ReadByte(),
				Minute = source.ReadByte(),
				Hour = source.ReadByte(),
				Day = source.ReadByte(),
				Month = source.ReadByte(),
				Year = source.ReadByte();

				// Year is stored as an offset from 1900 and month is zero-based, e.g. year byte
				// 110 and month byte 4 give May 2010.
				DateTime modified = new DateTime(Year + 1900, Month + 1, Day, Hour, Minute, Second);

				ushort flags = source.ReadUInt16();
				ushort opts = source.ReadUInt16();
				ushort why = source.ReadUInt16();
				source.ReadByte(); // version

				int origsize = source.ReadInt32();
				int datasize = source.ReadInt32();

				uint rsrclength = source.ReadUInt32();
				uint rsrcoffset = source.ReadUInt32();

				// The data starts right after the header, so the current position is the data
				// offset. The header offset is passed as 0.
				CarFileInfo info = new CarFileInfo(filename, modified, 0, source.BaseStream.Position, datasize, origsize);
				_log.LogInfo("Found file: " + filename);
				Files.Add(info);

				// Skipping the stored compressed size puts the stream at the next record's
				// signature.
				source.BaseStream.Seek(datasize, SeekOrigin.Current);
			}
		}

		public List<FileInfo> ExtractAll()
		{
			List<FileInfo> retVal = new List<FileInfo>();
			foreach (CarFileInfo info in Files)
			{
				string path = ResolveEntryPath(_opt.ReportDirectory, info.Filename);
				retVal.Add(new FileInfo(path));
				_log.LogInfo("Extracting: " + path);
				// File.Create truncates an existing file with the same name.
				using (BinaryWriter target = new BinaryWriter(File.Create(path)))
				{
					// A failure while expanding is raised as a corrupt archive, so a partial or
					// empty file is not returned as extracted.
					try
					{
						_source.BaseStream.Seek(info.DataOffset, SeekOrigin.Begin);
						LZSS compressor = new LZSS(info);
						compressor.LZSSExpand(_source, target);
					}
					catch (Exception e)
					{
						throw new ApplicationException("Invalid Data, Invalid or corrupt CAR file", e);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the full path of an entry inside baseDir and throws if the entry would land
		/// outside it, as "..\x.xml" or an absolute name would. A null or empty baseDir means the
		/// current folder. The separator added to the prefix makes "C:\Reports2\a" fail against the
		/// root "C:\Reports".
		/// </summary>
		private static string ResolveEntryPath(string baseDir, string name)
		{
			string root = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir);
			string path = Path.GetFullPath(Path.Combine(root, name));
			string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new ApplicationException("Invalid File Name, Invalid or corrupt CAR file");
			}
			return path;
		}
	}
}
