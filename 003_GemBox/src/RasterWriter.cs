/// <summary>
/// Writes one image component to a stream as a text header followed by fixed-width raw samples.
/// Rows of rhv samples follow one another, so any pixel's byte offset can be computed and regions
/// can be written in any order by seeking. The constructor checks the bit depth, picks 1, 2 or 4
/// bytes per sample, writes the header and derives the clamp range and bias. WriteRegion pulls
/// samples from the image into a reused IntGrid and byte buffer, and WriteAll drives it in strips
/// of 64 rows. Dispose zero-pads the stream to its full expected length and releases the stream,
/// image and grid.
/// </summary>
internal sealed class RasterWriter : uq {
    internal int MaxValue;
    internal int MinValue;
    internal int Bias;
    internal bool IsSigned;
    private int bitDepth;
    private System.IO.Stream stream;
    private int headerLength;
    private int shift;
    private int component;
    private int bytesPerSample;
    private byte[] buffer;
    private IntGrid grid = new IntGrid();
    /// <summary>
    /// Rejects a source for which IsBold is true and IsItalic is false before anything is opened.
    /// The stream is then obtained from FormatLexer.jqj.ccbf with a fixed label.
    /// </summary>
    public RasterWriter(IFontInfo source, IBitSet image, int component, bool isSigned) {
        this.component = component;
        if (source.IsBold() && !source.IsItalic()) {
            throw new System.IO.IOException(StringTable.GetLabel(-535658903));
        }
        stream = FormatLexer.jqj.ccbf(source, StringTable.GetLabel(-535658092));
        IsSigned = isSigned;
        rhu = image;
        rhv = rhu.__n60467bfa7b040091d062cd38();
        rhw = rhu.__n10479a30b0873b61758a6999();
        shift = image.__nbaaf53cd2e090ae2143050bc(component);
        bitDepth = rhu.__naef2f433e7c8f62e684460c5(this.component);
        // Depth is kept to 1..31 because, with an int, 1 << 32 evaluates as 1 << 0, and the
        // MaxValue computed below would then not match the depth.
        if (bitDepth <= 0 || bitDepth > 31) {
            throw new System.IO.IOException(StringTable.GetLabel(-535659294));
        }
        // Depths 1-8 use one byte, 9-16 use two and 17-31 use four; a 12-bit component, for
        // example, takes 2 bytes per sample.
        if (bitDepth <= 8) {
            bytesPerSample = 1;
        } else if (bitDepth <= 16) {
            bytesPerSample = 2;
        } else {
            bytesPerSample = 4;
        }
        // The header is built from fixed labels plus the signedness marker, depth, rhv and rhw,
        // then written as UTF-8 byte by byte. Its length is kept because every sample offset is
        // measured from the end of the header.
        string header = StringTable.GetLabel(-535658000) + (IsSigned ? StringTable.GetLabel(-535658010) : StringTable.GetLabel(-535658003)) + bitDepth.ToString() + StringTable.GetLabel(-535622646) + rhv.ToString() + StringTable.GetLabel(-535622646) + rhw.ToString() + StringTable.GetLabel(-535622479);
        byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(header);
        for (int n = 0; n < headerBytes.Length; n++) {
            stream.WriteByte(headerBytes[n]);
        }
        headerLength = headerBytes.Length;
        // Subtraction binds tighter than <<, so 1 << d - 1 means 1 << (d - 1). For d = 12 unsigned
        // this gives MaxValue 4095, MinValue 0 and Bias 2048; signed gives 2047, -2048 and 0.
        MaxValue = IsSigned ? (1 << rhu.__naef2f433e7c8f62e684460c5(component) - 1) - 1 : (1 << rhu.__naef2f433e7c8f62e684460c5(component)) - 1;
        MinValue = IsSigned ? -1 * (1 << rhu.__naef2f433e7c8f62e684460c5(component) - 1) : 0;
        Bias = IsSigned ? 0 : 1 << rhu.__naef2f433e7c8f62e684460c5(component) - 1;
    }
    public RasterWriter(string path, IBitSet image, int component, bool isSigned) : this(ServiceProvider.CreateNamed(path), image, component, isSigned) {
    }
    public override void Dispose() {
        // Pads with zero bytes only when the stream is shorter than header plus rhv * rhw samples;
        // if it is longer, missing starts negative and nothing is written. Example: header 15, 4 x
        // 3 samples of 2 bytes and length 30 give 9 zero bytes.
        if (stream.Length != rhv * rhw * bytesPerSample + headerLength) {
            stream.Seek(stream.Length, System.IO.SeekOrigin.Begin);
            for (int missing = headerLength + rhv * rhw * bytesPerSample - (int)stream.Length; missing > 0; missing--) {
                stream.WriteByte((byte)0);
            }
        }
        // References are cleared after the stream is disposed, so the writer cannot be used
        // afterwards.
        stream.Dispose();
        rhu = null;
        stream = null;
        grid = null;
    }
    /// <summary>
    /// Only drops the row buffer; WriteRegion allocates a new one on its next call.
    /// </summary>
    public override void ReleaseBuffer() {
        buffer = null;
    }
    public override void WriteRegion(int x, int y, int width, int height) {
        int index, sample, source, row;
        int bitShift = shift;
        grid.ahez = x;
        grid.ahfa = y;
        grid.ahfb = width;
        grid.ahfc = height;
        // offsetX and offsetY shift region coordinates into file coordinates. Each is a
        // per-component value minus a ceiling division of two image values.
        int offsetX = rhu.__n3dba22a86d5bc4aae747719c(component) - (int)System.Math.Ceiling((double)rhu.__nb470c814d671fa2d09980e13() / (double)rhu.__n528a62d20b21f1a4c05a91b1(component));
        int offsetY = rhu.__ne46e92c275ce73806acbe320(component) - (int)System.Math.Ceiling((double)rhu.__nb21680b409155fd67c34d3d6() / (double)rhu.__na7b6ac31bab7862699594257(component));
        // A Values array smaller than width * height is discarded instead of being passed back to
        // the image call.
        if (grid.Values != null && grid.Values.Length < width * height) {
            grid.Values = null;
        }
        // The image call is repeated as long as the returned grid has ahff set, each time passing
        // in the grid it returned.
        do {
            grid = (IntGrid)rhu.__n1633054359b358bafe5b841a(grid, component);
        } while (grid.ahff);
        // The byte buffer grows only when a row needs more bytes than it holds, so it is reused
        // across calls until ReleaseBuffer.
        if (buffer == null || buffer.Length < bytesPerSample * width) {
            buffer = new byte[bytesPerSample * width];
        }
        switch (bytesPerSample) {
        case 1:
            for (row = 0; row < height; row++) {
                // Each row seeks to headerLength + bytesPerSample * (rhv * (y + offsetY + row) + x
                // + offsetX). With one byte per sample, rhv 100, x 5, y 0, row 2 and zero offsets,
                // that is headerLength + 205.
                stream.Seek(headerLength + rhv * (y + offsetY + row) + x + offsetX, System.IO.SeekOrigin.Begin);
                if (bitShift == 0) {
                    // Rows are filled from the last sample back to the first. source starts at
                    // grid.ahfd + row * grid.ahfe + width - 1 and steps down together with index.
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    index = width - 1;
                    while (index >= 0) {
                        sample = grid.Values[source] + Bias;
                        // Bias is added and the result clamped to MinValue..MaxValue before the
                        // byte cast. For unsigned 8 bits (Bias 128), a sample of -5 gives 123 and
                        // 200 gives 328, clamped to 255; a signed -3 is stored as 253 by the cast.
                        buffer[index--] = (byte)(sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample);
                        source--;
                    }
                } else {
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    index = width - 1;
                    while (index >= 0) {
                        // With a nonzero shift, each value first passes through FormatLexer.ccaz
                        // with the component's shift, and only then is the bias added.
                        sample = FormatLexer.ccaz(grid.Values[source], bitShift) + Bias;
                        buffer[index--] = (byte)(sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample);
                        source--;
                    }
                }
                stream.Write(buffer, 0, width);
            }
            return;
        case 2:
            for (row = 0; row < height; row++) {
                stream.Seek(headerLength + 2 * (rhv * (y + offsetY + row) + x + offsetX), System.IO.SeekOrigin.Begin);
                if (bitShift == 0) {
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    // Each sample fills two bytes, so index drops by two per sample. The plain
                    // byte cast goes in the later slot and ccaz(sample, 8) in the slot before it.
                    index = (width << 1) - 1;
                    while (index >= 0) {
                        sample = grid.Values[source] + Bias;
                        sample = sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample;
                        buffer[index--] = (byte)sample;
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 8);
                        source--;
                    }
                } else {
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    index = (width << 1) - 1;
                    while (index >= 0) {
                        sample = FormatLexer.ccaz(grid.Values[source], bitShift) + Bias;
                        sample = sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample;
                        buffer[index--] = (byte)sample;
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 8);
                        source--;
                    }
                }
                stream.Write(buffer, 0, width << 1);
            }
            return;
        case 4:
            for (row = 0; row < height; row++) {
                stream.Seek(headerLength + 4 * (rhv * (y + offsetY + row) + x + offsetX), System.IO.SeekOrigin.Begin);
                if (bitShift == 0) {
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    index = (width << 2) - 1;
                    while (index >= 0) {
                        sample = grid.Values[source] + Bias;
                        sample = sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample;
                        buffer[index--] = (byte)sample;
                        // Four bytes per sample in the same order: the cast goes in the last slot,
                        // then ccaz with 8, 16 and 24 fills the slots toward the front.
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 8);
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 16);
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 24);
                        source--;
                    }
                } else {
                    source = grid.ahfd + row * grid.ahfe + width - 1;
                    index = (width << 2) - 1;
                    while (index >= 0) {
                        sample = FormatLexer.ccaz(grid.Values[source], bitShift) + Bias;
                        sample = sample < MinValue ? MinValue : sample > MaxValue ? MaxValue : sample;
                        buffer[index--] = (byte)sample;
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 8);
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 16);
                        buffer[index--] = (byte)FormatLexer.ccaz(sample, 24);
                        source--;
                    }
                }
                stream.Write(buffer, 0, width << 2);
            }
            return;
        default:
            throw new System.IO.IOException(StringTable.GetLabel(-535659294));
        }
    }
    public override void WriteAll() {
        // Width and height come from the tile number that the image returns, for this component.
        int tile = rhu.__n09a4ce8a2b534b44b0885e78();
        int width = rhu.__nb1c9c92c0ad06e1a5a1f6005(tile, component);
        int height = rhu.__n4b2dbb8139d6b6475d217b45(tile, component);
        // Covers the height in 64-row strips, with the last strip shortened. For height 150 the
        // strips start at 0, 64 and 128 and have heights 64, 64 and 22.
        for (int top = 0; top < height; top += 64) {
            WriteRegion(0, top, width, height - top < 64 ? height - top : 64);
        }
    }
    public override string ToString() {
        return StringTable.GetLabel(-535658209) + rhv.ToString() + StringTable.GetLabel(-535606028) + rhw.ToString() + StringTable.GetLabel(-535658182) + component.ToString() + StringTable.GetLabel(-535658193) + bitDepth.ToString() + StringTable.GetLabel(-535659404) + IsSigned.ToString() + StringTable.GetLabel(-535658021) + stream.ToString();
    }
}
