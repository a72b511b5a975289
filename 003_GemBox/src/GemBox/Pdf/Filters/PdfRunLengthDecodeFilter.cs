using System.IO;

using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Filters
{
	// Represents an run length filter that can be used to encode/decode streams.
	internal sealed class PdfRunLengthDecodeFilter : PdfFilter
	{
		// PDF 32000-1:2008, 7.4.5 RunLengthDecode Filter

		#region PdfFilter Members

		public override PdfFilterType FilterType => PdfFilterType.RunLengthDecode;

		#endregion

		#region Constructors

		internal PdfRunLengthDecodeFilter(PdfFilterCollection parent, int index) : base(parent, index)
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
			// Maximal length of length-prefixed data.
			private const int inputWindowSize = 0x80;

			// A buffer byte array that groups bytes before they are prefixed with their length depending on its state.
			// It holds up to inputWindowSize bytes, either the same repeated byte or literal bytes.
			// If inputWindow is full (128 bytes) or the state changes, it is written to output stream.
			private readonly byte[] inputWindow = new byte[inputWindowSize];

			// A number of filled bytes in inputWindow.
			// Is used to determine whether input window is full and to avoid writing of empty/zero bytes of inputWindow.
			private int inputWindowCount = 0;

			public void Encode(Stream inputStream, Stream outputStream)
			{
				inputWindowCount = 0;
				int inputStreamByte = 0;
				while ((inputStreamByte = inputStream.ReadByte()) != -1)
				{
					byte input = (byte)inputStreamByte;
					// Check if bytes (that are accumulated in inputWindow) and input byte are of the same type (copying or repeating).
					if (inputWindowCount > 1)
					{
						byte lastByte = inputWindow[inputWindowCount - 1];
						// The window is flushed when it is full, when a run ends, or when a
						// literal block meets a repeated byte.
						if (inputWindowCount == inputWindowSize ||
							(IsInputWindowInCopyState() && lastByte != input) ||
							(!IsInputWindowInCopyState() && lastByte == input))
						{
							EncodeInputWindow(outputStream);
							inputWindowCount = 0;
						}
					}
					inputWindow[inputWindowCount++] = input;
				}
				// Write unwritten data - if end of stream was reached execute encode even if inputWindowCount is less than 2.
				if (inputWindowCount > 0)
				{
					EncodeInputWindow(outputStream);
					inputWindowCount = 0;
				}
				outputStream.Write(PdfRunLengthDecodeFilter.Decoder.EOD, 0, PdfRunLengthDecodeFilter.Decoder.EOD.Length);
			}

			private void EncodeInputWindow(Stream outputStream)
			{
				// Write number of bytes of copied data followed by a byte.
				if (IsInputWindowInCopyState())
				{
					// A run of n bytes (2 to 128) is written as 257 - n; for example, 5 equal
					// bytes give 0xFC and then the byte.
					outputStream.WriteByte((byte)(257 - inputWindowCount));
					outputStream.WriteByte(inputWindow[inputWindowCount - 1]);
				}
				else
				{
					// A literal block of n bytes is written as n - 1 followed by the bytes; for
					// example, 3 bytes give 0x02.
					outputStream.WriteByte((byte)(inputWindowCount - 1));
					outputStream.Write(inputWindow, 0, inputWindowCount);
				}
			}

			// Checks the current state of accumulated bytes written to inputWindow.
			// The repeating bytes state exists as long as the last byte inside of inputWindow is the same as the one before it.
			private bool IsInputWindowInCopyState()
			{
				// First byte cannot determine the state.
				if (inputWindowCount < 2)
				{
					return false;
				}
				// Only the last two bytes are compared, so a window counts as a run once its last
				// byte repeats.
				return inputWindow[inputWindowCount - 1] == inputWindow[inputWindowCount - 2];
			}
		}

		private sealed class Decoder : IDecoder
		{
			// Maximal length of length-prefixed data + 1 because one byte is prefixing array.
			// Decoder doesn't check if input is valid.
			private const int inputWindowSize = 0x81;

			internal static readonly byte[] EOD = new byte[] { 0x80 };

			// A buffer byte array that groups bytes and prefixes them with its length depending on its state.
			// In copy state it will hold 2 bytes.
			// In literal state it will hold up to inputWindowSize bytes.
			// The decoder doesn't check if the input is valid.
			// If data is filled it is written to output stream.
			private readonly byte[] inputWindow = new byte[inputWindowSize];

			// A number of filled bytes in inputWindow.
			// Is used to determine whether input window is full and to avoid writing of empty/zero bytes of inputWindow.
			private int inputWindowCount = 0;

			public void Decode(Stream inputStream, Stream outputStream)
			{
				inputWindowCount = 0;
				// eodCount is here for optional EOD - we check the sequence of EOD bytes before the stream ends,
				// but we also want to be able to decode when EOD is missing.
				int eodCount = 0;
				int inputStreamByte = 0;
				while ((inputStreamByte = inputStream.ReadByte()) != -1)
				{
					byte input = (byte)inputStreamByte;
					// Optional EOD sequence.
					if (eodCount == PdfRunLengthDecodeFilter.Decoder.EOD.Length)
					{
						break;
					}

					// Handle EOD sequence.
					if (input == PdfRunLengthDecodeFilter.Decoder.EOD[eodCount] && inputWindowCount == 0)
					{
						eodCount++;
						return;
					}

					// Data accumulation.
					inputWindow[inputWindowCount++] = input;
					if (inputWindowCount == GetInputWindowSize())
					{
						DecodeInputWindow(outputStream);
						inputWindowCount = 0;
					}
				}
			}

			private int GetInputWindowSize()
			{
				if (inputWindowCount == 0)
				{
					return inputWindowSize; // First byte determines the size of data.
				}
				byte firstByte = inputWindow[0];
				// For example, a first byte of 0x02 needs 4 bytes: the length byte and 3 literal
				// bytes.
				if (firstByte < 0x80) // Literal state.
				{
					return firstByte + 1 + 1;
				}
				else if (firstByte > 0x80) // Copy state.
				{
					return 2;
				}
				// A leading 0x80 reaches here only when 0x80 is not the end marker, so the window
				// then fills to its full size.
				return inputWindowSize; // EOD sequence check.
			}

			// Writes length-prefixed data (inputWindow contents).
			// Writes appropriate number of bytes i.e. single byte or the same byte in succession to outputStream depending on the state in which input is currently in.
			// Copy state (length = 257 - first byte): writes the following byte length times.
			// Literal state (length = first byte + 1): writes length bytes.
			private void DecodeInputWindow(Stream outputStream)
			{
				byte firstByte = inputWindow[0];
				int lengthToCopy = 0;
				if (firstByte < 0x80) // Literal state.
				{
					lengthToCopy = firstByte + 1;
					outputStream.Write(inputWindow, 1, lengthToCopy);
				}
				else if (firstByte > 0x80) // Repeating state.
				{
					lengthToCopy = 257 - firstByte;
					byte repeatedByte = inputWindow[1];
					for (int i = 0; i < lengthToCopy; i++)
					{
						outputStream.WriteByte(repeatedByte);
					}
				}
			}
		}
		#endregion
	}
}
