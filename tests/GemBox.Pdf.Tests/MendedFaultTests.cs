using System;
using System.Collections.Generic;
using System.Numerics;
using Xunit;

// Faults a review listed in 002's helpers, each of which a plain run showed.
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
}
