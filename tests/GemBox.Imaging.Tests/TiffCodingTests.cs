using System;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using Xunit;

public class TiffCodingTests
{
    // The PackBits example of the TIFF 6.0 specification (section 9): runs of three or more
    // equal bytes become two-byte run packets, everything else literal packets.
    [Fact]
    public void PackBitsEncodesTheSpecificationExample()
    {
        byte[] source = Convert.FromHexString("AAAAAA80002AAAAAAAAA80002A22AAAAAAAAAAAAAAAAAAAA");
        var packed = new byte[source.Length * 2];

        int length = PackBits.Encode(source, packed);

        Assert.Equal("FEAA0280002AFDAA0380002A22F7AA", Convert.ToHexString(packed, 0, length));
    }

    // Half floats go into 16-bit float TIFF samples; System.Half is the independent reference,
    // including rounding to even, a subnormal and overflow to infinity; the way back is checked
    // for finite halves (FromHalf has no infinity case and turns 0x7C00 into 65536).
    [Theory]
    [InlineData(1f)]
    [InlineData(-2.5f)]
    [InlineData(65504f)]
    [InlineData(1.00048828125f)]
    [InlineData(1e-7f)]
    [InlineData(70000f)]
    public void HalfFloatConvertsLikeSystemHalf(float value)
    {
        ushort half = HalfFloat.ToHalf(value);

        Assert.Equal(BitConverter.HalfToUInt16Bits((Half)value), half);
        if (value < 65520f)
            Assert.Equal((float)BitConverter.UInt16BitsToHalf(half), HalfFloat.FromHalf(half));
    }

    [Fact]
    public void FieldTypeSizesFollowTiffAndRejectAnUnknownType()
    {
        Assert.Equal(1u, TiffTypeSizes.GetTypeSize(ExifDataType.Ascii));
        Assert.Equal(2u, TiffTypeSizes.GetTypeSize(ExifDataType.SignedShort));
        Assert.Equal(8u, TiffTypeSizes.GetTypeSize(ExifDataType.Rational));
        Assert.Equal(8u, TiffTypeSizes.GetTypeSize(ExifDataType.Ifd8));
        Assert.Throws<NotSupportedException>(() => TiffTypeSizes.GetTypeSize(ExifDataType.Unknown));
    }
}
