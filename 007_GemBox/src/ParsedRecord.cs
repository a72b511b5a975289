/*
 * Immutable holder for a version, a ContentHeader, certificate sources, Attribute2 extras and raw
 * bytes. The arrays are kept by reference behind IList, so the lists have a fixed size: Add or
 * Remove on them throws NotSupportedException, while assigning an element writes through to the
 * caller's array.
 */
using System.Collections.Generic;

#nullable disable

internal
sealed class ParsedRecord
{
	private readonly int version;
	private readonly ContentHeader header;
	private readonly IList<ICertificateSource> items;
	private readonly IList<Attribute2> extras;
	private readonly byte[] data;


	internal ParsedRecord(int version, ContentHeader header, ICertificateSource[] items, Attribute2[] extras, byte[] data)
	{
		this.version = version;
		this.header = header;
		this.items = items;
		this.extras = extras;
		this.data = data;
	}


	public int Version()
	{
		return this.version;
	}

	public ContentHeader Header()
	{
		return this.header;
	}

	public IList<ICertificateSource> Items()
	{
		return this.items;
	}

	public IList<Attribute2> Extras()
	{
		return this.extras;
	}

	internal byte[] Data()
	{
		return this.data;
	}
}
