using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Helpers the files call for string, span, dictionary, regex and reflection operations that
/// newer .NET has built in; each forwards to the built-in method of the same meaning.
/// </summary>
internal static class CharUtilities
{
	public static bool ContainsChar(string text, char value) => text.Contains(value);

	public static bool Contains(string text, char value) => text.Contains(value);

	public static bool Contains<T>(ReadOnlySpan<T> span, T value) where T : IEquatable<T> => span.Contains(value);

	public static bool EndsWith(string text, char value) => text.EndsWith(value);

	public static bool StartsWith(string text, char value) => text.StartsWith(value);

	public static bool TryAdd<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, TValue value) => dictionary.TryAdd(key, value);

	public static bool faa<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, TValue value) => dictionary.TryAdd(key, value);

	public static Regex.ValueMatchEnumerator EnumerateMatches(Regex regex, ReadOnlySpan<char> input) => regex.EnumerateMatches(input);

	public static MemberInfo GetMemberWithSameMetadataDefinition(Type type, MemberInfo member) => type.GetMemberWithSameMetadataDefinitionAs(member);

	public static bool IsGenericMethodParameter(Type type) => type.IsGenericMethodParameter;
}
