/// <summary>
/// Encodes rows of one-byte-per-pixel data as CCITT run-length codes, in Group 3 fax form or in 1D
/// form depending on the constructor flag. Each row is scanned as alternating runs that start with
/// white, where white is 255 and black is 0. A run of up to 63 pixels is coded once and then flips
/// the colour. A longer run is shortened by mry, coded with msa and rescanned without flipping the
/// colour. Each row is closed by WriteRowEnd.
/// </summary>
internal sealed class CcittFaxEncoder2 : eu
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool useCcitt1D;

	public override ImageFormat GetCompressionMode()
	{
		if (!useCcitt1D)
		{
			return ImageFormat.CcittGroup3Fax;
		}
		return ImageFormat.Ccitt1D;
	}

	public CcittFaxEncoder2(System.IO.Stream stream, MemoryPool pool, int width, int height, bool useCcitt1D = false)
		: base(stream, pool, width, height)
	{
		this.useCcitt1D = useCcitt1D;
	}

	protected override void EncodeRows(System.Span<byte> pixels, int rowCount, System.Span<byte> output)
	{
		// In Group 3 mode, the same call that WriteRowEnd makes between rows is also issued once
		// before the first row.
		if (!useCcitt1D)
		{
			msc(12u, 1u, output);
		}
		int row = 0;
		while (row < rowCount)
		{
			bool isWhite = true;
			bool isFirstRun = true;
			int position = 0;
			System.Span<byte> span = pixels.Slice(row * apmm(), apmm());
			while (position < apmm())
			{
				uint runLength = 0u;
				// Counts consecutive pixels of the current colour starting at position. A white
				// run counts only 255 and a black run counts only 0, so any other byte value ends
				// either run.
				for (int i = position; i < apmm(); i++)
				{
					if (isWhite && span[i] != byte.MaxValue)
					{
						break;
					}
					if (isWhite && span[i] == byte.MaxValue)
					{
						runLength++;
						continue;
					}
					if (!isWhite && span[i] != 0)
					{
						break;
					}
					if (!isWhite && span[i] == 0)
					{
						runLength++;
					}
				}
				// A row that begins with black gives a white run of 0 on its first pass. That case
				// writes its own code and switches to black without advancing position.
				if (isFirstRun && runLength == 0)
				{
					msc(8u, 53u, output);
					isWhite = false;
					isFirstRun = false;
					continue;
				}
				if (runLength <= 63)
				{
					uint code = mrz(runLength, out var codeLength, isWhite);
					msc(codeLength, code, output);
					position += (int)runLength;
				}
				else
				{
					// A long run advances position only by mry's result and skips the colour flip,
					// so the rest of the same-colour run is measured again on the next pass. If
					// the row ends exactly there, one more code for the current colour is written.
					runLength = mry(runLength);
					uint code = msa(runLength, out var codeLength, isWhite);
					msc(codeLength, code, output);
					position += (int)runLength;
					if (position == apmm())
					{
						if (isWhite)
						{
							msc(8u, 53u, output);
						}
						else
						{
							msc(10u, 55u, output);
						}
					}
					continue;
				}
				isFirstRun = false;
				isWhite = !isWhite;
			}
			WriteRowEnd(output);
			row++;
		}
	}

	private void WriteRowEnd(System.Span<byte> output)
	{
		if (useCcitt1D)
		{
			msb();
		}
		else
		{
			msc(12u, 1u, output);
		}
	}
}
