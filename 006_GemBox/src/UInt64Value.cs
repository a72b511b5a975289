/*
 * Holds an unsigned 64-bit value under the Long8 data format and prints it with invariant-culture
 * digits. After the base, TryAssign takes any uint and takes int and long values only when they
 * are not negative, so -1 returns false without calling SetValue, while 5 is stored as 5.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class UInt64Value : ByteSetBase<ulong>
{
	public UInt64Value(CodeWrapper<ulong> wrapper) : base(wrapper)
	{
	}

	public UInt64Value(ByteSource source) : base(source)
	{
	}

	private UInt64Value(UInt64Value other) : base((ValueObjectBase)other)
	{
	}

	[SpecialName]
	public override DataTypeCode GetDataFormat()
	{
		return DataTypeCode.Long8;
	}

	[SpecialName]
	protected override string FormatValueText()
	{
		return this.GetValue().ToString(CultureInfo.InvariantCulture);
	}

	public override bool TryAssign(object value)
	{
		if (base.TryAssign(value))
		{
			return true;
		}
		if (value is int)
		{
			int intValue = (int)value;
			if (intValue >= 0)
			{
				this.SetValue((uint)intValue);
				return true;
			}
			return false;
		}
		else
		{
			if (value is uint)
			{
				uint uintValue = (uint)value;
				this.SetValue(uintValue);
				return true;
			}
			if (value is long)
			{
				long longValue = (long)value;
				if (longValue >= 0L)
				{
					this.SetValue((ulong)longValue);
					return true;
				}
				return false;
			}
			else
			{
				return false;
			}
		}
	}

	public override ElementRef CreateCopy()
	{
		return new UInt64Value(this);
	}
}
