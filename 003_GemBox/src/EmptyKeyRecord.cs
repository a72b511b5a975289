/// <summary>
/// Record with no fields of its own: its hash is the base hash, and equality defers entirely to the
/// base comparison, reached through the usual ==, Equals(object) and Equals(RecordBase) chain.
/// ToString opens with this type's ChunkNames text, passes the builder to
/// __n293102afffbdc675c3b9acef, and adds a space before the closing brace only when that call
/// returns true.
/// </summary>
sealed class EmptyKeyRecord : RecordBase
{

	public EmptyKeyRecord(ObjectContext context, uint id)
		: base(context, id)
	{
	}

	protected EmptyKeyRecord(EmptyKeyRecord other)
		: base(other)
	{
	}

	public override string ToString()
	{
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745420786));
		sb.Append(ChunkNames.apnt(-1745421379));

		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(EmptyKeyRecord left, EmptyKeyRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(EmptyKeyRecord left, EmptyKeyRecord right)
	{
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as EmptyKeyRecord);
	}

	/// <summary>
	/// Sealed, so every RecordBase-typed comparison routes through Equals(object) and its type
	/// check.
	/// </summary>
	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(EmptyKeyRecord other)
	{
		if ((object)this == (object)other)
			return true;

		return base.Equals(other)
			;
	}

}
