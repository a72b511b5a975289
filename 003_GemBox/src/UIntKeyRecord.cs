/*
 * Record keyed by one uint value, combining it with the base record's state in hashing and
 * equality.
 */
using System.Collections.Generic;
using System;

partial class UIntKeyRecord : RecordBase
{
	public UIntKeyRecord(ObjectContext context, uint id, uint value)
		: base(context, id)
	{
		// The value goes through SetValue here, while the copy constructor assigns the field
		// directly.
		SetValue(value);
	}

	protected UIntKeyRecord(UIntKeyRecord other)
		: base(other)
	{
		value = other.value;
	}

	public override string ToString()
	{
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745421262));
		sb.Append(ChunkNames.apnt(-1745421379));

		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(UIntKeyRecord left, UIntKeyRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(UIntKeyRecord left, UIntKeyRecord right)
	{
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			// Same multiply-add step as the other records, over the base hash and value.
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(value);

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as UIntKeyRecord);
	}

	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	/// <summary>
	/// Virtual, and the class isn't sealed, so a derived class can extend this comparison;
	/// Equals(object) still dispatches here, and Equals(RecordBase) stays sealed.
	/// </summary>
	public virtual bool Equals(UIntKeyRecord other)
	{
		if ((object)this == (object)other)
			return true;

		return base.Equals(other)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(value, other.value);
	}

}
