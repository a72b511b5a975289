sealed partial class QuadKeyRecord : RecordBase
{
	/// <summary>
	/// Private, so instances come only from code inside this class; label, first, second and
	/// alignment are the fields that hashing and equality add to the base.
	/// </summary>
	private QuadKeyRecord(ObjectContext context, uint id, Label label, uint first, uint second, Alignment alignment)
		: base(context, id)
	{
		this.label = label;
		this.first = first;
		this.second = second;
		this.alignment = alignment;
	}

	/// <summary>
	/// Copies all four fields after the base copy; a new field must be added here, in GetHashCode
	/// and in Equals together.
	/// </summary>
	protected QuadKeyRecord(QuadKeyRecord other)
		: base(other)
	{
		label = other.label;
		first = other.first;
		second = other.second;
		alignment = other.alignment;
	}

	public override string ToString()
	{
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745423774));
		sb.Append(ChunkNames.apnt(-1745421379));

		// A space goes before the closing brace only when the call given the builder returns true.
		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(QuadKeyRecord left, QuadKeyRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(QuadKeyRecord left, QuadKeyRecord right)
	{
		// Two nulls compare equal by reference; a null left with a non-null right gives false
		// without calling Equals.
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			// Each step multiplies the running hash by a fixed constant and adds the next field's
			// hash; unchecked lets overflow wrap instead of throwing.
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Label>.Default.GetHashCode(label);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(first);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(second);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Alignment>.Default.GetHashCode(alignment);

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as QuadKeyRecord);
	}

	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(QuadKeyRecord other)
	{
		if ((object)this == (object)other)
			return true;

		return base.Equals(other)
			&& global::System.Collections.Generic.EqualityComparer<Label>.Default.Equals(label, other.label)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(first, other.first)
			&& global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(second, other.second)
			&& global::System.Collections.Generic.EqualityComparer<Alignment>.Default.Equals(alignment, other.alignment);
	}

}
