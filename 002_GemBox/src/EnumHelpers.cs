using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal static class EnumHelpers
{
	public static bool HasAllFlags(int value, int flags)
	{
		// A flags value of 0 always reports true.
		return (value & flags) == flags;
	}

	/// <summary>
	/// For example, value 0b0110 with flags 0b0010 gives 0b0100 when set is false and 0b0110 when
	/// set is true.
	/// </summary>
	public static int SetFlags(int value, int flags, bool set)
	{
		if (!set)
		{
			return value & ~flags;
		}
		return value | flags;
	}

	public static TEnum[] GetValues<TEnum>() where TEnum : struct, Enum
	{
		return (TEnum[])Enum.GetValues(typeof(TEnum));
	}

	public static string GetName<TEnum>(this TEnum value) where TEnum : struct, Enum
	{
		return Enum.GetName(typeof(TEnum), value);
	}

	public static string GetDescription<TEnum>(this TEnum value) where TEnum : struct, Enum
	{
		return DescriptionCache<TEnum>.Instance.Descriptions[value];
	}

	private sealed class DescriptionCache<TEnum> where TEnum : struct, Enum
	{
		public readonly IDictionary<TEnum, string> Descriptions;
		public static readonly DescriptionCache<TEnum> Instance = new DescriptionCache<TEnum>();
	}
}
