sealed partial class ValueKeyRecord : RecordBase
{

	/// <summary>
	/// Public constructor storing a single Scope, the only field that hashing and equality add to
	/// the base.
	/// </summary>
	public ValueKeyRecord(ObjectContext context, uint id, Scope scope)
		: base(context, id)
	{
		this.scope = scope;
	}

	protected ValueKeyRecord(ValueKeyRecord other)
		: base(other)
	{
		scope = other.scope;
	}

	public override string ToString()
	{
		// Follows the shared ToString pattern, with this type's own ChunkNames opening text.
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745434540));
		sb.Append(ChunkNames.apnt(-1745421379));

		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(ValueKeyRecord left, ValueKeyRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(ValueKeyRecord left, ValueKeyRecord right)
	{
		// Reference equality is tried first, which also makes two nulls equal; otherwise a
		// non-null left decides through Equals.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Scope>.Default.GetHashCode(scope);

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ValueKeyRecord);
	}

	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(ValueKeyRecord other)
	{
		if ((object)this == (object)other)
			return true;

		// The base comparison runs first, so the Scope check is reached only when the base parts
		// already match.
		return base.Equals(other)
			&& global::System.Collections.Generic.EqualityComparer<Scope>.Default.Equals(scope, other.scope);
	}

}
