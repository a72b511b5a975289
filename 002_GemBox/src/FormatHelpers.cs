using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal abstract class FormatHelpers
{
    protected FormatHelpers() { }

    public static readonly IFormatProvider InvariantProvider = CultureInfo.InvariantCulture;

    /// <summary>
    /// Joins item texts with a separator. A null useAnd gives a plain join; otherwise the last item
    /// gets one of two resource-string conjunctions. Empty input gives an empty string and one item
    /// is returned unchanged, so no conjunction is added for fewer than two items.
    /// </summary>
    public static string JoinItems(IEnumerable items, string separator, bool? useAnd)
    {
        // Calls ToString on every item, so a null element throws here.
        string[] texts = items.Cast<object>().Select(item => item.ToString()).ToArray();

        int count = texts.Length;
        switch (count)
        {
            case 0:
                return string.Empty;
            case 1:
                return texts[0];
            default:
                if (useAnd is null)
                {
                    return string.Join(separator, texts);
                }

                StringBuilder builder = StringBuilderPool.Acquire(16);
                builder.Append(texts[0]);

                // Starts at 1 and stops before the last item, which is appended after the
                // conjunction; with two items the loop body never runs and the result is first,
                // conjunction, last.
                for (int index = 1; index < texts.Length - 1; index++)
                {
                    builder.Append(separator).Append(texts[index]);
                }

                // The conjunction text replaces the separator before the last item, so it must
                // carry its own spacing. For three items the result is a, separator, b,
                // conjunction, c.
                builder.Append(useAnd.GetValueOrDefault() ? ResourceStrings.ResolveString(1898389220) : ResourceStrings.ResolveString(1898156902));
                builder.Append(texts[texts.Length - 1]);

                return StringBuilderPool.GetStringAndRelease(builder);
        }
    }

    /// <summary>
    /// Formats with the invariant culture so numbers and dates in messages do not change with the
    /// user's locale.
    /// </summary>
    public static string FormatInvariant(string a, object[] b)
    {
        return string.Format(InvariantProvider, a, b);
    }

    public static string FormatTwo(object a, object b) => FormatInvariant(ResourceStrings.ResolveString(1898156953), new object[] { a, b });
    public static string FormatValue(object a) => FormatInvariant(ResourceStrings.ResolveString(1898157013), new object[] { a });
    public static string FormatItem(object a) => FormatInvariant(ResourceStrings.ResolveString(1898157039), new object[] { a });
    public static string FormatEntry(object a) => FormatInvariant(ResourceStrings.ResolveString(1898156040), new object[] { a });
    public static string FormatField(object a) => FormatInvariant(ResourceStrings.ResolveString(1898156065), new object[] { a });
    /// <summary>
    /// Items are joined with the conjunction variant chosen by false, then placed into a
    /// single-argument message.
    /// </summary>
    public static string FormatList(object[] a) => FormatInvariant(ResourceStrings.ResolveString(1898156142), new object[] { JoinItems(a, ResourceStrings.ResolveString(1898437567), false) });
    public static string FormatToken(object a) => FormatInvariant(ResourceStrings.ResolveString(1898156215), new object[] { a });
    public static string FormatName(object a) => FormatInvariant(ResourceStrings.ResolveString(1898156251), new object[] { a });
    public static string FormatPairValues(object a, object b) => FormatInvariant(ResourceStrings.ResolveString(1898156281), new object[] { a, b });
    public static string FormatIndex(int a) => FormatInvariant(ResourceStrings.ResolveString(1898156289), new object[] { a });
    public static string FormatObjectValue(object a) => FormatInvariant(ResourceStrings.ResolveString(1898156323), new object[] { a });
    public static string FormatText(string a) => FormatInvariant(ResourceStrings.ResolveString(1898156397), new object[] { a });
    public static string FormatLabel(string a) => FormatInvariant(ResourceStrings.ResolveString(1898156449), new object[] { a });
    public static string FormatTitle(string a) => FormatInvariant(ResourceStrings.ResolveString(1898157607), new object[] { a });
    public static string FormatKey(string a) => FormatInvariant(ResourceStrings.ResolveString(1898157766), new object[] { a });
    public static string FormatKeyValue(string a, string b) => FormatInvariant(ResourceStrings.ResolveString(1898157824), new object[] { a, b });
    public static string FormatPath(string a) => FormatInvariant(ResourceStrings.ResolveString(1898157932), new object[] { a });
    public static string FormatMessage(string a) => FormatInvariant(ResourceStrings.ResolveString(1898158010), new object[] { a });
    public static string FormatRange(object a, object b) => FormatInvariant(ResourceStrings.ResolveString(1898158028), new object[] { a, b });
    public static string FormatTriple(object a, object b, object c) => FormatInvariant(ResourceStrings.ResolveString(1898157072), new object[] { a, b, c });
    public static string FormatSource(object a) => FormatInvariant(ResourceStrings.ResolveString(1898157143), new object[] { a });
    /// <summary>
    /// Member names are joined with the conjunction variant chosen by true before formatting, so
    /// the template sees one combined string.
    /// </summary>
    public static string FormatTypeMembers(Type a, string[] b) => FormatInvariant(ResourceStrings.ResolveString(1898157238), new object[] { a, JoinItems(b, ResourceStrings.ResolveString(1898437567), true) });
}
