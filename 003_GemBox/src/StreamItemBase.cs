/*
 * Base for items whose data comes from a StreamProfileReader. Load wraps a stream in a reader, and
 * Visit stores that reader as the source, filling the content type from a GUID lookup if none is
 * set yet. Store writes the source back out. Clone loads that written output into a new instance
 * from CreateInstance. Contents and content type can also be assigned directly through Assign.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal abstract class StreamItemBase : IRecordVisitor, IStreamSerializable
{
	private StreamProfileReader source;
	private System.IO.MemoryStream contents;
	private string contentType;
	protected abstract StreamItemBase CreateInstance();
	protected StreamItemBase()
	{
	}
	protected virtual StreamProfileReader GetSource()
	{
		return source;
	}
	protected virtual void SetSource([DisallowNull] StreamProfileReader reader)
	{
		source = reader;
	}
	public virtual System.IO.MemoryStream Contents()
	{
		return contents;
	}
	protected virtual void SetContents(System.IO.MemoryStream stream)
	{
		contents = stream;
	}
	public virtual string ContentType()
	{
		return contentType;
	}
	protected virtual void SetContentType(string value)
	{
		contentType = value;
	}
	protected virtual void WriteSource(System.IO.Stream stream)
	{
		// Writes nothing when no source has been set.
		GetSource()?.atgo(stream);
	}
	public virtual IStreamSerializable Clone()
	{
		StreamItemBase copy = CreateInstance();
		// A clone without a source is a bare new instance. In this base code neither path copies
		// contents, and a clone with a source gets its content type only through Visit.
		if (GetSource() == null)
		{
			return copy;
		}
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		WriteSource(memoryStream);
		// The position is rewound so that Load reads the written bytes from the start.
		memoryStream.Position = 0L;
		copy.Load(memoryStream);
		return copy;
	}
	public virtual void Initialize()
	{
	}
	public virtual void Load(System.IO.Stream stream)
	{
		StreamProfileReader reader = new StreamProfileReader(stream);
		Visit(reader);
	}
	public virtual void Visit(StreamProfileReader reader)
	{
		SetSource(reader);
		System.Guid guid = GetSource().atga().alow();
		// An existing content type is kept. Otherwise the source's GUID is looked up in
		// ContentTypes.cbse, and an unknown GUID leaves it null.
		if (ContentType() == null)
		{
			SetContentType(ContentTypes.cbse.TryGetValue(guid, out var value) ? value : null);
		}
	}
	public void Store(System.IO.Stream stream)
	{
		if (GetSource() != null)
		{
			// Seekable streams are written to directly. Other streams receive the output after it
			// has been buffered in memory and rewound.
			if (stream.CanSeek)
			{
				WriteSource(stream);
			}
			else
			{
				using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
				{
					WriteSource(memoryStream);
					memoryStream.Position = 0L;
					memoryStream.CopyTo(stream);
				}
			}
		}
	}
	public virtual void Assign(System.IO.MemoryStream stream, string type)
	{
		SetContentType(type);
		SetContents(stream);
	}
}
