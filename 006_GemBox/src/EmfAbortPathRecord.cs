/*
 * An EMF record with no fields beyond the type and size it passes to the base. Applying it makes
 * the visitor abort its path and then clears the visitor's current path. Equality and hashing come
 * entirely from the base, with the == operator, both Equals overrides and the typed Equals all
 * routed through Equals(EmfAbortPathRecord). Clone copies through the protected copy constructor.
 */
using System;
using System.IO;
using System.Text;

/// <internalonly />
internal sealed class EmfAbortPathRecord : EmfRecord
{
	private EmfAbortPathRecord(EmfRecordType recordType, uint size)
		: base(recordType, size)
	{
	}

	protected EmfAbortPathRecord(EmfAbortPathRecord value)
		: base(value)
	{
	}

	protected override Type GetRecordType()
	{
		return typeof(EmfAbortPathRecord);
	}

	public static EmfAbortPathRecord CreateDefault()
	{
		// 8 bytes is the EMF record header alone (type and size), because this record carries no
		// payload.
		return new EmfAbortPathRecord(EmfRecordType.EMR_ABORTPATH, 8u);
	}

	/// <summary>
	/// The stream is not read, since there is no body to parse.
	/// </summary>
	public static EmfAbortPathRecord Create(Stream stream, EmfRecordType recordType, uint size)
	{
		return new EmfAbortPathRecord(recordType, size);
	}

	public override void Apply(EmfRecordVisitor visitor)
	{
		visitor.AbortPath();
		// The current path is cleared after the abort, so later records see no path left over from
		// it.
		visitor.CurrentPath = null;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865246976));
		builder.Append(ResourceStrings.GetString(-1865244562));
		// The separator space is only added when some members were printed, ahead of the closing
		// brace.
		if (PrintMembers(builder))
		{
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		return base.PrintMembers(builder);
	}

	public static bool operator !=(EmfAbortPathRecord a, EmfAbortPathRecord b)
	{
		return !(a == b);
	}

	public static bool operator ==(EmfAbortPathRecord a, EmfAbortPathRecord b)
	{
		return (object)a == b || ((object)a != null && a.Equals(b));
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object value)
	{
		return Equals(value as EmfAbortPathRecord);
	}

	public sealed override bool Equals(EmfRecord value)
	{
		// Comparing against a base-typed record goes through Equals(object). There the as cast
		// turns any other record type into null, so records of a different type never compare
		// equal here.
		return Equals((object)value);
	}

	public bool Equals(EmfAbortPathRecord other)
	{
		return (object)this == other || base.Equals(other);
	}

	public override EmfRecord Clone()
	{
		return new EmfAbortPathRecord(this);
	}
}
