/*
 * Pairs a PdfName with an optional PdfCollection, which the one-argument constructor leaves null;
 * ToString gives the name's text, or an empty string when there is no name.
 */
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal readonly struct ColorValue3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName? name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfCollection? collection;

	internal ColorValue3(PdfName name, PdfCollection collection)
	{
		this.name = name;
		this.collection = collection;
	}

	internal ColorValue3(PdfName name)
	{
		this.name = name;
		collection = null;
	}

	public PdfName? GetName()
	{
		return name;
	}

	public PdfCollection? GetCollection()
	{
		return collection;
	}

	public override string ToString()
	{
		return GetName()?.ToString() ?? string.Empty;
	}
}
