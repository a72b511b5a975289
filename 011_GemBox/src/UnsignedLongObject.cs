/*
 * An unsigned 32-bit value node that reports DataType.Long, formats invariantly, clones through
 * its copy constructor and accepts int assignments.
 */
using System.Globalization;

internal sealed class UnsignedLongObject : dbp<uint>
{
	public UnsignedLongObject(TypedCode<uint> code) : base(code)
	{
	}

	public UnsignedLongObject(ArrayInput input) : base(input)
	{
	}

	UnsignedLongObject(UnsignedLongObject other) : base(other)
	{
	}

	public override DataType GetNumberType()
	{
		return DataType.Long;
	}

	protected override string ToDisplayString()
	{
		return __n93dc68627e8dd21cc28aca15().ToString(CultureInfo.InvariantCulture);
	}

	public override bool TryAssignValue(object value)
	{
		if (base.TryAssignValue(value))
			return true;

		// Negative ints are rejected with false. Every non-negative int fits in uint, so no upper
		// check is needed, and int.MaxValue converts unchanged.
		if (value is int intValue)
		{
			if (intValue >= 0)
			{
				__nb922409b052521d0e130d9b0((uint) intValue);
				return true;
			}
			return false;
		}
		return false;
	}

	public override IValueNode Clone()
	{
		return new UnsignedLongObject(this);
	}
}
