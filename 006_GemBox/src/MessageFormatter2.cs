/*
 * Builds message strings from resource fragments and integers. Most pair formatters differ only in
 * the postfix they pass to FormatResult. JoinList fills a format template with a name and a joined
 * parameter list.
 */
using System.Collections.Generic;

internal abstract class MessageFormatter2 : ErrorMessages2
{
    protected MessageFormatter2()
    {
    }

    /// <summary>
    /// The template receives two arguments: functionName and the parameters joined with a resource
    /// separator.
    /// </summary>
    public static string JoinList(string functionName, IEnumerable<string> parameters)
    {
        return StringFormatter.Format(ResourceStrings.GetString(-1864721828), new object[] { functionName, StringFormatter.Join(parameters, ResourceStrings.GetString(-1865244128), false) });
    }

    public static string FormatRowPair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864721779));
    }

    public static string FormatColumnPair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864721680));
    }

    public static string FormatTilePair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864721689));
    }

    public static string FormatBlockPair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864721682));
    }

    public static string FormatStripePair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864700020));
    }

    public static string FormatCellPair(int resultType, int resultIndex)
    {
        return MessageFormatter2.FormatResult(resultType, resultIndex, ResourceStrings.GetString(-1864721700));
    }

    /// <summary>
    /// Uses its own prefix and separator rather than FormatResult, so its output has no postfix,
    /// though the closing fragment is the same.
    /// </summary>
    public static string FormatPairMessage(int resultComponentOne, int resultComponentTwo)
    {
        return ResourceStrings.GetString(-1864721718) + resultComponentOne.ToString() + ResourceStrings.GetString(-1864722175) + resultComponentTwo.ToString() + ResourceStrings.GetString(-1865223385);
    }

    public static string FormatGridPair(int resultComponentOne, int resultComponentTwo)
    {
        return MessageFormatter2.FormatResult(resultComponentOne, resultComponentTwo, ResourceStrings.GetString(-1864722062));
    }

    public static string FormatRegionPair(int resultComponentOne, int resultComponentTwo)
    {
        return MessageFormatter2.FormatResult(resultComponentOne, resultComponentTwo, ResourceStrings.GetString(-1864922898));
    }

    /// <summary>
    /// Joins, in order, a fixed prefix, functionPostfix, a separator, the first number, another
    /// separator, the second number and a closing fragment, so only the postfix varies between the
    /// Format*Pair wrappers.
    /// </summary>
    private static string FormatResult(int resultComponentOne, int resultComponentTwo, string functionPostfix)
    {
        return ResourceStrings.GetString(-1864722067) + functionPostfix + ResourceStrings.GetString(-1864722083) + resultComponentOne.ToString() + ResourceStrings.GetString(-1864722100) + resultComponentTwo.ToString() + ResourceStrings.GetString(-1865223385);
    }
}
