using System;
using System.IO;
using System.Text;

/// <summary>
/// Writes one channel as a binary PGM ("P5") file with one byte per pixel. Rows are placed by
/// seeking, so tiles may arrive in any order.
/// </summary>
sealed class PgmStreamWriter : RasterIterator {
	int NumVals0;
	Stream outStream;
	int Ch;
	int bitShift;
	int nBytesHeader;
	byte[] bufferMsb;
	IntArray tileInfo = new IntArray();

	/// <summary>
	/// Generates a pixmap representation of one channel of an image table
	/// in the raw file format.
	/// </summary>
	/// <param name="stream">Output target.</param>
	/// <param name="TableToSave">Image table data structure.</param>
	/// <param name="ChannelToSave">Color channel of the image to write in the output file (0 for first channel).</param>
	// Remark: Full range values are clamped to [0, 2^[original bit-depth in input table] - 1].
	public PgmStreamWriter(IStringInfo stream, ArrayStorage TableToSave, int ChannelToSave) {
		// Valid channels run from 0 to GetMarginTop() - 1.
		if (ChannelToSave < 0 || ChannelToSave >= TableToSave.GetMarginTop())
			throw new ArgumentException("table must contain at least channel ");
		//Number of bits per pixel of original table
		if (TableToSave.GetMappedIndex(ChannelToSave) > 8) {
			ServiceLocator.GetCurrent().ReportWarning("destination table is deeper (" + ChannelToSave + " bits)" +
				" than table to save (" + TableToSave.GetMappedIndex(ChannelToSave) + " bits)" +
				" this might cause source loss", 8, 8);
		}

		if (stream.IsValid() && !stream.IsEmpty())
			throw new IOException("Unable to write to the specified stream.");

		outStream = Parsing.StreamFactory.Create(stream, "PDMTABLE");

		raster = TableToSave;
		Ch = ChannelToSave;

		width = TableToSave.GetMarginLeft();
		height = TableToSave.GetMarginRight();
		bitShift = TableToSave.MapIndex(ChannelToSave);

		// Subtraction binds tighter than the shift, so this is 1 << (bits - 1): 128 for 8 bits,
		// 2048 for 12 bits. It is added to each sample to move signed values into the unsigned
		// range.
		NumVals0 = 1 << TableToSave.GetMappedIndex(ChannelToSave) - 1;

		WriteTypeAndParameters();
	}

	public PgmStreamWriter(string OutputFileName, ArrayStorage TableToSave, int ChannelToSave)
		: this(ProviderHost.GetResource(OutputFileName), TableToSave, ChannelToSave) {
	}

	// ***************************************
	/// <summary>
	/// Terminates access to an output pixmap file.
	/// </summary>
	public override void Begin() {
		// Write padding
		//Adjust the image filling - necessary if images have different size.
		if (outStream.Length != width * height + nBytesHeader) {
			// Pads with zero bytes up to header plus width * height, so rows that were never
			// written still exist. For example, a 4 x 3 image with a 15-byte header must end at
			// byte 27.
			outStream.Seek(outStream.Length, SeekOrigin.Begin);
			for (int i = nBytesHeader + width * height - (int)outStream.Length; i > 0; i--)
				outStream.WriteByte((byte)0);
		}

		// After this, every field used by Write is null, so the writer cannot be used again.
		outStream.Dispose();
		raster = null;
		outStream = null;
		tileInfo = null;
	}

	public override void Release() {
		bufferMsb = null;
	}

