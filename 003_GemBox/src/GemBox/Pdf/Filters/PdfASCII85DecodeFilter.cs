/*
 * Converts stream data to and from ASCII base-85 text. Open wraps the base stream in a read-only
 * stream that runs Decoder, or in a write-only stream that runs Encoder. Encoder turns each 4-byte
 * group into five digits offset by 33. It writes a lone z for a full zero group, shortens the
 * final group and appends the end marker that Decoder keeps in EOD. Decoder skips white space,
 * gathers digits five at a time, expands z to four zero bytes and flushes a partial group at the
 * marker. Malformed input throws InvalidPdfFilterEncodedDataException.
 */
using System.IO;

using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Filters
{
	// Represents an ASCII 85 filter that can be used to encode/decode streams.
	internal sealed class PdfASCII85DecodeFilter : PdfFilter
	{
		// PDF 32000-1:2008, 7.4.3 ASCII85Decode Filter

		#region PdfFilter Members

		public override PdfFilterType FilterType => PdfFilterType.ASCII85Decode;

		#endregion

		#region Constructors

		internal PdfASCII85DecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Read mode decodes baseStream through Decoder, Write mode encodes written data through
		/// Encoder, and any other mode yields null; parentStream is not used.
		/// </summary>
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
			private const int inputBufferSize = 4;
			private const int outputBufferSize = 5;

			public void Encode(Stream inputStream, Stream outputStream)
			{
				// Encode buffer, so we don't have to read and write byte per byte.
				var inputBuffer = new byte[inputBufferSize];

				int inputBufferCount = 0;
				while ((inputBufferCount = inputStream.Read(inputBuffer, 0, inputBufferSize)) > 0)
				{
					EncodeBuffer(inputBuffer, inputBufferCount, outputStream);
				}
				// The end marker is written even when the input is empty, so empty input encodes
				// to the marker alone.
				outputStream.Write(PdfASCII85DecodeFilter.Decoder.EOD, 0, PdfASCII85DecodeFilter.Decoder.EOD.Length);
			}

			static void EncodeBuffer(byte[] inputBuffer, int inputBufferCount, Stream outputStream)
			{
				if (inputBufferCount < 4) // Last input window is always filled with 00 bytes.
				{
					for (int i = inputBufferCount; i < 4; i++)
					{
						inputBuffer[i] = 0x00;
					}
				}
				uint group = ((uint)inputBuffer[0] << 24) + ((uint)inputBuffer[1] << 16) + ((uint)inputBuffer[2] << 8) + inputBuffer[3];
				// 00 00 00 00 encodes to z.
				if (group == 0x00 && inputBufferCount == 4)
				{
					// A short chunk of zeros is not replaced, because z always stands for exactly
					// four bytes.
					outputStream.Write(new byte[] { 0x7a }, 0, 1);
					return;
				}

				var outputBuffer = new byte[outputBufferSize];

				// Convert 4 bytes into 5 base-85 digits.
				// Last input window is always filled with 00 bytes, so it is always filled with 4 bytes.
				outputBuffer[4] = (byte)((group % 85) + 33);
				group /= 85;
				outputBuffer[3] = (byte)((group % 85) + 33);
				group /= 85;
				outputBuffer[2] = (byte)((group % 85) + 33);
				group /= 85;
				outputBuffer[1] = (byte)((group % 85) + 33);
				group /= 85;
				// No modulo is needed here: 256^4 is below 85^5, so the value left after four
				// divisions is under 85.
				outputBuffer[0] = (byte)((group) + 33);

				// A group of n input bytes yields n + 1 digits. For example, one byte 0x01 pads to
				// 16777216, whose digits are 0, 27, 27, 9, 1, so only bytes 33 and 60 are written.
				outputStream.Write(outputBuffer, 0, inputBufferCount + 1);
			}
		}

		private sealed class Decoder : IDecoder
		{
			private const int inputBufferSize = 5;
			private const int outputBufferSize = 4;

			/// <summary>
			/// Encoder appends these bytes, and Decode matches them one at a time through eodCount.
			/// </summary>
			internal static readonly byte[] EOD = new byte[] { 0x7e, 0x3e };

			public void Decode(Stream inputStream, Stream outputStream)
			{
				var inputBuffer = new byte[inputBufferSize];
				int inputBufferCount = 0;
				int eodCount = 0;
				int inputStreamByte = 0;

				while ((inputStreamByte = inputStream.ReadByte()) != -1)
				{
					byte input = (byte)inputStreamByte;
					// Any byte read after a complete marker ends decoding, so trailing data is
					// ignored.
					if (eodCount == PdfASCII85DecodeFilter.Decoder.EOD.Length) // Optional EOD sequence.
					{
						break;
					}
					if (PdfCharInfo.IsWhiteSpace(input)) // Ignore white spaces.
					{
						continue;
					}

					if (input == PdfASCII85DecodeFilter.Decoder.EOD[eodCount])
					{
						eodCount++;
						if (eodCount == PdfASCII85DecodeFilter.Decoder.EOD.Length)
						{
							// A single leftover digit cannot form a byte, since n digits decode to
							// n - 1 bytes.
							if (inputBufferCount == 1)
							{
								throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 33);
							}
							if (inputBufferCount > 1)
							{
								// Last input window is always filled with FF bytes.
								for (int i = inputBufferCount; i < 5; i++)
								{
									inputBuffer[i] = 0xff;
								}
								DecodeBuffer(inputBuffer, inputBufferCount, outputStream);
								inputBufferCount = 0;
							}
						}
						continue;
					}

					// Once the first marker byte has been seen, any byte other than the marker's
					// second byte is an error.
					if (eodCount > 0)
					{
						throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 33);
					}
					else
					{
						// Only the 85 digit characters, 33 through 117, go into a group.
						if (input >= 0x21 && input <= 0x75)
						{
							inputBuffer[inputBufferCount++] = input;
						}
						else if (input == 0x7a)
						{
							// A z must stand between groups; inside a partial group it throws.
							if (inputBufferCount > 0)
							{
								throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 33);
							}
							for (int i = 0; i < 4; i++)
							{
								outputStream.WriteByte(0x00);
							}
						}
						else
						{
							throw new InvalidPdfFilterEncodedDataException("The sequence of bytes contains illegal character.", 33);
						}

						if (inputBufferCount == 5)
						{
							DecodeBuffer(inputBuffer, inputBufferCount, outputStream);
							inputBufferCount = 0;
						}
					}
				}
			}

			/// <summary>
			/// The weights are powers of 85, from 85^4 down to 1. Writing inputBufferCount - 1
			/// bytes gives 4 bytes for a full group and fewer for the trailing partial group.
			/// </summary>
			static void DecodeBuffer(byte[] inputBuffer, int inputBufferCount, Stream outputStream)
			{
				var outputBuffer = new byte[outputBufferSize];

				// Combine 5 base-85 digits into 4 bytes.
				uint group = ((uint)(inputBuffer[0] - 33) * 52200625U) + ((uint)(inputBuffer[1] - 33) * 614125U) + ((uint)(inputBuffer[2] - 33) * 7225U)
					+ ((uint)(inputBuffer[3] - 33) * 85U) + ((uint)(inputBuffer[4] - 33));

				outputBuffer[0] = (byte)(group >> 24);
				outputBuffer[1] = (byte)(group >> 16);
				outputBuffer[2] = (byte)(group >> 8);
				outputBuffer[3] = (byte)group;

				outputStream.Write(outputBuffer, 0, inputBufferCount - 1);
			}
		}

		#endregion
	}
}
