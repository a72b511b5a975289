/*
 * Record with readonly fields on top of jcq: an anchor, a first value, a last value, a list of
 * positions and a list of items. Equality and hashing add these fields to the base result.
 * Instances come only from the private constructor or the copy constructor, both of which can be
 * called only inside the class.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class ExtendedRecord : jcq
{
	private readonly apy anchor;
	private readonly uint first;
	private readonly uint last;
	private readonly IReadOnlyList<uint> positions;
	private readonly IReadOnlyList<ah> items;

	private ExtendedRecord(itx parent, uint id, apy anchor, uint first, uint last, IReadOnlyList<uint> positions, IReadOnlyList<ah> items) : base(parent, id)
	{
		this.anchor = anchor;
		this.first = first;
		this.last = last;
		this.positions = positions;
		this.items = items;
	}

	/// <summary>
	/// The copy shares the positions and items list objects with source rather than duplicating
	/// them.
	/// </summary>
	protected ExtendedRecord(ExtendedRecord source) : base(source)
	{
		anchor = source.anchor;
		first = source.first;
		last = source.last;
		positions = source.positions;
		items = source.items;
	}

	public override string ToString()
	{
		var strBuilder = new StringBuilder(StringResources.bkga(-985151354));
		strBuilder.Append(StringResources.bkga(-985139775));

		// A true result from __n9f1c764d253d84fa8de8907d adds a space before the closing brace.
		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(ExtendedRecord left, ExtendedRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(ExtendedRecord left, ExtendedRecord right)
	{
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
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(first);
			hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(last);
			// Each list adds its own GetHashCode, not a hash of its items one by one.
			hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<uint>>.Default.GetHashCode(positions);
			hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<ah>>.Default.GetHashCode(items);
			return hash;
		}
	}

	public override bool Equals(object obj) => Equals(obj as ExtendedRecord);
	/// <summary>
	/// Routed through Equals(object), so a jcq that is not an ExtendedRecord reaches the typed
	/// Equals as null.
	/// </summary>
	public sealed override bool Equals(jcq other) => Equals((object)other);

	public bool Equals(ExtendedRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		// Base equality is checked first. The two lists are compared with their own Equals, not
		// element by element.
		return base.Equals(other) &&
			EqualityComparer<apy>.Default.Equals(anchor, other.anchor) &&
			EqualityComparer<uint>.Default.Equals(first, other.first) &&
			EqualityComparer<uint>.Default.Equals(last, other.last) &&
			EqualityComparer<IReadOnlyList<uint>>.Default.Equals(positions, other.positions) &&
			EqualityComparer<IReadOnlyList<ah>>.Default.Equals(items, other.items);
	}
}
