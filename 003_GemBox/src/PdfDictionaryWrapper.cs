/*
 * Wraps a PDF dictionary to expose its Type and Name entries as strings. The static constructor
 * defines the optional Name key and registers a factory with ObjectCollectionBase, so dictionaries
 * can be turned into wrappers. Each wrapper makes itself the Parent of the dictionary it holds.
 */
using System;
using System.Diagnostics;

internal sealed class PdfDictionaryWrapper : EncodingBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor NameKey;

	static PdfDictionaryWrapper()
	{
		NameKey = new ValueDescriptor(StringTable.GetLabel(-535459473), ObjectType.Name, 0, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		ObjectCollectionBase.RegisterHelper(ControlFactories.Create<PdfDictionaryWrapper>(new Func<PdfDictionary2, PdfDictionaryWrapper>(source => new PdfDictionaryWrapper(source))));
	}

	private PdfDictionaryWrapper(PdfDictionary2 source)
	{
		this.dictionary = source;
		// The source is kept by reference, not copied, so edits through the wrapper change the
		// same dictionary whose Parent is set here.
		dictionary.Parent = this;
	}

	internal override ObjectCollectionBase Source
	{
		get { return dictionary; }
	}

	internal override PdfDictionary2 Dictionary()
	{
		return dictionary;
	}

	internal static PdfDictionaryWrapper FromName(string type)
	{
		// A new dictionary comes from Create(1), and Type is set at once, so the result has a Type
		// entry unless SetType throws.
		var wrapper = new PdfDictionaryWrapper(PdfDictionary2.Create(1));
		wrapper.SetType(type);
		return wrapper;
	}

	public string GetTypeName()
	{
		return dictionary.GetValue(PdfDictionary2.TypeKey).ToString();
	}

	public void SetType(string value)
	{
		// Empty strings are rejected along with null, and both cases throw ArgumentNullException.
		if (string.IsNullOrEmpty(value))
			throw new ArgumentNullException(StringTable.GetLabel(-535538082), StringTable.GetLabel(-535786074));
		dictionary.SetValue(PdfDictionary2.TypeKey, PdfName.FromString(value));
	}

	public string Name
	{
		get
		{
			return dictionary.GetValue(NameKey)?.ToString();
		}
		set
		{
			// A null name is passed on as null rather than being turned into a PdfName.
			dictionary.SetValue(NameKey, (value != null) ? PdfName.FromString(value) : null);
		}
	}

	public override string ToString()
	{
		string text = GetTypeName();
		string name = Name;
		// The name is appended after a separator label only when it is non-empty; otherwise only
		// the type name is returned.
		if (!string.IsNullOrEmpty(name))
			text = text + StringTable.GetLabel(-535622646) + name;
		return text;
	}
}
