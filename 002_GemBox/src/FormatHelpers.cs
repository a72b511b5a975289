/*
 * Builds culture-independent display strings. Every Format helper fills a format string resolved
 * from ResourceStrings by number, through string.Format with the invariant culture. JoinItems
 * turns any sequence into one string, joined either plainly or with a resolved conjunction before
 * the last item. FormatList and FormatTypeMembers use JoinItems for their lists. The class is
 * abstract with a protected constructor, so it cannot be created directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal abstract class FormatHelpers
{
    protected FormatHelpers() { }

    /// <summary>
    /// Invariant formatting keeps numbers and dates identical whatever the current thread culture
    /// is.
    /// </summary>
    public static readonly IFormatProvider InvariantProvider = CultureInfo.InvariantCulture;

    public static string JoinItems(IEnumerable items, string separator, bool? useAnd)
    {
        // Each item is turned into text with ToString before counting, so a null item throws here.
        string[] texts = items.Cast<object>().Select(item => item.ToString()).ToArray();

        int count = texts.Length;
        switch (count)
        {
            case 0:
                return string.Empty;
            case 1:
                return texts[0];
            default:
                // With useAnd null, string.Join puts the separator between every pair of items.
                if (useAnd is null)
                {
                    return string.Join(separator, texts);
                }

                // The builder comes from a pool and is handed back by GetStringAndRelease, so it
                // must not be touched after that call.
                StringBuilder builder = StringBuilderPool.Acquire(16);
                builder.Append(texts[0]);

                // The loop covers only the middle items. The last item is preceded by a resolved
                // conjunction instead of the separator, chosen by whether useAnd is true or false.
                // Example: a, b, c with separator ", " gives "a, b", then the conjunction, then c.
                // Two items give the first, the conjunction and the second.
                for (int index = 1; index < texts.Length - 1; index++)
                {
                    builder.Append(separator).Append(texts[index]);
                }

                builder.Append(useAnd.GetValueOrDefault() ? ResourceStrings.ResolveString(1898389220) : ResourceStrings.ResolveString(1898156902));
                builder.Append(texts[texts.Length - 1]);

                return StringBuilderPool.GetStringAndRelease(builder);
        }
    }

    public static string FormatInvariant(string format, object[] args)
    {
        return string.Format(InvariantProvider, format, args);
    }

    /// <summary>
    /// Each helper wraps its arguments in an object array for one resolved format string. A
    /// placeholder index beyond the supplied arguments makes string.Format throw FormatException.
    /// </summary>
    public static string FormatTwo(object first, object second) => FormatInvariant(ResourceStrings.ResolveString(1898156953), new object[] { first, second });
    public static string FormatValue(object value) => FormatInvariant(ResourceStrings.ResolveString(1898157013), new object[] { value });
    public static string FormatItem(object value) => FormatInvariant(ResourceStrings.ResolveString(1898157039), new object[] { value });
    public static string FormatEntry(object value) => FormatInvariant(ResourceStrings.ResolveString(1898156040), new object[] { value });
    public static string FormatField(object value) => FormatInvariant(ResourceStrings.ResolveString(1898156065), new object[] { value });
    /// <summary>
    /// Items here are joined with useAnd false, while FormatTypeMembers joins member names with
    /// useAnd true, so the two pick different conjunctions.
    /// </summary>
    public static string FormatList(object[] items) => FormatInvariant(ResourceStrings.ResolveString(1898156142), new object[] { JoinItems(items, ResourceStrings.ResolveString(1898437567), false) });
    public static string FormatToken(object value) => FormatInvariant(ResourceStrings.ResolveString(1898156215), new object[] { value });
    public static string FormatName(object name) => FormatInvariant(ResourceStrings.ResolveString(1898156251), new object[] { name });
    public static string FormatPairValues(object first, object second) => FormatInvariant(ResourceStrings.ResolveString(1898156281), new object[] { first, second });
    public static string FormatIndex(int index) => FormatInvariant(ResourceStrings.ResolveString(1898156289), new object[] { index });
    public static string FormatObjectValue(object value) => FormatInvariant(ResourceStrings.ResolveString(1898156323), new object[] { value });
    public static string FormatText(string text) => FormatInvariant(ResourceStrings.ResolveString(1898156397), new object[] { text });
    public static string FormatLabel(string label) => FormatInvariant(ResourceStrings.ResolveString(1898156449), new object[] { label });
    public static string FormatTitle(string title) => FormatInvariant(ResourceStrings.ResolveString(1898157607), new object[] { title });
    public static string FormatKey(string key) => FormatInvariant(ResourceStrings.ResolveString(1898157766), new object[] { key });
    public static string FormatKeyValue(string key, string value) => FormatInvariant(ResourceStrings.ResolveString(1898157824), new object[] { key, value });
    public static string FormatPath(string path) => FormatInvariant(ResourceStrings.ResolveString(1898157932), new object[] { path });
    public static string FormatMessage(string message) => FormatInvariant(ResourceStrings.ResolveString(1898158010), new object[] { message });
    public static string FormatRange(object first, object second) => FormatInvariant(ResourceStrings.ResolveString(1898158028), new object[] { first, second });
    public static string FormatTriple(object first, object second, object third) => FormatInvariant(ResourceStrings.ResolveString(1898157072), new object[] { first, second, third });
    public static string FormatSource(object value) => FormatInvariant(ResourceStrings.ResolveString(1898157143), new object[] { value });
    public static string FormatTypeMembers(Type type, string[] memberNames) => FormatInvariant(ResourceStrings.ResolveString(1898157238), new object[] { type, JoinItems(memberNames, ResourceStrings.ResolveString(1898437567), true) });
}
