/*
 * Encodes rows of one-byte pixels as CCITT run lengths, treating 255 as white and 0 as black, with
 * codes chosen by the one-dimensional flag. Each row starts with a white run and alternates
 * colours.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class CcittFaxEncoder : fji
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isOneDimensional;

	public CcittFaxEncoder(Stream output, MemoryPoolBase pool, int width, int height, bool oneDimensional = false) : base(output, pool, width, height)
	{
		isOneDimensional = oneDimensional;
	}

	[SpecialName]
	public override CompressionType2 GetCodecKind()
	{
		if (!isOneDimensional)
			return CompressionType2.CcittGroup3Fax;

		return CompressionType2.Ccitt1D;
	}

	/// <summary>
	/// bbsf() gives the row length, so input holds rowCount rows back to back.
	/// </summary>
	protected override void EncodeRow(Span<byte> input, int rowCount, Span<byte> output)
	{
		// The 12-bit code 1 is written before the first row here and again after each row by
		// WriteRowEnd.
		if (!isOneDimensional)
			axyw(12u, 1u, output);

		for (int row = 0; row < rowCount; row++)
		{
			bool isWhite = true;
			bool isFirstRun = true;
			int offset = 0;

			Span<byte> rowBytes = input.Slice(row * bbsf(), bbsf());

			while (offset < bbsf())
			{
				uint runLength = 0u;

				for (int k = offset; k < bbsf(); k++)
				{
					if (isWhite && rowBytes[k] != 255)
						break;
					else if (isWhite && rowBytes[k] == 255)
						runLength++;
					else if (!isWhite && rowBytes[k] != 0)
						break;
					else if (!isWhite && rowBytes[k] == 0)
						runLength++;
				}

				// A row beginning with black still needs a white run, so this code stands for the
				// empty white run and the colour flips without advancing.
				if (isFirstRun && runLength == 0)
				{
					axyw(8u, 53u, output);
					isWhite = false;
					isFirstRun = false;
					continue;
				}

				if (runLength <= 63u)
				{
					// Terminating code word.
					uint code = axyt(runLength, out uint codeLength, isWhite);

					axyw(codeLength, code, output);

					offset += (int)runLength;
				}
				else
				{
					// Make-up code word; the terminating code word follows in the next pass.
					runLength = axys(runLength);

					uint code = axyu(runLength, out uint codeLength, isWhite);

					axyw(codeLength, code, output);

					offset += (int)runLength;

					// A make-up code that ends the row has no next pass, so the zero-length
					// terminating code for the current colour is written here.
					if (offset == bbsf())
					{
						if (isWhite)
							axyw(8u, 53u, output);
						else
							axyw(10u, 55u, output);
					}

					continue;
				}

				isFirstRun = false;
				isWhite = !isWhite;
			}

			WriteRowEnd(output);
		}
	}

	private void WriteRowEnd(Span<byte> output)
	{
		if (isOneDimensional)
			axyv();
		else
			axyw(12u, 1u, output);
	}
}
