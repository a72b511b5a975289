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

	[Fact]
	public void SpanReader_FixedPointWithHighFractionBit()
	{
		var reader = new SpanReader(new byte[] { 0x00, 0x01, 0x80, 0x00 });

		Assert.Equal(1.5f, reader.ReadFixed16Dot16());
	}

	[Fact]
	public void StreamUtil_DecompressFromStreamThatReturnsFewerBytes()
	{
		// The compressed container example of MS-OVBA 3.2.1.
		var compressed = new byte[] { 0x01, 0x19, 0xB0, 0x00, 0x61, 0x62, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x00, 0x69, 0x6A, 0x6B, 0x6C, 0x6D, 0x6E, 0x6F, 0x70, 0x00, 0x71, 0x72, 0x73, 0x74, 0x75, 0x76, 0x2E };

		var decompressed = StreamUtil.Decompress(new OneByteStream(compressed));

		Assert.Equal("abcdefghijklmnopqrstuv.", System.Text.Encoding.ASCII.GetString(decompressed.ToArray()));
	}

	// A stream that hands out at most one byte a read, as network streams may.
	private sealed class OneByteStream : MemoryStream
	{
		public OneByteStream(byte[] data) : base(data) { }

		public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 1));
	}
}
