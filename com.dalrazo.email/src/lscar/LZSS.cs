/*
 * Expands one LZSS-compressed entry from a reader into a writer, using a 4096-byte window and flag
 * bytes that each govern the next eight items. A set flag bit means one literal byte. A clear bit
 * means a two-byte pair holding a 12-bit window position and a 4-bit length. Output stops once the
 * byte count reaches the entry's OriginalSize.
 */
using System.IO;

namespace com.dalrazo.email.lscar
{
	public class LZSS
	{
		private const int INDEX_BIT_COUNT = 12;
		private const int LENGTH_BIT_COUNT = 4;
		private const int WINDOW_SIZE = (1 << INDEX_BIT_COUNT);
		private const int BREAK_EVEN = 1;

		private int FlagBitMask = 0;
		private CarFileInfo _header;

		private byte[] DataBuffer = new byte[1 + (8 * 2)];
		private byte[] window = new byte[WINDOW_SIZE];

		public LZSS(CarFileInfo header)
		{
			_header = header;
		}

		private void InitInputBuffer(BinaryReader source)
		{
			FlagBitMask = 1;
			DataBuffer[0] = source.ReadByte();
		}

		/// <summary>
		/// FlagBitMask steps through 2, 4, … 256, and the returned bit is the one below it, so the
		/// bits are taken lowest first. Once the mask has reached 256, all eight bits are used and
		/// a new flag byte is read.
		/// </summary>
		private bool LZSSInputBit(BinaryReader source)
		{
			if (FlagBitMask == 256)
			{
				InitInputBuffer(source);
			}
			FlagBitMask <<= 1;
			return ((DataBuffer[0] & (FlagBitMask >> 1)) != 0);
		}

		/// <summary>
		/// Wraps a position into 0..4095, so 4096 becomes 0.
		/// </summary>
		private int MOD_WINDOW(int a)
		{
			return (a & 0xFFF);
		}

		public void LZSSExpand(BinaryReader source, BinaryWriter target)
		{
			// An empty entry reads not even a flag byte.
			if (_header.OriginalSize == 0)
			{
				return;
			}

			int i;						/* index into window			*/
			// Writing starts at window slot 1, and the window starts out as zeros.
			int currentPos = 1;			/* current position in window	*/
			byte c;						/* byte being read/written		*/
			byte matchLength;			/* length of a copied match		*/
			int matchPosition;			/* window position of the match	*/

			int count = 0;				/* Size of augmented text		*/

			InitInputBuffer(source);
			while (count < _header.OriginalSize)
			{ 	/* not yet done	*/
				if (LZSSInputBit(source))
				{ /* bit was 1    */
					c = source.ReadByte();
					target.Write(c);
					count++;
					window[currentPos] = c;
					currentPos = MOD_WINDOW(currentPos + 1);
				}
				else
				{ /* bit was 0    */
					// The first byte's low nibble supplies the high four bits of the position, and
					// its high nibble is the length. For example, 0x23 0x45 gives position 0x345
					// and matchLength 3, so the loop copies 4 bytes.
					matchLength = source.ReadByte();
					matchPosition = source.ReadByte();
					matchPosition |= ((matchLength & 0x0f) << 8);
					matchLength >>= 4;
					matchLength += BREAK_EVEN;
					// A whole match is always written, so count can pass OriginalSize, and the
					// loop then stops.
					count += matchLength + 1;
					for (i = 0; i <= matchLength; i++)
					{
						// Reads wrap like writes, so a match can overlap the bytes being written
						// and repeat recent output.
						c = window[MOD_WINDOW(matchPosition + i)];
						target.Write(c);
						window[currentPos] = c;
						currentPos = MOD_WINDOW(currentPos + 1);
					}
				}
			}
		}
	}
}
