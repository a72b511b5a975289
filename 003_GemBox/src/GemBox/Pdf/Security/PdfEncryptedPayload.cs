/*
 * Wraps a PDF dictionary whose Subtype entry names a cryptographic filter and whose optional
 * Version entry names its version. The static constructor registers a factory that wraps such
 * dictionaries in this type, and each instance sets itself as its dictionary's attached object.
 * Create builds a new dictionary and sets the filter name.
 */
namespace GemBox.Pdf.Security;

using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

internal sealed class PdfEncryptedPayload : PdfObject
{
	#region Static fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo VersionEntryInfo;

	#endregion

	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDictionary dictionary;

	#endregion

	#region Constructors

	/// <summary>
	/// Runs once before first use, so the Version entry info exists and the factory is registered
	/// before any instance is created.
	/// </summary>
	static PdfEncryptedPayload()
	{
		VersionEntryInfo = new PdfDictionaryEntryInfo("Version", PdfValueTypes.Name, 0u, PdfVersion.PDF_1_0);

		PdfBasicCollection.RegisterAttachedObjectFactory(
			PdfObjectFactory.FromDictionary<PdfEncryptedPayload>(dictionary => new PdfEncryptedPayload(dictionary))
		);
	}

	private PdfEncryptedPayload(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.AttachedObject = this;
	}

	#endregion

	#region Properties

	internal override PdfBasicCollection Source => this.dictionary;
	internal override PdfDictionary Dictionary => this.dictionary;

	#endregion

	#region Factory

	internal static PdfEncryptedPayload Create(string cryptographicFilterName)
	{
		return new PdfEncryptedPayload(PdfDictionary.Create(1))
		{
			CryptographicFilterName = cryptographicFilterName
		};
	}

	#endregion

	#region Public properties

	public string CryptographicFilterName
	{
		get => this.dictionary[PdfDictionary.SubtypeEntryInfo].ToString();
		// A null or empty name throws instead of storing an empty name, so Subtype is always set
		// once assigned.
		set => this.dictionary[PdfDictionary.SubtypeEntryInfo] = !string.IsNullOrEmpty(value) ? PdfName.Create(value) : throw new ArgumentNullException(nameof(value), "Argument cannot be null or empty.");
	}

	public string CryptographicFilterVersion
	{
		get => this.dictionary[VersionEntryInfo]?.ToString();
		// Assigning null stores null in the Version entry rather than an empty name.
		set => this.dictionary[VersionEntryInfo] = value != null ? PdfName.Create(value) : null;
	}

	#endregion

	#region Methods

	public override string ToString()
	{
		var s = this.CryptographicFilterName;
		var v = this.CryptographicFilterVersion;

		// The version is appended after a space only when non-empty; for example, name X with
		// version 2 gives "X 2", while no version gives just "X".
		if (!String.IsNullOrEmpty(v))
			s += " " + v;

		return s;
	}

	#endregion
}
