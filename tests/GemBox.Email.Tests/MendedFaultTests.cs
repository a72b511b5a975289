using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class MendedFaultTests
{
    // A TXT record holds length-prefixed strings; the text is the strings without their prefixes.
    [Fact]
    public void TxtRecordDropsLengthPrefixes()
    {
        byte[] record =
        {
            1, (byte)'t', 0,        // name "t"
            0, 16, 0, 1,            // TXT, IN
            0, 0, 1, 0,             // TTL
            0, 12,                  // data length
            5, (byte)'h', (byte)'e', (byte)'l', (byte)'l', (byte)'o',
            5, (byte)'w', (byte)'o', (byte)'r', (byte)'l', (byte)'d',
        };
        int offset = 0;

        ResourceRecord parsed = ResourceRecord.Read(record, ref offset, false);

        Assert.Equal(DnsRecordType.TXT, parsed.Type());
        Assert.Equal("helloworld", (string)parsed.Data());
        Assert.Equal(record.Length, offset);
    }

    // In an mbox body a From line is stored as ">From "; reading gives back the line without '>'.
    [Fact]
    public void MboxReaderUnquotesFromLine()
    {
        using var reader = new MboxFromReader(new StringCharReader("Hi\n>From me\n>Fro\n"), false);
        var text = new StringBuilder();
        do
            text.Append((char)reader.GetSecondaryCode());
        while (reader.Advance());

        Assert.Equal("Hi\nFrom me\n>Fro\n", text.ToString());
    }

    // A reader limited to as many characters as its source holds ends there without an error.
    [Fact]
    public void LimitedReaderEndsAtASourceOfExactlyTheLimit()
    {
        using var reader = new LimitedReader(new StringCharReader("abc"), false, 3);
        var text = new StringBuilder();
        do
            text.Append((char)reader.GetSecondaryCode());
        while (reader.Advance());

        Assert.Equal("abc", text.ToString());
    }

    // A byte search finds a match that overlaps a partial match just before it.
    [Fact]
    public void BytePatternSearchFindsMatchOverlappingAPartialOne()
    {
        Assert.Equal(1, CommonUtilities.FindBytePattern(Encoding.ASCII.GetBytes("---abc"), 0, 6, Encoding.ASCII.GetBytes("--abc")));
    }

    // A backward search that goes past the first window finds a match at its place in the stream.
    [Fact]
    public void BackwardSearchFindsMatchInEarlierWindow()
    {
        byte[] data = Encoding.ASCII.GetBytes("xxxxxxxxxxABCxxxxxxxxxxxxxxxxxxxxxxxxxxx");
        var stream = new MemoryStream(data);
        stream.Position = data.Length;

        Match match = stream.FindMatch(new Regex("ABC", RegexOptions.RightToLeft), 3, 1000, 8, out long position);

        Assert.True(match.Success);
        Assert.Equal(10, position);
    }

    // A stream that can't seek is read through a cache; a second read goes on from the source and
    // writes nothing back to it.
    [Fact]
    public void CachedReadOfForwardOnlyStreamLeavesSourceAlone()
    {
        var source = new MemoryStream(Encoding.ASCII.GetBytes("0123456789"));
        Stream stream = new ForwardOnlyStream(source).AsSeekable();
        var buffer = new byte[4];

        stream.Read(buffer, 0, 4);
        stream.Read(buffer, 0, 4);

        Assert.Equal("4567", Encoding.ASCII.GetString(buffer));
        Assert.Equal("0123456789", Encoding.ASCII.GetString(source.ToArray()));
    }

    private sealed class ForwardOnlyStream : Stream
    {
        private readonly Stream inner;
        public ForwardOnlyStream(Stream inner) => this.inner = inner;
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
    }
}