	/// <summary>
	/// Writes a rectangular block of pixel data to an output file.
	/// </summary>
	public override void Write(int x, int y, int numberOfColumns, int numOfLines) {
		int i, j, val, sample;
		int lval = this.bitShift;

		tileInfo.x = x;
		tileInfo.y = y;
		tileInfo.width = numberOfColumns;
		tileInfo.height = numOfLines;

		int lsxmin = raster.GetScaled(Ch) - (int)Math.Ceiling((double)raster.GetStride() / (double)raster.GetValueAt(Ch));
		int lsymin = raster.GetScaledVertical(Ch) - (int)Math.Ceiling((double)raster.GetCount() / (double)raster.GetValueAtVertical(Ch));

		// A cached buffer smaller than the tile is dropped so that ApplyTransform supplies one
		// large enough.
		if ((tileInfo.data != null) && ((tileInfo.data).Length < numberOfColumns * numOfLines))
			tileInfo.data = null;

		do {
			tileInfo = (IntArray)raster.ApplyTransform(tileInfo, Ch);
		} while (tileInfo.error);

		// v is the largest value of the source depth and d is the shift down to 8 bits. Depths of
		// 8 or less are not shifted. For 12 bits, v = 4095, d = 4, and 4095 >> 4 = 255.
		int v = (1 << raster.GetMappedIndex(Ch)) - 1;
		int d = raster.GetMappedIndex(Ch) - 8;
		if (d < 0)
			d = 0;

		// The row buffer only grows and is kept between calls.
		if (bufferMsb == null || bufferMsb.Length < numberOfColumns)
			bufferMsb = new byte[numberOfColumns];

		for (j = 0; j < numOfLines; j++) {
			// There is one byte per pixel, so a pixel's offset is header + width * row + column.
			outStream.Seek((long)(nBytesHeader + width * (y + lsymin + j) + x + lsxmin), SeekOrigin.Begin);
			if (lval == 0) {
				i = tileInfo.buffStr + j * tileInfo.buffInc + (numberOfColumns - 1);
				for (var ch = numberOfColumns - 1; ch >= 0; ch--) {
					sample = tileInfo.data[i] + NumVals0;
					// Clamping to [0, v] before the shift makes out-of-range samples saturate
					// instead of wrapping in the byte cast.
					bufferMsb[ch] = (byte)((sample < 0 ? 0 : sample > v ? v : sample) >> d);
					i--;
				}
			} else {
				i = tileInfo.buffStr + j * tileInfo.buffInc + (numberOfColumns - 1);
				for (var ch = numberOfColumns - 1; ch >= 0; ch--) {
					// A nonzero bitShift drops that many low bits before the offset is added.
					val = tileInfo.data[i] >> lval;
					sample = val + NumVals0;
					bufferMsb[ch] = (byte)((sample < 0 ? 0 : sample > v ? v : sample) >> d);
					i--;
				}
			}

			outStream.Write(bufferMsb, 0, numberOfColumns);
		}
	}

	/// <summary>
	/// Writes a block of pixel data for a complete level to an output file.
	/// </summary>
	public override void Write() {
		int ls = raster.GetMarginBottom();
		int lw = raster.SetRange(ls, Ch);
		int ly = raster.GetRange(ls, Ch);
		// Writes in strips of 64 rows. The last strip may be shorter: 150 rows give 64, 64 and 22.
		for (int y = 0; y < ly; y += 64) {
			Write(0, y, lw, Math.Min(64, ly - y));
		}
	}

	// ***********************************
	/// <summary>
	/// Writes the header (file type and parameters) of a pixmap file.
	/// </summary>
	void WriteTypeAndParameters() {
		//Format and image paramerters
		outStream.WriteByte((byte)'P');
		outStream.WriteByte((byte)'5');
		outStream.WriteByte((byte)0x0A);

		// The header length is counted so that pixel offsets start after it. For 640 x 480 it is 3
		// + 3 + 1 + 3 + 5 = 15 bytes.
		nBytesHeader = 3;

		byte[] strW;

		string strWidth = Convert.ToString(width);
		strW = Encoding.UTF8.GetBytes(strWidth);
		for (int i = 0; i < strW.Length; i++) {
			outStream.WriteByte(strW[i]);
			nBytesHeader++;
		}
		outStream.WriteByte((byte)' ');
		nBytesHeader++;

		strWidth = Convert.ToString(height);
		strW = Encoding.UTF8.GetBytes(strWidth);
		for (int i = 0; i < strW.Length; i++) {
			outStream.WriteByte(strW[i]);
			nBytesHeader++;
		}
		outStream.WriteByte((byte)0x0A);

		// Maxval is always 255 because samples are reduced to 8 bits.
		outStream.WriteByte((byte)'2');
		outStream.WriteByte((byte)'5');
		outStream.WriteByte((byte)'5');
		outStream.WriteByte((byte)0x0A);

		// Counts the newline after the height, "255" and its newline.
		nBytesHeader += 5;
	}

	public override string ToString() {
		return "[NumCols: " + width + " NumRows: " + height + " LevelZero Channel: " + Ch + " Out file:" + outStream.ToString();
	}

} // END OF CLASS PgmStreamWriter
