using System.Diagnostics;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents an entry in the PDF dictionary.
/// </summary>
internal readonly struct PdfDictionaryEntry
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfName Key { get; }

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <value>
	/// The value.
	/// </value>
	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public PdfBasicObject Value { get; }

	public PdfDictionaryEntry(PdfName key, PdfBasicObject value)
	{
		Key = key;
		Value = value;
	}

	/// <summary>
	/// The string key is encoded to UTF-8 through PdfName.Create, so each call builds a new,
	/// non-interned name.
	/// </summary>
	public PdfDictionaryEntry(string key, PdfBasicObject value) : this(PdfName.Create(key), value)
	{
	}

	public override string ToString()
	{
		// Key supplies the name text; the value contributes its debugger form, so this is meant
		// for diagnostics only.
		return Key + " " + Value.DebuggerDisplayValue;
	}
}
