using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

/// <summary>
/// Base class for optional content groups or membership dictionaries.
/// </summary>
abstract partial class FlaggedObject : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfContentMarkProperties markProperties;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool? visibility;

	/// <summary>
	/// Points the dictionary's State at this wrapper, linking the dictionary back to it.
	/// </summary>
	private protected FlaggedObject(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.State = this;
	}

	/// <summary>
	/// Only OCG and OCMD dictionaries are handled.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfObjectType[] supportedTypes = new PdfObjectType[] { PdfObjectType.OCG, PdfObjectType.OCMD };

	internal sealed override PdfDictionary GetDictionary()
	{
		return this.dictionary;
	}

	internal sealed override PdfBasicCollection Source
	{
		get
		{
			return this.dictionary;
		}
	}

	/// <summary>
	/// Retrieves the <see cref="FlaggedObject"/> related to the specified <see cref="PdfDictionary"/>, or null.
	/// </summary>
	/// <param name="dictionary"><see cref="PdfDictionary"/> for retrieving related <see cref="PdfObject"/>.</param>
	internal static FlaggedObject FromDictionary(PdfDictionary dictionary)
	{
		// A null dictionary yields null rather than an exception.
		if (dictionary == null)
			return null;

		FlaggedObject result;
		if (TryGetFlaggedObject(dictionary, out result))
			return result;

		return null;
	}

	/// <summary>
	/// Retrieves (and creates if missing) the marked content properties of this instance.
	/// </summary>
	internal PdfContentMarkProperties GetMarkProperties()
	{
		// Created on the first call and reused afterward.
		return this.markProperties ?? (this.markProperties = new PdfContentMarkProperties(this));
	}
}
