/*
 * Wraps a font source with a style and three names computed once, in the invariant culture, at
 * construction. The culture-taking resolvers ask the source again on each call. Load reads one
 * font from a path or stream, and LoadAll reads each font of a collection.
 */
using System.Globalization;
using System.IO;

internal sealed partial class FontDescriptor3
{
	private readonly eqn inner;

	private readonly lbr fontStyle;

	private readonly string familyName;

	private readonly string faceName;

	private readonly string fullName;

	internal FontDescriptor3(eqn inner, Os2Table font, gew style)
	{
		this.inner = inner;
		// An OS/2 table decides bold and italic when present. Only without one is the gew style
		// consulted, and with neither the style stays Regular.
		fontStyle = ComputeStyle(font, style);
		familyName = ResolveFamilyName(CultureInfo.InvariantCulture);
		faceName = ResolveFaceName(CultureInfo.InvariantCulture);
		fullName = ResolveFullName(CultureInfo.InvariantCulture);
	}

	public lbr GetStyle()
	{
		return fontStyle;
	}

	public string GetFamilyName()
	{
		return familyName;
	}

	public string GetFaceName()
	{
		return faceName;
	}

	public string GetFullName()
	{
		return fullName;
	}

	public string ResolveFamilyName(CultureInfo culture)
	{
		return inner.axca(culture);
	}

	public string ResolveFaceName(CultureInfo culture)
	{
		return inner.axcb(culture);
	}

	public string ResolveFullName(CultureInfo culture)
	{
		return inner.axcc(culture);
	}

	public string ResolveName(CultureInfo culture, bar missingResourceKey)
	{
		return inner.axcd(culture, missingResourceKey);
	}

	public static FontDescriptor3 Load(string path)
	{
		Guard.rqa(path, StringTable.GetLabel(-535606908));
		using FileStream input = File.OpenRead(path);
		return Load(new OpenTypeReader((Stream)input));
	}

	public static FontDescriptor3 Load(Stream input)
	{
		Guard.NotNull<Stream>(input, StringTable.GetLabel(-535606754));
		return Load(new OpenTypeReader(input));
	}

	public static FontDescriptor3[] LoadAll(string path)
	{
		Guard.rqa(path, StringTable.GetLabel(-535606908));
		using FileStream stream = File.OpenRead(path);
		return LoadAll((Stream)stream);
	}

	public static FontDescriptor3[] LoadAll(Stream stream)
	{
		// Collection offsets are relative to where the stream stood on entry; e.g. start 100 and
		// offset 12 put the reader at 112.
		long position = stream.Position;
		nv header = nv.pzs(new ByteReader(stream, true));
		FontDescriptor3[] array = new FontDescriptor3[(int)header.pzn()];
		for (int i = 0; i < header.pzn(); i++)
		{
			// Each font is read from its own offset, so the order of entries in the header does
			// not matter.
			stream.Position = position + header.pzo()[i];
			OpenTypeReader input = new OpenTypeReader(stream);
			array[i] = Load(input);
		}
		return array;
	}

	private static lbr ComputeStyle(Os2Table font, gew style)
	{
		lbr result = lbr.Regular;
		if (font != null)
		{
			// Bold and italic are tested separately, so a font with both flags gets both style
			// bits.
			if ((font.GetFsSelection() & Os2Table.FsSelectionFlags.BOLD) == Os2Table.FsSelectionFlags.BOLD)
			{
				result |= lbr.Bold;
			}
			if ((font.GetFsSelection() & Os2Table.FsSelectionFlags.ITALIC) == Os2Table.FsSelectionFlags.ITALIC)
			{
				result |= lbr.Italic;
			}
		}
		else if (style != null)
		{
			if ((style.bgfl() & gew.gey.Bold) == gew.gey.Bold)
			{
				result |= lbr.Bold;
			}
			if ((style.bgfl() & gew.gey.Italic) == gew.gey.Italic)
			{
				result |= lbr.Italic;
			}
		}
		return result;
	}
}
