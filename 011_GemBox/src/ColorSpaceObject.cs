/*
 * Reads a colour specification for an image from the base class's byte stream at construction. The
 * first byte selects the kind. Kind 1 maps an enumerated code to a supported colour space, or logs
 * and marks it Unknown. Kind 2 copies an embedded ICC profile. Any other first byte throws arb.
 * The getters only return what the constructor stored.
 */
using System;
using System.Text;

internal sealed class ColorSpaceObject : ijj
{
	hbn.hbp colorType;
	hbn.hbo csType;
	byte[] csDictionary;

	public ColorSpaceObject(IByteStream stream, int startPosition) : base(stream, startPosition)
	{
		InitializeColorSpace();
	}

	/// <summary>
	/// Assigns the static ijj.btxl field once, before this class is first used.
	/// </summary>
	static ColorSpaceObject()
	{
		ijj.btxl = 1668246642;
	}

	public hbn.hbo GetSpaceKind()
	{
		return csType;
	}

	public hbn.hbp GetColorSpace()
	{
		return colorType;
	}

	public string GetColorSpaceName()
	{
		return colorType.ToString();
	}

	public string GetSpaceKindName()
	{
		return csType.ToString();
	}

	/// <summary>
	/// This is null for the enumerated kind, since only the kind-2 path allocates it.
	/// </summary>
	public byte[] GetIccProfile()
	{
		return csDictionary;
	}

	void InitializeColorSpace()
	{
		var bm = new byte[0x100];
		btxn.SetPosition(btxq);

		//  Read first 11 bytes
		btxn.WriteBytes(bm, 0, 11);

		// bm[0] selects the kind, and ByteReader.tbf at offset 3 supplies either the enumerated
		// code or the profile length.
		switch (bm[0])
		{
			case 1:
			{
				csType = hbn.hbo.ENUMERATED;

				int cType = ByteReader.tbf(bm, 3);

				switch (cType)
				{
					// Only codes 16, 17, 18 and 20 are supported. Every other code, listed or not,
					// logs at level 2 and leaves colorType as Unknown without throwing.
					case 16:
						colorType = hbn.hbp.sRGB;
						break;
					case 17:
						colorType = hbn.hbp.GreyScale;
						break;
					case 18:
						colorType = hbn.hbp.sYCC;
						break;
					case 20:
						colorType = hbn.hbp.esRGB;
						break;
					case 3:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_CMYK not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 4:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_XYZ not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 9:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_MONO_INTERLEAVED not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 11:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_CMYK_INTERLEAVED not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 12:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_MONO_INTERLEAVED_ALPHA not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 13:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_RGB_INTERLEAVED_ALPHA not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 14:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_RGB_ALPHA not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 15:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_CMYK_ALPHA not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 19:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_LAB not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 21:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_MONO_INTERLEAVED_64 not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 22:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_RGB_INTERLEAVED_64 not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 23:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_MONO_INTERLEAVED_ALPHA_64 not supported");
						colorType = hbn.hbp.Unknown;
						break;
					case 24:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():PDFCOLOR_SPACE_RGB_INTERLEAVED_ALPHA_64 not supported");
						colorType = hbn.hbp.Unknown;
						break;
					default:
						ijr.buab().__n77ba920f0558f9c0c585fee0(2, "PDFColorSpaceSeparation.cs:InitializeColorSpace():Color model: " + cType + " not found");
						colorType = hbn.hbp.Unknown;
						break;
				}

				break;
			}
			case 2:
			{
				csType = hbn.hbo.ICC_PROFILED;

				int profileLength = ByteReader.tbf(bm, 3);
				// A negative length throws before any allocation. A length of zero gives an empty
				// profile array.
				if (profileLength < 0)
					throw new arb("Invalid ICC profile length: " + profileLength + " instance: " + this);
				csDictionary = new byte[profileLength];

				// After the 11-byte header read, the position is reset to three bytes past the
				// start, and profileLength bytes are copied from there into csDictionary.
				btxn.SetPosition(btxq + 3);
				btxn.WriteBytes(csDictionary, 0, profileLength);
				break;
			}
			// An unrecognised kind byte throws, so a constructed object always holds kind 1 or
			// kind 2.
			default:
				throw new arb("Unexpected color space type: " + bm[0] + " instance: " + this);
		}
	}

	public override string ToString()
	{
		var sb = new StringBuilder("[ PDFColorSpaceSeparation");
		sb.Append(" : colorSpaceType : ")
			.Append(Convert.ToString(csType))
			.Append(StringTable.bvwc(-1060706604));
		sb.Append(" : colorType : ").Append(Convert.ToString(colorType)).Append(']');
		return sb.ToString();
	}
}
