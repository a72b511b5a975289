/*
 * Represents an EMF record of a given type and size that carries no fields of its own. It supports
 * creation, copying, visiting, text output and equality that defers to the base record.
 */
using System;
using System.IO;
using System.Text;
using External.Emf.Enums;

internal sealed class GenericEmfRecord2 : EmfRecordBase
{
	private GenericEmfRecord2(EmfRecordType recordType, uint size)
		: base(recordType, size)
	{
	}

	protected GenericEmfRecord2(GenericEmfRecord2 other) : base(other)
	{
	}

	protected override Type GetDerivedType()
	{
		return typeof(GenericEmfRecord2);
	}

	/// <summary>
	/// The record keeps only the type and size passed in.
	/// </summary>
	public static GenericEmfRecord2 Create(Stream stream, EmfRecordType recordType, uint size)
	{
		return new GenericEmfRecord2(recordType, size);
	}

	public override void Serialize(IEmfVisitor visitor)
	{
		visitor.biqo();
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.bdhz(-292697924));
		stringBuilder.Append(StringTable.bdhz(-292685425));
		// A space is added only when properties were written, so the text ends with " }" or just
		// "}".
		if (AppendProperties(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected override bool AppendProperties(StringBuilder builder)
	{
		return base.AppendProperties(builder);
	}

	public static bool operator !=(GenericEmfRecord2 left, GenericEmfRecord2 right)
	{
		return !(left == right);
	}

	public static bool operator ==(GenericEmfRecord2 left, GenericEmfRecord2 right)
	{
		// Reference equality covers the case where both operands are null, so past this point a
		// null left operand can only be unequal.
		if ((object)left == right)
		{
			return true;
		}
		if ((object)left == null)
		{
			return false;
		}
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as GenericEmfRecord2);
	}

	/// <summary>
	/// Goes through the virtual Equals(object) overload, so a record that is not a
	/// GenericEmfRecord2 is compared as null.
	/// </summary>
	public sealed override bool Equals(EmfRecordBase other)
	{
		return ((object)this).Equals((object)other);
	}

	public bool Equals(GenericEmfRecord2 other)
	{
		// Identical instances are equal without consulting the base comparison.
		if ((object)this != other)
		{
			return base.Equals(other);
		}
		return true;
	}

	public override EmfRecordBase CreateCopy()
	{
		// The copy constructor hands this record to the base copy constructor.
		return new GenericEmfRecord2(this);
	}
}
