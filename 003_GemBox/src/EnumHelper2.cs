/*
 * Generic enum helpers that reinterpret enum values as 32-bit integers, so they expect an
 * underlying type of int or uint size.
 */
using System;
using System.Runtime.CompilerServices;

internal static class EnumHelper2
{
	/// <summary>
	/// Scans the declared values in order and returns the first whose integer equals value; if none
	/// does, returns defaultValue.
	/// </summary>
	public static TEnum FromValue<TEnum>(int value, TEnum defaultValue) where TEnum : Enum
	{
		foreach (TEnum item in Enum.GetValues(typeof(TEnum)))
		{
			TEnum val = item;
			if (value == Unsafe.As<TEnum, int>(ref val))
			{
				return item;
			}
		}
		return defaultValue;
	}

	/// <summary>
	/// True only when every bit of flags is set in value. For example, 0b101 with 0b100 gives true,
	/// and flags of 0 always gives true.
	/// </summary>
	public static bool HasFlags<TEnum>(TEnum value, TEnum flags) where TEnum : Enum
	{
		uint num = Unsafe.As<TEnum, uint>(ref flags);
		return (Unsafe.As<TEnum, uint>(ref value) & num) == num;
	}
}
