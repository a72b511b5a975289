using System.IO;

using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Filters
{
	// Represents an ASCII hex filter that can be used to encode/decode streams.
	internal sealed class PdfASCIIHexDecodeFilter : PdfFilter
	{
		#region PdfFilter Members

		// PDF 32000-1:2008, 7.4.2 ASCIIHexDecode Filter
		public override PdfFilterType FilterType => PdfFilterType.ASCIIHexDecode;

		#endregion

		#region Constructors

		internal PdfASCIIHexDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		#endregion

		#region Methods

		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			switch (mode) // Supported modes.
			{
				// Open read filter stream.
				case PdfStreamDataMode.Read: return new ReadOnlyStream(baseStream, new Decoder());

				// Open write filter stream.
				case PdfStreamDataMode.Write: return new WriteOnlyStream(baseStream, new Encoder());

				default: return null; // Unsupported modes.
			}
		}

		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			return true;
		}

		#endregion

		#region Nested Classes

		private sealed class Encoder : IEncoder
		{
			public void Encode(Stream inputStream, Stream outputStream)
			{
				int inputStreamByte = 0;
				while ((inputStreamByte = inputStream.ReadByte()) != -1)
				{
					// Encode bytes using the corresponding hexadecimal representation.
					var inputByte = (byte)inputStreamByte;
					// Each byte gives two uppercase digits, high nibble first; for example, 0x3A
					// becomes "3A".
					outputStream.WriteByte(PdfCharInfo.ToSingleHex(inputByte >> 4, true));
					outputStream.WriteByte(PdfCharInfo.ToSingleHex(inputByte & 0xf, true));
				}
				outputStream.Write(PdfASCIIHexDecodeFilter.Decoder.EOD, 0, PdfASCIIHexDecodeFilter.Decoder.EOD.Length);
			}
		}

		private sealed class Decoder : IDecoder
		{
			// The number of bytes needed to decode one output char.
			private const int inputBufferSize = 2;

			/// <summary>
			/// The end marker is '&gt;'.
			/// </summary>
			internal static readonly byte[] EOD = new byte[] { 0x3e };

			public void Decode(Stream inputStream, Stream outputStream)
			{
				// Decode buffer, so we don't have to read and write byte per byte.
				var inputBuffer = new byte[inputBufferSize];

				int inputBufferCount = 0;
				int eodCount = 0;
				int inputStreamByte = 0;
				// A missing '>' leaves an odd last digit undecoded; it is written out only when
				// the marker is seen.
				while ((inputStreamByte = inputStream.ReadByte()) != -1)
				{
					byte input = (byte)inputStreamByte;
					// Optional EOD sequence.
					if (eodCount == PdfASCIIHexDecodeFilter.Decoder.EOD.Length)
					{
						break;
					}
					// Ignore white spaces.
					if (PdfCharInfo.IsWhiteSpace(input))
					{
						continue;
					}

					// Handle EOD sequence.
					if (input == PdfASCIIHexDecodeFilter.Decoder.EOD[eodCount])
					{
						eodCount++;
						// With an odd number of digits, the last one is padded with '0'; for
						// example, "A>" decodes to 0xA0.
						if (eodCount == PdfASCIIHexDecodeFilter.Decoder.EOD.Length && inputBufferCount > 0)
						{
							// Last input is always filled with '0'.
							for (int i = inputBufferCount; i < 2; i++)
							{
								inputBuffer[i] = 0x30;
							}
							DecodeBuffer(inputBuffer, outputStream);
							inputBufferCount = 0;
						}
						continue;
					}

					// Decode input bytes using the corresponding single hexadecimal representation.
					// Character sequence between EOD is unacceptable (it means that some character was not processed).
					if (eodCount > 0)
					{
						throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 33);
					}
					else
					{
						// Digits are not checked here; an invalid character is only rejected when
						// its pair is decoded.
						inputBuffer[inputBufferCount++] = input;
						if (inputBufferCount == 2)
						{
							DecodeBuffer(inputBuffer, outputStream);
							inputBufferCount = 0;
						}
					}
				}
			}

			static void DecodeBuffer(byte[] inputBuffer, Stream outputStream)
			{
				if (!PdfCharInfo.TryFromSingleHex(inputBuffer[0], out var part1))
				{
					throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 32);
				}
				if (!PdfCharInfo.TryFromSingleHex(inputBuffer[1], out var part2))
				{
					throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 32);
				}
				outputStream.WriteByte((byte)(part1 * 16 + part2));
			}
		}
		#endregion
	}
}
