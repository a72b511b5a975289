/*
 * Record that holds one apy shading value on top of jcq. Equality, hashing and ToString follow the
 * same pattern as LabelRecord.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class ShapeRecord : jcq
{
	private readonly apy shading;

	private ShapeRecord(itx parent, uint id, apy shading) : base(parent, id)
	{
		this.shading = shading;
	}

	protected ShapeRecord(ShapeRecord source) : base(source)
	{
		shading = source.shading;
	}

	public override string ToString()
	{
		var strBuilder = new StringBuilder(StringResources.bkga(-985151955));
		strBuilder.Append(StringResources.bkga(-985139775));

		// A true result from __n9f1c764d253d84fa8de8907d adds a space before the closing brace.
		if (__n9f1c764d253d84fa8de8907d(strBuilder))
			strBuilder.Append(' ');

		strBuilder.Append('}');
		return strBuilder.ToString();
	}

	public static bool operator !=(ShapeRecord left, ShapeRecord right)
	{
		return !(left == right);
	}

	public static bool operator ==(ShapeRecord left, ShapeRecord right)
	{
		if (ReferenceEquals(left, right))
			return true;

		// Two nulls match through ReferenceEquals. A null left side against a non-null right side
		// is unequal.
		return ReferenceEquals(left, null) == false && left.Equals(right);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = base.GetHashCode();
			// The base hash is folded with the shading's hash; unchecked lets the multiplication
			// wrap.
			hash = hash * -1521134295 + EqualityComparer<apy>.Default.GetHashCode(shading);
			return hash;
		}
	}

	public override bool Equals(object obj) => Equals(obj as ShapeRecord);
	public sealed override bool Equals(jcq other) => Equals((object)other);

	public bool Equals(ShapeRecord other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return base.Equals(other) &&
			EqualityComparer<apy>.Default.Equals(shading, other.shading);
	}
}
