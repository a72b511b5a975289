/*
 * Implements the PDF RunLengthDecode filter by wrapping the stream in a decoding stream for
 * reading and an encoding stream for writing. Each record starts with a length byte L: below 128
 * the next L + 1 bytes are copied, above 128 the following byte repeats 257 − L times, and 128
 * ends the data. The decoder buffers one whole record before expanding it.
 */
#nullable disable

using System;
using System.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class RunLengthDecodeFilter : PdfFilter
{
	internal RunLengthDecodeFilter(PdfFilterCollection filters, Int32 filterIndex)
		: base(filters, filterIndex) { }

	public override PdfFilterType FilterType
		=> PdfFilterType.RunLengthDecode;

	internal override Stream CreateStream(PdfStreamDataMode mode, Stream stream, PdfStream pdfStream)
	{
		switch (mode)
		{
			case PdfStreamDataMode.Read:
				return new DecodingStream(stream, new RunLengthDecoder());
			case PdfStreamDataMode.Write:
				return new EncodingStream(stream, new RunLengthEncoder());
			default:
				// Any mode other than Read or Write yields no stream.
				return null;
		}
	}

	internal override Boolean SupportsDataMode(PdfStreamDataMode mode)
		=> true;

	private sealed class RunLengthDecoder : IDecoder
	{
		internal static readonly Byte[] EndOfDataMarker = new Byte[] { 128 };

		private readonly Byte[] dataBuffer = new Byte[1 + 128];
		private Int32 dataCount = 0;

		public RunLengthDecoder() { }

		public void Decode(Stream input, Stream output)
		{
			dataCount = 0;
			Int32 eodCounter = 0;
			Int32 nextByte;

			while ((nextByte = input.ReadByte()) != -1)
			{
				Byte value = (Byte)nextByte;

				if (eodCounter == EndOfDataMarker.Length)
					break;

				// The marker counts only at a record boundary; inside a literal, 128 is ordinary
				// data.
				if (value == EndOfDataMarker[eodCounter] && dataCount == 0)
				{
					eodCounter++;
					return;
				}

				dataBuffer[dataCount++] = value;

				// TotalCount reads the length byte once it is buffered: length 2 means a 4-byte
				// record (header plus three literals), and length 254 means a 2-byte record whose
				// value is written 3 times.
				if (dataCount == TotalCount)
				{
					DecodeData(output);
					dataCount = 0;
				}
			}
		}

		private Int32 TotalCount
		{
			get
			{
				if (dataCount == 0)
					return 129;

				Byte length = dataBuffer[0];

				if (length < 128)
					return length + 1 + 1;
				if (length > 128)
					return 2;
				return 129;
			}
		}

		private void DecodeData(Stream data)
		{
			Byte length = dataBuffer[0];

			Int32 total = 0;

			if (length < 128)
			{
				total = length + 1;
				data.Write(dataBuffer, 1, total);
			}
			else if (length > 128)
			{
				total = 257 - length;
				Byte value = dataBuffer[1];

				for (Int32 i = 0; i < total; i++)
					data.WriteByte(value);
			}
		}
	}

	private sealed class RunLengthEncoder : IEncoder
	{
		private Int32 dataCount = 0;
		private readonly Byte[] dataBuffer = new Byte[128];

		public RunLengthEncoder() { }

		public void __na562eecd0d84d987fb4a83cb(Stream input, Stream output)
		{
			dataCount = 0;
			Int32 nextByte;

			while ((nextByte = input.ReadByte()) != -1)
			{
				Byte value = (Byte)nextByte;

				if (dataCount > 1)
				{
					Byte prev = dataBuffer[dataCount - 1];

					// A full 128-byte buffer, a run meeting a different byte, or a literal meeting
					// a repeat of its last byte ends the current record; the new byte then starts
					// the next one.
					if (dataCount == 128 || (IsInRun && prev != value || !IsInRun && prev == value))
					{
						EncodeData(output);
						dataCount = 0;
					}
				}

				dataBuffer[dataCount++] = value;
			}

			if (dataCount > 0)
			{
				EncodeData(output);
				dataCount = 0;
			}

			output.Write(RunLengthDecoder.EndOfDataMarker, 0, RunLengthDecoder.EndOfDataMarker.Length);
		}

		private void EncodeData(Stream data)
		{
			if (IsInRun)
			{
				// A run of five equal bytes becomes 252 followed by the byte; a literal of three
				// bytes becomes 2 followed by those bytes.
				data.WriteByte((Byte)(257 - dataCount));
				data.WriteByte(dataBuffer[dataCount - 1]);
			}
			else
			{
				data.WriteByte((Byte)(dataCount - 1));
				data.Write(dataBuffer, 0, dataCount);
			}
		}

		private Boolean IsInRun
			=> dataCount >= 2 && dataBuffer[dataCount - 1] == dataBuffer[dataCount - 2];
	}
}
