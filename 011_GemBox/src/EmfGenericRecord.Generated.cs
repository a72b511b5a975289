/*
 * Models an EMF record that has no fields beyond the type and length kept by its base class. Clone
 * copies a record through the copy constructor. Every equality overload leads to the typed Equals,
 * which checks reference identity before the base comparison.
 */
using System;
using System.IO;
using System.Text;
using External.Emf.Enums;

#pragma warning disable 0675

internal sealed class EmfGenericRecord : EmfRecord
{
	private EmfGenericRecord(EmfRecordType t, uint l)
		: base(t, l)
	{
	}

	// Copy-constructor.
	protected EmfGenericRecord(EmfGenericRecord o)
		: base((EmfRecord)o)
	{
	}

	protected override Type GetConcreteType()
	{
		return typeof(EmfGenericRecord);
	}

	public static EmfGenericRecord Create(Stream s, EmfRecordType t, uint l)
	{
		return new EmfGenericRecord(t, l);
	}

	public override void Accept(EmfRecordVisitor s)
	{
		s.aaww();
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder(StringResources.sic(1276408398));
		sb.Append(StringResources.sic(1276402836));
		// The space before the closing brace is written only when the base reports that it
		// appended fields.
		if (AppendFields(sb))
		{
			sb.Append(' ');
		}
		sb.Append('}');
		return sb.ToString();
	}

	protected override bool AppendFields(StringBuilder sb)
	{
		return base.AppendFields(sb);
	}

	public static bool operator !=(EmfGenericRecord a, EmfGenericRecord b)
	{
		return !(a == b);
	}

	public static bool operator ==(EmfGenericRecord a, EmfGenericRecord b)
	{
		// Two null operands are equal, and a null left side never calls Equals.
		if (a is null)
		{
			return b is null;
		}

		return a.Equals(b);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public sealed override bool Equals(EmfRecord o)
	{
		return Equals((object)o);
	}

	public override bool Equals(object o)
	{
		// A record of another type becomes null here and still reaches the base comparison.
		return Equals(o as EmfGenericRecord);
	}

	public bool Equals(EmfGenericRecord o)
	{
		if (ReferenceEquals(this, o))
		{
			return true;
		}

		return base.Equals((EmfRecord)o);
	}

	public override EmfRecord Clone()
	{
		return new EmfGenericRecord(this);
	}
}
#pragma warning restore 0675
