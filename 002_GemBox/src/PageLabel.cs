/*
 * Wraps a PDF dictionary as a page label and exposes its type, numbering style, prefix and start
 * value through entry descriptors. The static constructor registers a factory so
 * PdfBasicCollection can build a PageLabel from a dictionary. The constructor points the
 * dictionary's State back to the wrapper. Style names are mapped to NumberingFormat in both
 * directions by comparing against the same resource strings, and an absent or unrecognized style
 * reads as NumberingFormat.None.
 */
using System.Diagnostics;

using GemBox.Pdf;
using GemBox.Pdf.Objects;

#nullable enable

internal sealed partial class PageLabel : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor typeKey = new(ResourceStrings.ResolveString(1898305750), PdfObjectType2.Name, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor styleKey = new(ResourceStrings.ResolveString(1898417265), PdfObjectType2.Name, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor prefixKey = new(ResourceStrings.ResolveString(1898417217), PdfObjectType2.String, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor numberKey = new(ResourceStrings.ResolveString(1898105461), PdfObjectType2.Number, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	static PageLabel()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PageLabel>(static dictionary => new PageLabel(dictionary)));
	}

	private PageLabel(PdfDictionary source)
	{
		this.source = source;
		this.source.State = this;
	}

	internal override PdfBasicCollection Source => source;

	internal override PdfDictionary GetDictionary() => source;

	/// <summary>
	/// Creates a label backed by a new, empty dictionary.
	/// </summary>
	public static PageLabel Create() => new(PdfDictionary.Create());

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? TypeName => ((PdfName?)source?.GetEntry(typeKey))?.ToString();

	/// <summary>
	/// Names are compared in a fixed order; an absent entry or any name outside the five listed
	/// returns None.
	/// </summary>
	public NumberingFormat GetNumberingStyle()
	{
		var name = ((PdfName?)source?.GetEntry(styleKey))?.ToString();

		if (name == ResourceStrings.ResolveString(1898417177))
			return NumberingFormat.DecimalArabic;
		if (name == ResourceStrings.ResolveString(1898421578))
			return NumberingFormat.UppercaseRoman;
		if (name == ResourceStrings.ResolveString(1898438987))
			return NumberingFormat.LowercaseRoman;
		if (name == ResourceStrings.ResolveString(1898418153))
			return NumberingFormat.UppercaseLetter;
		if (name == ResourceStrings.ResolveString(1898417417))
			return NumberingFormat.LowercaseLetter;

		return NumberingFormat.None;
	}

	public void SetNumberingStyle(NumberingFormat value)
	{
		// NumberingFormat.None or any unlisted value passes null to SetEntry instead of a name.
		source.SetEntry(styleKey, value switch
		{
			NumberingFormat.DecimalArabic => PdfName.Create(ResourceStrings.ResolveString(1898417177)),
			NumberingFormat.UppercaseRoman => PdfName.Create(ResourceStrings.ResolveString(1898421578)),
			NumberingFormat.LowercaseRoman => PdfName.Create(ResourceStrings.ResolveString(1898438987)),
			NumberingFormat.UppercaseLetter => PdfName.Create(ResourceStrings.ResolveString(1898418153)),
			NumberingFormat.LowercaseLetter => PdfName.Create(ResourceStrings.ResolveString(1898417417)),
			_ => null,
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? Prefix
	{
		get => ((PdfString?)source?.GetEntry(prefixKey))?.ToString();
		set => source.SetEntry(prefixKey, PdfString.Create(value));
	}

	/// <summary>
	/// A missing number entry reads as 1.
	/// </summary>
	public int GetStartValue() => ((PdfInteger?)source?.GetEntry(numberKey))?.Value ?? 1;

	/// <summary>
	/// A value of 1 is stored as null rather than as an integer, so the value reported for a
	/// missing entry is never written explicitly.
	/// </summary>
	public void SetStartValue(int value) => source.SetEntry(numberKey, value == 1 ? null : PdfInteger.Create(value));
}
