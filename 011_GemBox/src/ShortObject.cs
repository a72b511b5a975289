/*
 * A signed 16-bit value node that reports SignedShort, formats invariantly, clones through its
 * copy constructor and accepts int assignments.
 */
using System.Globalization;

internal sealed class ShortObject : dbp<short>
{
	public ShortObject(ArrayInput input) : base(input)
	{
	}

	ShortObject(ShortObject other) : base(other)
	{
	}

	public override DataType GetNumberType()
	{
		return DataType.SignedShort;
	}

	protected override string ToDisplayString()
	{
		return __n93dc68627e8dd21cc28aca15().ToString(CultureInfo.InvariantCulture);
	}

	public override bool TryAssignValue(object value)
	{
		if (base.TryAssignValue(value))
			return true;

		// An int is accepted only when it lies within short's range. For example, 40000 returns
		// false and leaves the stored value unchanged.
		if (value is int intValue)
		{
			if (intValue >= short.MinValue && intValue <= short.MaxValue)
			{
				__nb922409b052521d0e130d9b0((short) intValue);
				return true;
			}
			return false;
		}
		return false;
	}

	public override IValueNode Clone()
	{
		return new ShortObject(this);
	}
}
