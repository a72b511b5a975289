using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

// Faults mended in 006's files in the build, each shown by a plain run.
public class MendedFaultTests
{
    // The rented 1024-byte buffer was never grown, so a longer string threw IndexOutOfRangeException.
    [Fact]
    public void NullTerminatedStringLongerThan1024BytesIsRead()
    {
        string text = new string('a', 3000);
        var reader = new BinaryDataReader(new MemoryStream(Encoding.ASCII.GetBytes(text + "\0next")));
        Assert.Equal(text, reader.ReadNullTerminatedString(Encoding.ASCII));
        Assert.Equal((byte)'n', reader.ReadByte());
    }

    // Decoding took 8 more modules off the side, so an encoded version 1 matrix came back as version -1.
    [Fact]
    public void EncodedMatrixDecodesToItsVersion()
    {
        var matrix = new ChartSeries(2);
        matrix.GetRows()[3][5] = true;
        var decoded = new ChartSeries(matrix.Encode(ChartSeries.CompressionType.Deflate), ChartSeries.CompressionType.Deflate);
        Assert.Equal(2, decoded.GetVersion());
        Assert.Equal(25, decoded.GetRows().Count);
        Assert.True(decoded.GetRows()[3][5]);
    }

    // The numeral tables did not match the values 1000, 900, ... 1, so 1 came out as "XC".
    [Fact]
    public void RomanNumberingGivesRomanNumerals()
    {
        Assert.Equal("MCMXCIV", NumberFormatter.FormatNumber(1994, "ROMAN+", "0"));
        Assert.Equal("iv", NumberFormatter.FormatNumber(4, "roman+", "0"));
    }

    // A non-ASCII character was written with two backslashes, an escaped backslash and text instead of \u.
    [Fact]
    public void NonAsciiTextIsWrittenAsUnicodeControlWord()
    {
        var output = new StringWriter();
        new LatexWriter(output).WriteText("a\u00e9", false);
        Assert.Equal("a\\u233?", output.ToString());
    }

    // The hash used the array reference, so equal data in another array was not found in a set.
    [Fact]
    public void EqualRawDataIsFoundInHashSet()
    {
        var set = new HashSet<RawData> { new RawData(new byte[] { 1, 2, 3 }, true) };
        Assert.True(set.Contains(new RawData(new byte[] { 1, 2, 3 }, true)));
    }

    // The min helpers passed false to FindExtreme and the max helper true, so MinBy gave the largest value.
    [Fact]
    public void MinByAndMaxByGiveTheSmallestAndLargest()
    {
        var values = new[] { 5, 2, 9, 4 };
        Assert.Equal(2, SequenceHelpers.MinBy(values, v => v, 0, Comparer<int>.Default));
        Assert.Equal(9, SequenceHelpers.MaxBy(values, v => v, 0, Comparer<int>.Default));
    }

    // Bits were padded with zeros on the right, so 0x3F showed as 11111100, a larger value.
    [Fact]
    public void BinaryStringsArePaddedOnTheLeft()
    {
        Assert.Equal("00111111", BinaryFormatting.ToBinaryString((byte)0x3F, 8));
        Assert.Equal("0000000101", BinaryFormatting.ToBinaryString(5, 10));
    }
}
