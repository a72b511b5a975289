/*
 * Maps an enum value to an embedded resource through the ManifestResourceInfoAttribute on its
 * member. Values without the attribute yield null; otherwise the attribute's resource name and
 * optional zip entry name are opened from the enum's own assembly.
 */
using GemBox;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GemBox.Compression {

internal static class EnumHelper {

	public static Stream GetManifestResourceStream<TEnum>(this TEnum enumValue) where TEnum : struct, Enum {
		// A value missing from the map and a value mapped to a null attribute are treated the same
		// way and return null.
		if (!EnumManifestResourceInfo<TEnum>.Instance.infos.TryGetValue(enumValue, out ManifestResourceInfoAttribute? info) || info == null)
			return null;

		return typeof(TEnum).Assembly.GetManifestResourceStream(info.ResourceName, info.EntryName);
	}

	private sealed class EnumManifestResourceInfo<TEnum> where TEnum : struct, Enum {
		/// <summary>
		/// A static readonly field of a generic class is initialised once per enum type, so the
		/// attribute lookup and dictionary build happen only on first use for that enum.
		/// </summary>
		public static readonly EnumManifestResourceInfo<TEnum> Instance = new EnumManifestResourceInfo<TEnum>();

		public readonly IDictionary<TEnum, ManifestResourceInfoAttribute?> infos = GemBox.EnumHelper
			.GetCustomAttribute<TEnum, ManifestResourceInfoAttribute>()
			.ToDictionary(entry => entry.Key, entry => entry.Value);
	}
}

} // GemBox.Compression
