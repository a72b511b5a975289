sealed partial class TripleKeyRecord : RecordBase
{

	/// <summary>
	/// Private constructor; the label and the two Anchor values it stores are what hashing and
	/// equality add to the base record.
	/// </summary>
	private TripleKeyRecord(ObjectContext context, uint id, Label label, Anchor firstAnchor, Anchor secondAnchor)
		: base(context, id)
	{
		this.label = label;
		this.firstAnchor = firstAnchor;
		this.secondAnchor = secondAnchor;
	}

	protected TripleKeyRecord(TripleKeyRecord other)
		: base(other)
	{
		label = other.label;
		firstAnchor = other.firstAnchor;
		secondAnchor = other.secondAnchor;
	}

	public override string ToString()
	{
		// Opens with this type's own ChunkNames text, followed by the second text that every
		// record type here appends.
		global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(ChunkNames.apnt(-1745423547));
		sb.Append(ChunkNames.apnt(-1745421379));

		if (__n293102afffbdc675c3b9acef(sb))
			sb.Append(' ');

		sb.Append('}');

		return sb.ToString();
	}

	public static bool operator !=(TripleKeyRecord left, TripleKeyRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(TripleKeyRecord left, TripleKeyRecord right)
	{
		return (object)left == (object)right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();

			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Label>.Default.GetHashCode(label);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Anchor>.Default.GetHashCode(firstAnchor);
			hash = hash * -1521134295 + global::System.Collections.Generic.EqualityComparer<Anchor>.Default.GetHashCode(secondAnchor);

			return hash;
		}
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as TripleKeyRecord);
	}

	/// <summary>
	/// Sealed, so a comparison made through RecordBase goes to Equals(object), whose as-cast passes
	/// null to the typed Equals when the other record is of a different type.
	/// </summary>
	public sealed override bool Equals(RecordBase other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(TripleKeyRecord other)
	{
		if ((object)this == (object)other)
			return true;

		// The anchors are compared slot by slot, so swapping two unequal anchors gives a different
		// record.
		return base.Equals(other)
			&& global::System.Collections.Generic.EqualityComparer<Label>.Default.Equals(label, other.label)
			&& global::System.Collections.Generic.EqualityComparer<Anchor>.Default.Equals(firstAnchor, other.firstAnchor)
			&& global::System.Collections.Generic.EqualityComparer<Anchor>.Default.Equals(secondAnchor, other.secondAnchor);
	}

}
