/*
 * Parses a whitespace-separated option string into three named slots and hands them to the style.
 * A value that ArgParser accepts as a global value ends the work at once. Otherwise each token is
 * sorted: a number goes to one slot, an identifier from the first keyword set to another, and one
 * from the second set to the third. An unknown identifier or a rejected TrySet ends parsing with
 * nothing applied. A token that is neither a number nor an identifier only stops the loop, and the
 * slots gathered so far are still applied.
 */
using System.Text;

internal static class OptionStringParser
{
    /// <summary>
    /// Returns true only when the value equals one of four resource strings; string == is ordinal
    /// and case-sensitive.
    /// </summary>
    static bool IsPrimaryKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1865193199) || value == ResourceStrings.GetString(-1865344509) || value == ResourceStrings.GetString(-1865047889) || value == ResourceStrings.GetString(-1865344462))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as IsPrimaryKeyword, against a set of five strings.
    /// </summary>
    static bool IsSecondaryKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1865404965) || value == ResourceStrings.GetString(-1865404480) || value == ResourceStrings.GetString(-1865404892) || value == ResourceStrings.GetString(-1865404905) || value == ResourceStrings.GetString(-1865341499))
        {
            return true;
        }

        return false;
    }

    internal static void Parse(string value, ComputedStyle style, ParseContext context)
    {
        // All three slots start as null, so any slot that no token fills reaches ApplyOptions
        // still null.
        OptionMap options = new OptionMap()
        {
            {
                ResourceStrings.GetString(-1865344110), null
            },
            {
                ResourceStrings.GetString(-1865344397), null
            },
            {
                ResourceStrings.GetString(-1865344465), null
            }
        };

        if (ArgParser.TryApplyGlobalValue(value, style, options.Keys, context))
        {
            return;
        }

        string token;

        int position = 0;
        // SkipWhitespace advances position by reference, and the loop runs only while it returns
        // true.
        while (ArgParser.SkipWhitespace(value, ref position))
        {
            if (ArgParser.TryReadNumber(value, ref position, out token))
            {
                if (!options.TrySet(ResourceStrings.GetString(-1865344397), token))
                {
                    return;
                }
            }
            else
            {
                if (!ArgParser.TryReadIdentifier(value, ref position, out token, false))
                {
                    // Here the loop breaks, so the style still gets the options read so far,
                    // unlike the returns around it.
                    break;
                }

                if (IsPrimaryKeyword(token))
                {
                    if (!options.TrySet(ResourceStrings.GetString(-1865344110), token))
                    {
                        return;
                    }
                }
                else if (IsSecondaryKeyword(token))
                {
                    if (!options.TrySet(ResourceStrings.GetString(-1865344465), token))
                    {
                        return;
                    }
                }
                else
                {
                    // An identifier outside both keyword sets returns, so ApplyOptions is never
                    // called.
                    return;
                }
            }
        }

        style.ApplyOptions(options, context);
    }
}
