/*
 * Record that holds an anchor, an index and a list of items on top of jcq. Equality and hashing
 * take the base result first, then these three fields in declaration order.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class PathRecord : jcq
{
	private readonly apy anchor;
	private readonly uint index;
	private readonly IReadOnlyList<ah> items;

	private PathRecord(itx parent, uint id, apy anchor, uint index, IReadOnlyList<ah> items) : base(parent, id)
	{
		this.anchor = anchor;
		this.index = index;
		this.items = items;
	}

	/// <summary>
	/// The copy keeps the same items list object as source.
	/// </summary>
	protected PathRecord(PathRecord source) : base(source)
	{
		anchor = source.anchor;
		index = source.index;
		items = source.items;
	}

	public override string ToString()
	{
		var strBuilder = new StringBuilder(StringResources.bkga(-985151183));
		strBuilder.Append(StringResources.bkga(-985139775));

		// A true result from __n9f1c764d253d84fa8de8907d adds a space before the closing brace.
		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(PathRecord left, PathRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(PathRecord left, PathRecord right)
	{
		// Equal references, including two nulls, return true at once. A null left side then yields
		// false.
		if (ReferenceEquals(left, right))
			return true;

		return ReferenceEquals(left, null) == false && left.Equals(right);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();
			hash = hash * -1521134295 + EqualityComparer<apy>.Default.GetHashCode(anchor);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(index);
			// The items list adds its own hash code, so two distinct lists with the same items
			// need not hash alike.
			hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<ah>>.Default.GetHashCode(items);
			return hash;
		}
	}

	public override bool Equals(object obj) => Equals(obj as PathRecord);
	public sealed override bool Equals(jcq other) => Equals((object)other);

	public bool Equals(PathRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other) &&
			EqualityComparer<apy>.Default.Equals(anchor, other.anchor) &&
			EqualityComparer<uint>.Default.Equals(index, other.index) &&
			EqualityComparer<IReadOnlyList<ah>>.Default.Equals(items, other.items);
	}
}
