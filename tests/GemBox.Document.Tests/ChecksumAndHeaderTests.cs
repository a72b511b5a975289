using System;
using System.IO;
using System.Text;
using Xunit;

public class ChecksumAndHeaderTests
{
    [Fact]
    public void Adler32_ComputesTheChecksum_AndContinuesFromARunningValue()
    {
        byte[] data = Encoding.ASCII.GetBytes("Wikipedia");
        Assert.Equal(0x11E60398u, Adler32.Compute(data));
        Assert.Equal(1u, Adler32.Compute(new byte[0]));
        uint running = Adler32.Update(Adler32.Compute(data.AsSpan(0, 4)), data.AsSpan(4));
        Assert.Equal(0x11E60398u, running);
    }

    [Fact]
    public void ZlibHeader_WritesTheDefaultHeader_AndReadsItBack()
    {
        var stream = new MemoryStream();
        new ZlibHeader(8, 7, false, 2, 0u).Write(stream);
        Assert.Equal(new byte[] { 0x78, 0x9C }, stream.ToArray());

        stream.Position = 0;
        Assert.True(ZlibHeader.TryRead(stream, null, out ZlibHeader header, out int read));
        Assert.Equal(2, read);
        Assert.True(header.IsValid());
        Assert.Equal(32768, header.GetWindowSize());
        Assert.Equal(2, header.GetCompressionLevel());
    }

    [Fact]
    public void ZlibHeader_WithDictionary_IsValidWhenTheCheckBitsAreZero()
    {
        // 0x78 0x20 is already a multiple of 31, so FCHECK must be 0.
        var header = new ZlibHeader(dictionary: true, compressionLevel: 0, checksum: 0x01020304u);
        Assert.Equal(0x20, header.GetFlg());
        Assert.True(header.IsValid());

        var stream = new MemoryStream();
        header.Write(stream);
        stream.Position = 0;
        Assert.True(ZlibHeader.TryRead(stream, new byte[6], out ZlibHeader back, out int read));
        Assert.Equal(6, read);
        Assert.Equal(0x01020304u, back.GetDictionaryId());
    }

    [Fact]
    public void ZlibHeader_RefusesATruncatedOrForeignHeader()
    {
        Assert.False(ZlibHeader.TryRead(new MemoryStream(new byte[] { 0x78 }), null, out _, out int read));
        Assert.Equal(1, read);
        Assert.True(ZlibHeader.TryRead(new MemoryStream(new byte[] { 0x79, 0x9C }), null, out ZlibHeader other, out _));
        Assert.False(other.IsValid());
    }
}
