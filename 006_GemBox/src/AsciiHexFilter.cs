/*
 * Turns hex text into bytes and bytes into hex text, working as the ASCIIHexDecode filter.
 * CreateStream wraps the given stream: for reading it uses a DecodeStream driven by HexDecoder,
 * and for writing an EncodeStream driven by HexEncoder. Any other mode gets null, although
 * SupportsMode accepts every mode. The encoder writes two digits per byte and then the '>' marker.
 * The decoder reads digit pairs until that marker.
 */
using System.IO;

internal sealed class AsciiHexFilter : FilterBase
{
	internal AsciiHexFilter(DocumentContext parent, int priority) : base(parent, priority)
	{
	}

	public override FilterName FilterType => FilterName.ASCIIHexDecode;

	internal override Stream CreateStream(FileAccessMode mode, Stream stream, DecodeContext2 size)
	{
		switch (mode)
		{
			case FileAccessMode.Read:
				return new FilterBase.DecodeStream(stream, new HexDecoder());
			case FileAccessMode.Write:
				return new FilterBase.EncodeStream(stream, new HexEncoder());
			default:
				return null;
		}
	}

	internal override bool SupportsMode(FileAccessMode mode)
	{
		return true;
	}

	private sealed class HexEncoder : FilterBase.EncoderBase
	{
		public HexEncoder()
		{
		}

		public void Encode(Stream inputStream, Stream outputStream)
		{
			var read = 0;

			while ((read = inputStream.ReadByte()) != -1)
			{
				byte readCast = (byte)read;

				// The high nibble is written first, so byte 0x3C becomes the digit for 3 followed
				// by the digit for C.
				outputStream.WriteByte(CharClassifier.ToHexDigit(readCast >> 4, true));
				outputStream.WriteByte(CharClassifier.ToHexDigit(readCast & 0xF, true));
			}

			// The end marker is always written, even for empty input, so the encoded output is
			// never empty.
			outputStream.Write(HexDecoder.EndMarker, 0, HexDecoder.EndMarker.Length);
		}
	}

	private sealed class HexDecoder : FilterBase.DecodeParameters
	{
		public HexDecoder()
		{
		}

		/// <summary>
		/// The encoder and the decoder share this single-byte marker, so both stay in step with
		/// each other.
		/// </summary>
		internal static readonly byte[] EndMarker = { (byte)'>' };

		public void Decode(Stream inputStream, Stream outputStream)
		{
			var highNibbleAndLowNibble = new byte[2]; // high & low Nibble.

			var highNibbleAndLowNibbleLength = 0;
			var markerIndex = 0;

			int read;
			byte readCast;
			while ((read = inputStream.ReadByte()) != -1)
			{
				readCast = (byte)read;

				// This check runs only after the next byte has been read, so one byte past a
				// completed marker is consumed before the loop stops.
				if (markerIndex == EndMarker.Length)
					break;

				// Bytes that CharClassifier.IsWordChar accepts are skipped, both between digits
				// and inside a pair.
				if (CharClassifier.IsWordChar(readCast))
					continue;

				if (readCast == EndMarker[markerIndex])
				{
					markerIndex++;

					// With an odd number of digits the last one is padded with '0', so "A>"
					// decodes to the single byte 0xA0.
					if (markerIndex == EndMarker.Length && highNibbleAndLowNibbleLength > 0)
					{
						for (int i = highNibbleAndLowNibbleLength; i < 2; i++)
							highNibbleAndLowNibble[i] = (byte)'0';
						DecodePair(highNibbleAndLowNibble, outputStream);
						highNibbleAndLowNibbleLength = 0;
					}
				}
				else
				{
					// A non-marker byte after part of the marker has matched is rejected with
					// error code 33.
					if (markerIndex > 0)
						throw new FilterException(ResourceStrings.GetString(-1864712349), 33);

					highNibbleAndLowNibble[highNibbleAndLowNibbleLength++] = readCast;

					if (highNibbleAndLowNibbleLength == 2)
					{
						DecodePair(highNibbleAndLowNibble, outputStream);
						highNibbleAndLowNibbleLength = 0;
					}
				}
			}
		}

		private static void DecodePair(byte[] highNibbleAndLowNibble, Stream outputStream)
		{
			// Both characters must be hex digits, otherwise code 32 is thrown. For example, '4'
			// and '1' give 4 * 16 + 1 = 0x41.
			if (!CharClassifier.TryParseHexDigit(highNibbleAndLowNibble[0], out int high))
				throw new FilterException(ResourceStrings.GetString(-1864712349), 32);
			if (!CharClassifier.TryParseHexDigit(highNibbleAndLowNibble[1], out int low))
				throw new FilterException(ResourceStrings.GetString(-1864712349), 32);

			outputStream.WriteByte((byte)(high * 16 + low));
		}
	}
}
