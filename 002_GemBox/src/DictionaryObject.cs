/*
 * Wraps a PdfDictionary as a referenceable node bound to an IndirectObjectTable, and serves that
 * dictionary as the trailer through IPdfObjectSource. One constructor takes an existing dictionary
 * and registers it as the table's trailer. The other creates an empty dictionary and a new table
 * over the cross-reference source, which is cast to XrefSection. The object number stays -1 until
 * SetObjectNumber is called. GetOffset returns null, and the encrypt, info and array getters
 * return null.
 */
using System.Diagnostics;

using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed partial class DictionaryObject : PdfBasicNode, IPdfObjectSource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IndirectObjectTable table;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int objectNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor valueEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149766), PdfObjectType2.Dictionary, 466, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	internal DictionaryObject(PdfDictionary dictionary, IndirectObjectTable table)
	{
		// -1 means no object number has been assigned yet.
		objectNumber = -1;
		this.dictionary = dictionary;
		// Links the dictionary back to this wrapper before the table is told about it.
		this.dictionary.State = this;
		this.table = table;
		this.table.SetTrailer(this.dictionary);
	}

	internal DictionaryObject(CrossReferenceSource source)
	{
		objectNumber = -1;
		dictionary = PdfDictionary.Create();
		dictionary.State = this;
		table = new IndirectObjectTable((XrefSection)source, dictionary, false);
	}

	internal override PdfBasicCollection Source => dictionary;

	internal override PdfDictionary GetBaseDictionary() => dictionary;

	private protected override bool CanBeReferenced() => true;

	internal override IndirectObjectTable GetReference() => table;

	/// <summary>
	/// Reads the entry described by valueEntry and casts it to a dictionary.
	/// </summary>
	public PdfDictionary GetDictionary() => (PdfDictionary)dictionary.GetEntry(valueEntry);

	internal void SetDictionaryValue(PdfDictionary value)
	{
		dictionary.SetEntry(valueEntry, value);
	}

	internal void SetObjectNumber(int value)
	{
		objectNumber = value;
	}

	internal override void Release()
	{
		dictionary.SetChildrenShallow();
	}

	public override string ToString()
	{
		return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898149817), new object[] { GetDictionary().GetIndirect().Id });
	}

	int IPdfObjectSource.GetObjectNumber() => objectNumber;

	long? IPdfObjectSource.GetOffset() => null;

	PdfDictionary IPdfObjectSource.GetEncryptDictionary() => null!;

	PdfDictionary IPdfObjectSource.GetInfoDictionary() => null!;

	PdfArray IPdfObjectSource.GetArray() => null!;

	PdfDictionary IPdfObjectSource.GetTrailerDictionary() => dictionary;

	IndirectObjectTable IPdfObjectSource.GetReference() => table;

	void IPdfObjectSource.Release()
	{
		Release();
	}
}
