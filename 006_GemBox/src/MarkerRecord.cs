/*
 * Record with no fields of its own, so its equality and hash rest entirely on the jcq base.
 */
using System.Text;

internal sealed class MarkerRecord : jcq
{
	private MarkerRecord(itx parent, uint id) : base(parent, id)
	{
	}

	protected MarkerRecord(MarkerRecord source) : base(source)
	{
	}

	/// <summary>
	/// Appends two resource strings, then a space if __n9f1c764d253d84fa8de8907d returns true, then
	/// the closing brace.
	/// </summary>
	public override string ToString()
	{
		var strBuilder = new StringBuilder(StringResources.bkga(-985152832));
		strBuilder.Append(StringResources.bkga(-985139775));

		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(MarkerRecord left, MarkerRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(MarkerRecord left, MarkerRecord right)
	{
		if (ReferenceEquals(left, right))
			return true;

		return ReferenceEquals(left, null) == false && left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Returning the base hash unchanged matches Equals, which defers wholly to the base.
		return base.GetHashCode();
	}

	public override bool Equals(object obj) => Equals(obj as MarkerRecord);
	public sealed override bool Equals(jcq other) => Equals((object)other);

	public bool Equals(MarkerRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other);
	}
}
