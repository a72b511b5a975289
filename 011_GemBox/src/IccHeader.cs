/*
 * Reads the first 21 unsigned 32-bit words (84 bytes) of an ICC colour profile and maps its data
 * colour space signature to a ColorModel. The words are read in file order, so each field's index
 * matches its position in the profile. Only the fifth word, ColorSpaceSignature, is interpreted,
 * by GetColorSpace.
 */
using System.Diagnostics;
using System.IO;

#pragma warning disable MA0048

internal readonly struct IccHeader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word3;

	// Data colour space signature.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint ColorSpaceSignature;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word5;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word6;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word7;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word8;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word9;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word10;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word11;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word12;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word13;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word14;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word15;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word16;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word17;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word18;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word19;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly uint Word20;

	public IccHeader(byte[] profile)
	{
		// Read ICC profile.
		using var contents = new MemoryStream(profile);
		// Field order must follow the byte order because each ReadUInt32 advances the stream by
		// four bytes. ColorSpaceSignature therefore comes from bytes 16 to 19. The using
		// declaration disposes the stream when the constructor ends.
		this.Word0 = BinaryIO.ReadUInt32(contents);
		this.Word1 = BinaryIO.ReadUInt32(contents);
		this.Word2 = BinaryIO.ReadUInt32(contents);
		this.Word3 = BinaryIO.ReadUInt32(contents);
		this.ColorSpaceSignature = BinaryIO.ReadUInt32(contents);
		this.Word5 = BinaryIO.ReadUInt32(contents);
		this.Word6 = BinaryIO.ReadUInt32(contents);
		this.Word7 = BinaryIO.ReadUInt32(contents);
		this.Word8 = BinaryIO.ReadUInt32(contents);
		this.Word9 = BinaryIO.ReadUInt32(contents);
		this.Word10 = BinaryIO.ReadUInt32(contents);
		this.Word11 = BinaryIO.ReadUInt32(contents);
		this.Word12 = BinaryIO.ReadUInt32(contents);
		this.Word13 = BinaryIO.ReadUInt32(contents);
		this.Word14 = BinaryIO.ReadUInt32(contents);
		this.Word15 = BinaryIO.ReadUInt32(contents);
		this.Word16 = BinaryIO.ReadUInt32(contents);
		this.Word17 = BinaryIO.ReadUInt32(contents);
		this.Word18 = BinaryIO.ReadUInt32(contents);
		this.Word19 = BinaryIO.ReadUInt32(contents);
		this.Word20 = BinaryIO.ReadUInt32(contents);
	}

	public ColorModel GetColorSpace()
	{
		// The whole 32-bit value as read is compared against the three signatures mapped to gray,
		// RGB and CMYK.
		switch (this.ColorSpaceSignature)
		{
			case 0x47524159: return ColorModel.Gray;
			case 0x52474220: return ColorModel.Rgb;
			case 0x434D594B: return ColorModel.Cmyk;
		}

		// Any other signature yields -1 cast to ColorModel, marking an unrecognised colour space.
		return (ColorModel)(-1);
	}
}
