/*
 * Maps an enum value to an embedded resource stream: a per-enum-type cached dictionary supplies
 * the resource info, and ResourceLoader opens it from the enum type's assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;

#region EnumResourceExtensions

internal static class EnumResourceExtensions
{
	#region Methods

	public static Stream AsResourceStream<TEnum>(this TEnum value) where TEnum : struct, Enum
	{
		// A value missing from the map, or mapped to null, yields null instead of a stream.
		if (!EnumResourceCache<TEnum>.Instance.Map.TryGetValue(value, out ResourceInfo info) || info == null)
			return null;

		return ResourceLoader.gbb(typeof(TEnum).Assembly, info.ffn(), info.ffo());
	}

	#endregion
	#region EnumResourceCache

	private sealed class EnumResourceCache<TEnum> where TEnum : struct, Enum
	{
		public readonly IDictionary<TEnum, ResourceInfo> Map;

		public static readonly EnumResourceCache<TEnum> Instance = new EnumResourceCache<TEnum>();
	}

	#endregion
}

#endregion
