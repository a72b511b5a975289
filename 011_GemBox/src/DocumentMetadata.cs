/*
 * Wraps a PDF dictionary that holds a required type name and an optional name entry. The static
 * constructor registers a factory with ObjectSource that wraps a given dictionary in this class,
 * and each wrapper stores itself on its dictionary's Object property, linking the two both ways.
 * ToString gives the type, followed by the name when one is set.
 */
using System;
using System.Diagnostics;

internal sealed partial class DocumentMetadata : ObjectBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName NameEntry;

	static DocumentMetadata()
	{
		NameEntry = new VersionedName(StringTable.Get(-1060962227), PdfObjectType.Name, 0, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
		ObjectSource.Register(PdfObjectFactory.ForDictionary<DocumentMetadata>(dictionary => new DocumentMetadata(dictionary)));
	}

	/// <summary>
	/// Setting Object links the dictionary back to this wrapper, so the wrapper can be reached from
	/// the native object.
	/// </summary>
	private DocumentMetadata(PdfDictionary pdfDictionary)
	{
		this.pdfDictionary = pdfDictionary;
		this.pdfDictionary.Object = this;
	}

	internal override ObjectSource Source => pdfDictionary;

	internal override PdfDictionary GetNativeObject() => pdfDictionary;

	internal static DocumentMetadata Create(string type)
	{
		// The dictionary is created with capacity 1, enough for the type entry set right after.
		var metadata = new DocumentMetadata(PdfDictionary.Create(1));
		metadata.SetType(type);
		return metadata;
	}

	public string GetTypeString() => pdfDictionary.GetValue(PdfDictionary.TypeKey).ToString();

	public void SetType(string type)
	{
		// Null and empty type strings are both rejected, so a dictionary created through Create
		// always gets a non-empty type.
		if (string.IsNullOrEmpty(type))
			throw new ArgumentNullException(StringTable.Get(-1061135762), StringTable.Get(-1060905054));

		pdfDictionary.SetValue(PdfDictionary.TypeKey, BinarySequence.Parse(type));
	}

	public string? Name
	{
		get => pdfDictionary.GetValue(NameEntry)?.ToString();
		// Null is passed straight to SetValue rather than parsed; any other string is parsed into
		// a BinarySequence first.
		set => pdfDictionary.SetValue(NameEntry, value != null ? BinarySequence.Parse(value) : null);
	}

	public override string ToString()
	{
		var result = GetTypeString();
		var name = Name;
		// The separator and name are appended only when the name is non-empty, so a nameless
		// object prints as its type alone.
		if (!string.IsNullOrEmpty(name))
			result = result + StringTable.Get(-1060707010) + name;

		return result;
	}
}
