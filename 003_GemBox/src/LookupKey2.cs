/// <summary>
/// Mutable key of two indexes and a tag list; two keys are equal when both indexes match and the
/// tags match element by element, in order.
/// </summary>
internal sealed class LookupKey2 : System.IEquatable<LookupKey2>
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private int firstIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private int secondIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Collections.Generic.IList<string> tags = global::System.Array.Empty<string>();

	public LookupKey2()
	{
	}

	public int GetFirstIndex() => firstIndex;

	/// <summary>
	/// Changing an index while the key sits in a hash collection changes its hash and equality, so
	/// it would no longer be found.
	/// </summary>
	public void SetFirstIndex(int value) => firstIndex = value;

	public int GetSecondIndex() => secondIndex;

	public void SetSecondIndex(int value) => secondIndex = value;

	public global::System.Collections.Generic.IList<string> GetTags() => tags;

	public void SetTags(global::System.Collections.Generic.IList<string> value) => tags = value;

	public override bool Equals(object obj)
	{
		return Equals(obj as LookupKey2);
	}

	public bool Equals(LookupKey2 other)
	{
		// SequenceEqual throws if either list is null, so SetTags(null) breaks comparison.
		if (other != null && GetFirstIndex() == other.GetFirstIndex() && GetSecondIndex() == other.GetSecondIndex())
		{
			return global::System.Linq.Enumerable.SequenceEqual(GetTags(), other.GetTags());
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(GetFirstIndex(), GetSecondIndex(), GetTags());
	}
}
