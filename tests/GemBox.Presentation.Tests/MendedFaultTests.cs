using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Xunit;

public class MendedFaultTests
{
	[Fact]
	public void IntegerFormatter_UppercaseRomanAndDecimal()
	{
		Assert.Equal("MCMXCIV", IntegerFormatter.FormatInteger(1994, "I", "0"));
		Assert.Equal("dccc", IntegerFormatter.FormatInteger(800, "i", "0"));
		Assert.Equal("7", IntegerFormatter.FormatInteger(7, "1", "0"));
	}

	[Fact]
	public void Polyline_SimplifyKeepsClosedShape()
	{
		var square = new List<Vector2> { new(0, 0), new(4, 0), new(4, 4), new(0, 4), new(0, 0) };

		// First and last point coincide, so the chord has zero length; the corners are far from it.
		Assert.Equal(square, PolylineHelper.Simplify(square, 0.5f));
	}

	[Fact]
	public void EcBinaryReader_ReadBytesFromStreamThatReturnsFewerBytes()
	{
		var stream = new OneByteStream(new byte[] { 3, 10, 20, 30 });

		Assert.Equal(new byte[] { 10, 20, 30 }, stream.ReadBytes());
	}

	// A stream that hands out at most one byte a read, as network streams may.
	private sealed class OneByteStream : MemoryStream
	{
		public OneByteStream(byte[] data) : base(data) { }

		public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
	}
}
