using System.IO;
using System.Text;
using Xunit;

// Faults a review listed in 006's files in the build, each shown by a plain run.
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
}
