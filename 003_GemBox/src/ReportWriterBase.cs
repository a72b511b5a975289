/*
 * Gives derived writers helpers that emit fixed blocks of a character-map resource through a
 * TrackingWriter over the given stream. The blocks are a header of raw lines carrying the map's
 * name, registry, ordering and supplement, a preamble of names, operators and the integer 12, a
 * properties dictionary, a footer, and range lists split into blocks. Each helper writes its
 * tokens in a fixed sequence, and each one but the header helper ends with one or two line breaks,
 * so blocks stay apart when the helpers are called one after another.
 */
using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Base writer for character-map resource streams.
/// </summary>
internal abstract class ReportWriterBase : TokenWriterBase {
    /// <summary>
    /// Creates a writer over the specified stream.
    /// </summary>
    /// <param name="substream">The stream to which data is written.</param>
    protected ReportWriterBase(Stream substream)
        : base(new TrackingWriter(substream, true), new TokenWriterOptions()) {
    }

    /// <summary>
    /// Formats the name and the CMap's registry, ordering and supplement with the invariant
    /// culture, so the output does not change with the current culture.
    /// </summary>
    protected void WriteSheetHeader(string name, CMap cmap) {
        this.WriteRawLine(StringTable.GetLabel(-535441865));
        this.WriteRawLine(StringTable.GetLabel(-535441847));
        this.WriteRawLine(StringTable.GetLabel(-535440997));
        this.WriteRawLine(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535440971), name));
        this.WriteRawLine(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535440938), name, cmap.GetRegistry(), cmap.GetOrdering(), cmap.GetSupplement()));
        this.WriteRawLine(StringTable.GetLabel(-535440906));
        this.WriteRawLine(StringTable.GetLabel(-535441123));
        this.WriteLineBreak();
    }

    protected void WriteWorkbookPreamble() {
        this.WriteName(PdfName.Get(StringTable.GetLabel(-535441152)));
        this.WriteName(PdfName.Get(StringTable.GetLabel(-535445701)));
        this.WriteOperator(StringTable.GetLabel(-535441901));
        this.WriteOperator(StringTable.GetLabel(-535441731));
        this.WriteLineBreak();
        this.WriteLineBreak();
        this.WriteInteger(12);
        this.WriteOperator(StringTable.GetLabel(-535441896));
        this.WriteOperator(StringTable.GetLabel(-535441731));
        this.WriteLineBreak();
        this.WriteLineBreak();
        this.WriteOperator(StringTable.GetLabel(-535441465));
        this.WriteLineBreak();
        this.WriteLineBreak();
    }

    /// <summary>
    /// Writes a fixed sequence of operators and one name, then two raw lines. It takes no
    /// arguments, so its output is the same on every call.
    /// </summary>
    protected void WriteFooterSection() {
        this.WriteOperator(StringTable.GetLabel(-535441417));
        this.WriteLineBreak();
        this.WriteOperator(StringTable.GetLabel(-535441090));
        this.WriteOperator(StringTable.GetLabel(-535441751));
        this.WriteName(PdfName.Get(StringTable.GetLabel(-535441107)));
        this.WriteOperator(StringTable.GetLabel(-535441677));
        this.WriteOperator(StringTable.GetLabel(-535441671));
        this.WriteLineBreak();
        this.WriteOperator(StringTable.GetLabel(-535441713));
        this.WriteLineBreak();
        this.WriteOperator(StringTable.GetLabel(-535441713));
        this.WriteLineBreak();
        this.WriteLineBreak();
        this.WriteRawLine(StringTable.GetLabel(-535441064));
        this.WriteRawLine(StringTable.GetLabel(-535441077));
    }

    /// <summary>
    /// Writes the registry and ordering as GlyphKey values and the supplement as a number, each
    /// through WriteNamedValue, between fixed operators.
    /// </summary>
    protected void WriteDocumentProperties(CMap cmap) {
        this.WriteName(PdfName.Get(StringTable.GetLabel(-535441082)));
        this.WriteInteger(3);
        this.WriteOperator(StringTable.GetLabel(-535441896));
        this.WriteOperator(StringTable.GetLabel(-535441707));
        this.WriteOperator(StringTable.GetLabel(-535441731));
        this.WriteLineBreak();
        this.WriteNamedValue(PdfName.Get(StringTable.GetLabel(-535441046)), GlyphKey.Create(cmap.GetRegistry()));
        this.WriteNamedValue(PdfName.Get(StringTable.GetLabel(-535453843)), GlyphKey.Create(cmap.GetOrdering()));
        this.WriteNamedValue(PdfName.Get(StringTable.GetLabel(-535441255)), CachedNumber.ValueOf(cmap.GetSupplement()));
        this.WriteOperator(StringTable.GetLabel(-535441713));
        this.WriteOperator(StringTable.GetLabel(-535441701));
        this.WriteLineBreak();
        this.WriteLineBreak();
    }

    /// <summary>
    /// Each entry is followed by the same operator and a line break, so each named value takes one
    /// line.
    /// </summary>
    protected void WriteNamedValue(PdfName key, Value2 value) {
        this.WriteEntry(new NamedValue2(key, value));
        this.WriteOperator(StringTable.GetLabel(-535441701));
        this.WriteLineBreak();
    }

    /// <summary>
    /// Splits the ranges into blocks of at most 100. Each block is opened by its count and an
    /// operator and closed by another operator, so 250 ranges give blocks of 100, 100 and 50. An
    /// empty array still writes a block with count 0.
    /// </summary>
    protected void WriteRowBlocks(ByteRange[] ranges) {
        int remaining = ranges.Length;
        int blockSize = Math.Min(remaining, 100);
        remaining -= blockSize;

        this.WriteInteger(blockSize);
        this.WriteOperator(StringTable.GetLabel(-535441663));
        this.WriteLineBreak();

        foreach (ByteRange range in ranges) {
            // Each range is written as its start and end hex strings on one line.
            this.WriteHexString(range.Start, true, false);
            this.WriteHexString(range.End, true, false);
            this.WriteLineBreak();
            blockSize--;

            // A new block opens only while ranges remain, so the last block is closed once after
            // the loop rather than here.
            if (blockSize == 0 && remaining > 0) {
                blockSize = Math.Min(remaining, 100);
                remaining -= blockSize;
                this.WriteOperator(StringTable.GetLabel(-535441579));
                this.WriteLineBreak();
                this.WriteLineBreak();
                this.WriteInteger(blockSize);
                this.WriteOperator(StringTable.GetLabel(-535441663));
                this.WriteLineBreak();
            }
        }

        this.WriteOperator(StringTable.GetLabel(-535441579));
        this.WriteLineBreak();
        this.WriteLineBreak();
    }
}
