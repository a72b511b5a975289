using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using Xunit;

// Faults in 002's helpers, each of which a plain run showed.
public class MendedFaultTests
{
    private sealed class Tracked : IDisposable
    {
        public int DisposeCount;
        public void Dispose() => DisposeCount++;
    }

    // A value shorter than the field used to throw (negative offset); it is left-padded with zeros.
    [Fact]
    public void ShortValueIsLeftPaddedToTheFieldLength()
    {
        Assert.Equal("AAAAAQ", BigIntegerBytes.ToEncodedBytes(BigInteger.One, 4));
    }

    // The value just created was disposed by the compaction it triggered and still handed back.
    [Fact]
    public void BoundedCacheDoesNotHandBackAValueItJustDisposed()
    {
        var cache = new BoundedCache<string, Tracked>(1, 0, 1, 4, null, null);
        Assert.Equal(0, cache.GetOrAdd("a", _ => new Tracked()).DisposeCount);
        Assert.Equal(0, cache.GetOrAdd("b", _ => new Tracked()).DisposeCount);
    }

    // default(DashPattern) holds no array; WithOffset read its Length.
    [Fact]
    public void DefaultDashPatternTakesAnOffset()
    {
        var pattern = default(DashPattern).WithOffset(2.5);
        Assert.Equal(0, pattern.DashCount());
        Assert.Equal(2.5, pattern.GetOffset());
    }

    // An array's enumerator throws when Current is read before the first MoveNext.
    [Fact]
    public void DisposingEnumerableOverAnArrayDisposesEachItemOnce()
    {
        var items = new[] { new Tracked(), new Tracked() };
        int seen = 0;
        foreach (var item in new DisposingEnumerable<Tracked>(items))
            seen++;
        Assert.Equal(2, seen);
        Assert.All(items, item => Assert.Equal(1, item.DisposeCount));
    }

    // The source range was checked against the internal buffer, so data longer than it was refused.
    [Fact]
    public void ByteBufferTakesDataLongerThanItsBuffer()
    {
        var buffer = new ByteBuffer3(new byte[] { 1, 2 });
        buffer.Write(new byte[] { 3, 4, 5, 6 }, 0, 4);
        var read = new List<int>();
        int b;
        while ((b = buffer.TryReadByte()) != -1)
            read.Add(b);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, read);
    }

    // A half with exponent field 31 got float exponent 143: infinity became 65536 and NaN a finite number.
    [Fact]
    public void HalfInfinityAndNaNStayInfinityAndNaN()
    {
        Assert.Equal(float.PositiveInfinity, HalfFloatConverter.ConvertToSingle(0x7C00));
        Assert.Equal(float.NegativeInfinity, HalfFloatConverter.ConvertToSingle(0xFC00));
        Assert.True(float.IsNaN(HalfFloatConverter.ConvertToSingle(0x7E00)));
    }

    // Math.Abs(short) throws on -32768.
    [Fact]
    public void LevelMeterTakesTheLowestSample()
    {
        var meter = new LevelMeter();
        meter.UpdatePeak(new short[] { 0, short.MinValue, 0, 0, 0 });
        Assert.Equal(32768, meter.GetPeakLevel());
    }

    // Insert on an empty list asked for zero room and then wrote past the end; Sort left a list on a
    // caller's span unsorted.
    [Fact]
    public void PooledListInsertsIntoAnEmptyListAndSortsACallerSpan()
    {
        var list = default(PooledList2<int>);
        list.Insert(0, 5);
        Assert.Equal(new[] { 5 }, list.AsSpan().ToArray());
        list.Release();

        var data = new[] { 3, 1, 2 };
        var onSpan = new PooledList2<int>(data, PooledList2<int>.BufferMode.UseAsReferenceData);
        onSpan.Sort(null);
        Assert.Equal(new[] { 1, 2, 3 }, data);
    }

    private sealed class TrickleStream : MemoryStream
    {
        public TrickleStream(byte[] data) : base(data) { }
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
        public override int Read(Span<byte> buffer) => base.Read(buffer[..Math.Min(buffer.Length, 1)]);
    }

    // A stream that hands out fewer bytes than asked left zeros: the string was cut and the bytes lost.
    [Fact]
    public void StringsAndBlocksAreReadWholeFromAStreamThatTricklesBytes()
    {
        var stream = new TrickleStream(Encoding.ASCII.GetBytes("ABCDEFG"));
        Assert.Equal("ABCD", StreamExtensions5.ReadAsciiString(stream, 4));
        Assert.Equal(new byte[] { 0x45, 0x46, 0x47 }, StreamExtensions5.ReadBytes(stream, 3));
    }

    private sealed class BytesSource : StreamSource
    {
        internal override Uri GetUri() => null;
        internal override string GetName() => "bytes";
        internal override DateTime GetLastModified() => default;
        internal override Stream OpenStream() => new MemoryStream(new byte[] { 7 });
    }

    // Turning caching off disposed the cached stream but kept it, so the next open rewound a disposed stream.
    [Fact]
    public void WrappedSourceOpensAgainAfterCachingIsTurnedOff()
    {
        var source = StreamWrapper.Wrap(new BytesSource());
        source.OpenStream();
        source.SetCompressed(false);
        Assert.False(source.IsCompressed());
        Assert.Equal(7, source.OpenStream().ReadByte());
    }
}
