/*
 * Describes one font face: a style built from bold and italic flags, plus family, full and
 * PostScript names. Name lookups are forwarded to the FontSource2. The static factories open a
 * path or stream and build the descriptor through FromFontFile. The collection variants first read
 * a header of entry offsets, then build one descriptor per entry.
 */
using System.Globalization;

#nullable disable
internal sealed partial class FontDescriptor
{
	private readonly FontSource2 source;
	private readonly FontStyle3 style;
	private readonly string familyName;
	private readonly string fullName;
	private readonly string postScriptName;

	/// <summary>
	/// The three names are resolved once with the invariant culture, so their getters return fixed
	/// values. Culture-specific names are fetched anew on every call.
	/// </summary>
	internal FontDescriptor(FontSource2 info, FontDefinition style, FontAttributes textAttributes)
	{
		this.source = info;
		this.style = GetWeightStyle(style, textAttributes);
		this.familyName = this.GetLocalizedFamilyName(CultureInfo.InvariantCulture);
		this.fullName = this.GetLocalizedFullName(CultureInfo.InvariantCulture);
		this.postScriptName = this.GetLocalizedPostScriptName(CultureInfo.InvariantCulture);
	}

	public FontStyle3 GetStyle()
	{
		return this.style;
	}

	public string GetFamilyName()
	{
		return this.familyName;
	}

	public string GetFullName()
	{
		return this.fullName;
	}

	public string GetPostScriptName()
	{
		return this.postScriptName;
	}

	public string GetLocalizedFamilyName(CultureInfo culture)
	{
		return this.source.bjqh(culture);
	}

	public string GetLocalizedFullName(CultureInfo culture)
	{
		return this.source.bjqi(culture);
	}

	public string GetLocalizedPostScriptName(CultureInfo culture)
	{
		return this.source.bjqj(culture);
	}

	public string GetLocalizedName(CultureInfo culture, jb preference)
	{
		return this.source.bjqk(culture, preference);
	}

	public static FontDescriptor FromFile(string path)
	{
		Guard2.RequireNotBlank(path, ResourceStrings.ResolveString(1898438979));
		// The file is closed as soon as FromFontFile returns.
		using (var fileStream = System.IO.File.OpenRead(path))
		{
			return FromFontFile(new FontFile2(fileStream));
		}
	}

	public static FontDescriptor FromStream(System.IO.Stream stream)
	{
		Guard2.RequireNotNull<System.IO.Stream>(stream, ResourceStrings.ResolveString(1898439893));
		return FromFontFile(new FontFile2(stream));
	}

	public static FontDescriptor[] FromFileCollection(string path)
	{
		Guard2.RequireNotBlank(path, ResourceStrings.ResolveString(1898438979));
		using (var stream = System.IO.File.OpenRead(path))
		{
			return FromStreamCollection(stream);
		}
	}

	public static FontDescriptor[] FromStreamCollection(System.IO.Stream stream)
	{
		// Entry offsets are relative to the collection's starting position, not to the start of
		// the stream. For example, a start of 100 and an entry offset of 12 place that face at
		// position 112.
		long start = stream.Position;
		var ttcInfo = VersionedTableHeader.ReadHeader(new ByteReader(stream, true));
		var infos = new FontDescriptor[ttcInfo.GetEntryCount()];
		// Each iteration seeks before building a FontFile2, so the stream position left by the
		// previous entry doesn't matter.
		for (int i = 0; i < (long)ttcInfo.GetEntryCount(); i++)
		{
			stream.Position = start + ttcInfo.GetEntries()[i];
			FontFile2 fiStream = new FontFile2(stream);
			infos[i] = FromFontFile(fiStream);
		}
		return infos;
	}

	/// <summary>
	/// A non-null style takes precedence, and textAttributes is checked only when style is null. If
	/// both are null, the result is Regular. Bold and italic flags are combined, so both set gives
	/// Bold | Italic.
	/// </summary>
	private static FontStyle3 GetWeightStyle(FontDefinition style, FontAttributes textAttributes)
	{
		var weightStyle = FontStyle3.Regular;
		if (style != null)
		{
			if ((style.aoqk() & FontDefinition.eck.BOLD) == FontDefinition.eck.BOLD)
			{
				weightStyle |= FontStyle3.Bold;
			}
			if ((style.aoqk() & FontDefinition.eck.ITALIC) == FontDefinition.eck.ITALIC)
			{
				weightStyle |= FontStyle3.Italic;
			}
		}
		else if (textAttributes != null)
		{
			if ((textAttributes.vvr() & (FontAttributes.ayg.Bold)) == FontAttributes.ayg.Bold)
			{
				weightStyle |= FontStyle3.Bold;
			}
			if ((textAttributes.vvr() & (FontAttributes.ayg.Italic)) == FontAttributes.ayg.Italic)
			{
				weightStyle |= FontStyle3.Italic;
			}
		}
		return weightStyle;
	}
}
#nullable restore
