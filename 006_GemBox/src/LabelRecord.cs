/*
 * Record that holds one gls label on top of jcq. Equality and hashing add the label to the base
 * comparison.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class LabelRecord : jcq
{
	private readonly gls label;

	private LabelRecord(itx parent, uint id, gls label) : base(parent, id)
	{
		this.label = label;
	}

	protected LabelRecord(LabelRecord source) : base(source)
	{
		label = source.label;
	}

	public override string ToString()
	{
		var strBuilder = new StringBuilder(StringResources.bkga(-985152740));
		strBuilder.Append(StringResources.bkga(-985139775));

		// A true result from __n9f1c764d253d84fa8de8907d adds a space before the closing brace.
		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(LabelRecord left, LabelRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(LabelRecord left, LabelRecord right)
	{
		if (ReferenceEquals(left, right))
			return true;

		// A null left side is unequal to a non-null right side. Two nulls already matched through
		// ReferenceEquals above.
		return ReferenceEquals(left, null) == false && left.Equals(right);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();
			// The base hash is folded with the label's hash; unchecked lets the multiplication
			// wrap.
			hash = hash * -1521134295 + EqualityComparer<gls>.Default.GetHashCode(label);
			return hash;
		}
	}

	public override bool Equals(object obj) => Equals(obj as LabelRecord);
	/// <summary>
	/// Goes through Equals(object), where anything that is not a LabelRecord becomes null.
	/// </summary>
	public sealed override bool Equals(jcq other) => Equals((object)other);

	public bool Equals(LabelRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other) &&
			EqualityComparer<gls>.Default.Equals(label, other.label);
	}
}
