using System;
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb.XlsRecords
{
	#region XLUnicodeString

	/// <summary>
	/// Specifies a Unicode string of at most 2^16 bytes. The string is preceded by an unsigned integer that specifies the length.
	/// </summary>
	internal class XLUnicodeString : Structure
	{
		#region Properties

		/// <summary>
		/// A Unicode string of at most 2^16 bytes in length.
		/// </summary>
		public string Str { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="XLUnicodeString"/> class by reading bytes from a binary reader.
		/// </summary>
		public XLUnicodeString(BReader reader)
		{
			// cch counts characters, not bytes; with fHighByte each character takes two bytes,
			// else one.
			ushort cch = reader.ReadUInt16();
			bool fHighByte = reader.ReadBit();
			reader.ReadBits(7); // reserved

			char[] str = new char[cch];

			for (int i = 0; i < cch; i++)
			{
				// Two-byte characters are stored low byte first, so the pair 0x41, 0x00 yields the
				// character A.
				if (fHighByte)
				{
					Byte low = reader.ReadByte(),
						high = reader.ReadByte();

					str[i] = (char)((high << 8) + low);
				}
				else
				{
					// In one-byte form each byte widens directly to a character in the range 0 to
					// 255.
					str[i] = (char)reader.ReadByte();
				}
			}

			this.Str = new string(str);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XLUnicodeString"/> class.
		/// </summary>
		public XLUnicodeString()
		{
		}

		#endregion

		#region Methods

		public override void Serialize(BWriter writer)
		{
			// Lengths above 65535 do not fit the ushort cast and lose their high bits.
			writer.Write((ushort)this.Str.Length);

			// Always writes the two-byte form, so any char round-trips whatever was read.
			writer.WriteBit(true); // fHighByte
			writer.WriteEmptyBits(7); // reserved

			string str = this.Str;
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];

				writer.Write((Byte)((ch >> 0) & 0x00FF)); // Low.
				writer.Write((Byte)((ch >> 8) & 0x00FF)); // High.
			}
		}

		#endregion
	}

	#endregion
}
