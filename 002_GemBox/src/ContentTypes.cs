/*
 * Converts between IConvertible values, content-type strings and file extensions. Generic
 * overloads delegate to the per-type ContentTypeTable<T>.Instance, while string overloads read the
 * shared ContentTypeDescriptions dictionary, which this class never fills.
 */
using System;
using System.Collections.Generic;
using GemBox.DrawingML;

internal static class ContentTypes
{
	/// <summary>
	/// Uses the default ordinal, case-sensitive string comparer. A null key makes the lookups throw
	/// ArgumentNullException.
	/// </summary>
	internal static readonly IDictionary<string, ContentTypeDescriptionAttribute> ContentTypeDescriptions = new Dictionary<string, ContentTypeDescriptionAttribute>();

	public static string ToText<T>(T value) where T : IConvertible
	{
		return ContentTypeTable<T>.Instance.GetContentType(value);
	}

	public static bool ShouldCompress<T>(T value) where T : IConvertible
	{
		return ContentTypeTable<T>.Instance.IsCompressed(value);
	}

	public static bool ShouldCompress(string contentType)
	{
		// An unknown content type is reported as not compressed rather than causing a throw.
		if (!ContentTypeDescriptions.TryGetValue(contentType, out var description))
			return false;

		return description.ShouldCompress;
	}

	public static string GetFileExtension<T>(T value) where T : IConvertible
	{
		return ContentTypeTable<T>.Instance.GetFileNameExtension(value);
	}

	public static string GetFileExtension(string contentType)
	{
		// An unknown content type yields null instead of throwing.
		if (!ContentTypeDescriptions.TryGetValue(contentType, out var description))
			return null;

		return description.FileNameExtension;
	}

	public static T ParseValue<T>(string text) where T : IConvertible
	{
		return ContentTypeTable<T>.Instance.FindByKey(text);
	}

	public static T ParseValueInvariant<T>(string text) where T : IConvertible
	{
		// Resolves the text through the table's FindByExtension lookup.
		return ContentTypeTable<T>.Instance.FindByExtension(text);
	}
}
