using System.Diagnostics;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a key/value pair of a PDF dictionary entry.
/// </summary>
public struct PdfDictionaryEntry
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDictionaryEntry"/> struct.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="value">The value.</param>
	public PdfDictionaryEntry(PdfName key, PdfBasicObject? value)
	{
		// As a struct, a default instance has both Key and Value null.
		Key = key;
		Value = value;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDictionaryEntry"/> struct.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="value">The value.</param>
	public PdfDictionaryEntry(string key, PdfBasicObject? value) : this(PdfName.Create(key), value)
	{
	}
	/// <summary>
	/// Gets the key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PdfName Key { get; }
	/// <summary>
	/// Gets the value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
	public readonly PdfBasicObject? Value { get; }
	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		// Expects both Key and Value to be set, since both are dereferenced here.
		return Key.ToString() + ResourceStrings.ResolveString(1898437289) + Value!.DebuggerDisplayValue;
	}
}
