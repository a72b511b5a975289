/*
 * Wraps a two-element PDF array whose slots each hold a GUID encoded as a PDF string. Create puts
 * the same string object in both slots, and SetSecondGuid can replace only the second. ToString
 * prints one value when the two are equal and both when they differ. The static constructor
 * registers a factory that wraps an existing PdfArray in a GuidPair.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class GuidPair : ObjectBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;
	static GuidPair()
	{
		ObjectSource.tnn(PdfObjectFactory.ForArray<GuidPair>((PdfArray source) => new GuidPair(source)));
	}
	private GuidPair(PdfArray source)
	{
		array = source;
		array.cfcv = this;
	}
	internal static GuidPair Create(Guid value)
	{
		PdfArray items = PdfArray.bbxq(2);
		PdfString item = PdfExtensions.FromGuid(value);
		// Both slots receive the same PdfString instance.
		items.bbyi(0, ContentDictionary.RequiredName, item);
		items.bbyi(1, ContentDictionary.RequiredName, item);
		return new GuidPair(items);
	}
	internal override ObjectSource Source => array;
	[IndexerName("Value")]
	private new PdfString this[int index]
	{
		get
		{
			return (PdfString)array[index, ContentDictionary.RequiredName];
		}
		set
		{
			array[index, ContentDictionary.RequiredName] = value;
		}
	}
	internal PdfString GetFirstValue()
	{
		return this[0];
	}
	public byte[] GetFirstBytes()
	{
		return this[0].__n93dc68627e8dd21cc28aca15().bekd();
	}
	public Guid GetFirstGuid()
	{
		return PdfExtensions.ToGuid(this[0]);
	}
	public byte[] GetSecondBytes()
	{
		return this[1].__n93dc68627e8dd21cc28aca15().bekd();
	}
	public Guid GetSecondGuid()
	{
		return PdfExtensions.ToGuid(this[1]);
	}
	public void SetSecondGuid(Guid value)
	{
		// The second GUID must be non-empty and must differ from the first, so a successful set
		// always leaves two distinct values.
		if (value == Guid.Empty)
		{
			throw new ArgumentException(StringTable.bvwc(-1061127607));
		}
		if (value == GetFirstGuid())
		{
			throw new ArgumentException(StringTable.bvwc(-1061126641));
		}
		this[1] = PdfExtensions.FromGuid(value);
	}
	public override string ToString()
	{
		PdfString first = this[0];
		PdfString second = this[1];
		// Equal entries print as a single reference; different ones are joined by a separator
		// string.
		if (!second.Equals((object)first))
		{
			return PdfExtensions.ToReferenceString(first) + StringTable.bvwc(-1060707010) + PdfExtensions.ToReferenceString(second);
		}
		return PdfExtensions.ToReferenceString(first);
	}
}
