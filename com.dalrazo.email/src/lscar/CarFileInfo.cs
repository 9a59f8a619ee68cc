/*
 * An immutable record of one archive entry, built by CarFile from a header: name, time, data
 * position, compressed size, and the expanded size at which LZSS stops.
 */
using System;

namespace com.dalrazo.email.lscar
{
	public class CarFileInfo
	{
		public readonly DateTime LastModified;
		public readonly string Filename;
		/// <summary>
		/// CarFile always passes 0 for this value.
		/// </summary>
		public readonly long HeaderOffset;
		public readonly long DataOffset;
		public readonly int DataSize;
		public readonly int OriginalSize;

		public CarFileInfo(string filename, DateTime modified, long headeroffset, long dataoffset, int datasize, int origsize)
		{
			LastModified = modified;
			Filename = filename;
			HeaderOffset = headeroffset;
			DataOffset = dataoffset;
			DataSize = datasize;
			OriginalSize = origsize;
		}
	}
}
