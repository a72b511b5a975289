/*
 * A typed view over a PDF dictionary holding an optional flag entry and an optional numeric entry.
 * The static constructor registers a factory so that dictionaries of this kind are wrapped by this
 * class. Each instance stores itself in its dictionary's State, and CreateEmpty wraps a new empty
 * dictionary. The setters write the default value as null, so a false flag or a zero number is
 * stored as no value at all. IsDefault reports whether both entries are at their defaults.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

internal sealed partial class PdfFormFieldSettings : GemBox.Pdf.PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor flagEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417265), PdfObjectType2.Name, 395, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor numberEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417209), PdfObjectType2.Name, 395, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly GemBox.Pdf.Objects.PdfName flagKey = GemBox.Pdf.Objects.PdfName.GetOrCreate(ResourceStrings.ResolveString(1898417265));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly GemBox.Pdf.Objects.PdfName flagValue = GemBox.Pdf.Objects.PdfName.GetOrCreate(ResourceStrings.ResolveString(1898418145));

	static PdfFormFieldSettings()
	{
		GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFormFieldSettings>(entry => new PdfFormFieldSettings(entry)));
	}

	private PdfFormFieldSettings(GemBox.Pdf.Objects.PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		// Links the dictionary back to this wrapper, so the dictionary and its typed view stay
		// paired.
		this.dictionary.State = this;
	}

	internal static PdfFormFieldSettings CreateEmpty()
	{
		return new PdfFormFieldSettings(GemBox.Pdf.Objects.PdfDictionary.Create());
	}

	internal override GemBox.Pdf.Objects.PdfBasicCollection Source {
		get {
			return this.dictionary;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override GemBox.Pdf.Objects.PdfDictionary GetDictionary()
	{
		return this.dictionary;
	}

	public void SetFlag(bool value)
	{
		// True stores the fixed name value; false passes null rather than any explicit false
		// value.
		this.dictionary.SetEntry(flagEntry, value ? flagValue : null);
	}

	public void SetNumber(double value)
	{
		// Zero passes null instead of creating a number object, so only nonzero values produce a
		// PdfNumber.
		this.dictionary.SetEntry(numberEntry, value == 0 ? null : GemBox.Pdf.Objects.PdfNumber.Create(value));
	}

	public bool IsDefault()
	{
		return !this.GetFlag() && this.GetNumber() == 0;
	}
}
