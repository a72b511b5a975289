/*
 * Maps content-type values to type names, file extensions, compression flags and parsed values.
 * The generic methods forward to ContentTypeMap<T>.Instance, a separate map for each closed type
 * T. The string-keyed methods look up the shared ContentTypes dictionary instead, and answer false
 * or null for a key it lacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GemBox.DrawingML;
using SkiaSharp;

internal static class ContentTypeHelper
{
	/// <summary>
	/// Keyed by content-type string. The shown code only reads it, so entries must be added before
	/// the string-keyed lookups below can succeed.
	/// </summary>
	internal static readonly IDictionary<string, ContentTypeDescriptionAttribute> ContentTypes = new Dictionary<string, ContentTypeDescriptionAttribute>();

	public static string GetTypeName<T>(T value) where T : IConvertible
	{
		return ContentTypeMap<T>.Instance.GetTypeName(value);
	}

	public static bool ShouldCompress<T>(T value) where T : IConvertible
	{
		return ContentTypeMap<T>.Instance.ShouldCompress(value);
	}

	public static bool ShouldCompressType(string contentType)
	{
		ContentTypeDescriptionAttribute description;
		if (!ContentTypes.TryGetValue(contentType, out description))
		{
			return false;
		}
		return description.ShouldCompress;
	}

	public static string GetFileExtension<T>(T value) where T : IConvertible
	{
		return ContentTypeMap<T>.Instance.GetFileExtension(value);
	}

	public static string GetFileExtensionOfType(string contentType)
	{
		ContentTypeDescriptionAttribute description;
		if (!ContentTypes.TryGetValue(contentType, out description))
		{
			return null;
		}
		return description.FileNameExtension;
	}

	public static T ParseValue<T>(string value) where T : IConvertible
	{
		return ContentTypeMap<T>.Instance.Parse(value);
	}

	public static T ParseValueOrDefault<T>(string value) where T : IConvertible
	{
		return ContentTypeMap<T>.Instance.ParseOrDefault(value);
	}
}
