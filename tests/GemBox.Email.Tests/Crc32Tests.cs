using System;
using System.IO;
using System.Text;
using Xunit;

public class Crc32Tests
{
    private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

    // The standard CRC-32 check value of "123456789" is 0xCBF43926.
    [Fact]
    public void StreamFoldsWrittenAndReadBytesIntoCrc32()
    {
        var target = new MemoryStream();
        using (var crc = new Crc32Stream(target))
        {
            crc.Write(Check, 0, Check.Length);
            Assert.Equal(0xCBF43926u, crc.GetCrcValue());
        }
        Assert.Equal(Check, target.ToArray());

        using (var crc = new Crc32Stream(new MemoryStream(Check), false))
        {
            var buffer = new byte[16];
            Assert.Equal(9, crc.Read(buffer, 0, buffer.Length));
            Assert.Equal(0xCBF43926u, crc.GetCrcValue());
        }
    }

    [Fact]
    public void ChecksumContinuesOverASplitBuffer()
    {
        var crc = new Crc32();

        int first = crc.ComputeChecksum(Check, 0, 4);

        Assert.Equal(crc.ComputeChecksum(Check, 0, 9), crc.ComputeChecksum(Check, 4, 5, (uint)first));
    }

    [Fact]
    public void CrcStreamRefusesToSeek()
    {
        using var crc = new Crc32Stream(new MemoryStream(Check));

        Assert.False(crc.CanSeek);
        Assert.Throws<NotSupportedException>(() => crc.Seek(0, SeekOrigin.Begin));
    }
}
