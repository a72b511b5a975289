/*
 * An EMF record that carries a single PixelPoint. FromStream reads the point once the record's
 * type and size are already known, the copy constructor backs CreateCopy, and equality and hashing
 * combine the base record's values with the point. ToString builds its text from resource strings
 * and the protected helper, then closes it with a brace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class StreamedDataReference : EmfRecord
{
	private readonly PixelPoint data;

	private StreamedDataReference(EmfRecordType type, uint rs, PixelPoint cs) : base(type, rs)
	{
		data = cs;
	}

	protected StreamedDataReference(StreamedDataReference d) : base(d)
	{
		data = d.data;
	}

	protected override Type GetRuntimeType()
	{
		return typeof(StreamedDataReference);
	}

	public PixelPoint GetRecordData() => data;

	/// <summary>
	/// Only the point is read from the stream; the caller supplies the record type and size it has
	/// already read.
	/// </summary>
	public static StreamedDataReference FromStream(Stream ds, EmfRecordType type, uint rs)
	{
		PixelPoint value = PixelPoint.ReadFrom(ds);
		return new StreamedDataReference(type, rs, value);
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865247136));
		builder.Append(ResourceStrings.GetString(-1865244562));
		// In this type the helper always returns true after writing the point, so a space is
		// always added before the closing brace.
		if (__n50beac722ec7c316f738c403(builder))
		{
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	protected override bool __n50beac722ec7c316f738c403(StringBuilder builder)
	{
		// When the base helper reports that it wrote something, a resource-string separator is
		// added before this record's own field.
		if (base.__n50beac722ec7c316f738c403(builder))
		{
			builder.Append(ResourceStrings.GetString(-1865244128));
		}

		builder.Append(ResourceStrings.GetString(-1865247143));
		builder.Append(GetRecordData());
		return true;
	}

	public static bool operator !=(StreamedDataReference first, StreamedDataReference second)
	{
		return !(first == second);
	}

	public static bool operator ==(StreamedDataReference first, StreamedDataReference second)
	{
		return ReferenceEquals(first, second) || (!(first is null) && first.Equals(second));
	}

	public override int GetHashCode()
	{
		// Combines the base hash with the point's hash, so records that are equal under Equals
		// hash alike.
		return base.GetHashCode() * -1521134295 + EqualityComparer<PixelPoint>.Default.GetHashCode(data);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as StreamedDataReference);
	}

	public sealed override bool Equals(EmfRecord other)
	{
		// Goes through Equals(object), where the as-cast gives null for any EmfRecord of another
		// type.
		return Equals((object)other);
	}

	public bool Equals(StreamedDataReference other)
	{
		return ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<PixelPoint>.Default.Equals(data, other.data));
	}

	public override EmfRecord CreateCopy()
	{
		return new StreamedDataReference(this);
	}
}
