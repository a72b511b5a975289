/*
 * A SignedLong value node built on dbp<int>: it formats what the base getter returns with the
 * invariant culture, and clones through a private copy constructor.
 */
using System.Globalization;

internal sealed class Int64Type : dbp<int>
{
	public Int64Type(ArrayInput input)
		: base(input)
	{
	}

	private Int64Type(Int64Type source)
		: base(source)
	{
	}

	public override DataType GetKind()
	{
		return DataType.SignedLong;
	}

	protected override string FormatValue()
	{
		return __n93dc68627e8dd21cc28aca15().ToString(CultureInfo.InvariantCulture);
	}

	public override IValueNode Clone()
	{
		return new Int64Type(this);
	}
}
