/// <summary>
/// Parses a whitespace-separated option string into three named slots and applies them to the
/// target. A keyword accepted by TokenParser.TryDispatchKeyword ends parsing immediately. Otherwise
/// each token fills a slot by kind: value tokens and one specific word go to the first slot, colour
/// keywords to the second, and numeric or keyword tokens to the third. An unrecognised token, or a
/// TrySet that returns false, exits without touching the target.
/// </summary>
internal static class OptionParser
{

    public static void ParseOptions(string text, PropertySet2 target, ConfigContext context)
    {


        // Each slot starts as null, so a slot no token fills reaches SetValues unset.
        NameTable2 values = new NameTable2 {

            {
                StringTable.GetString(-1060913391)
                , null
            },
            {
                StringTable.GetString(-1060913313)
                , null
            },
            {
                StringTable.GetString(-1060917077)
                , null
            }
        };
        if (TokenParser.TryDispatchKeyword(text, target, values.Keys, context))
        {
            return;
        }

        string token;
        int position = 0;
        while (TokenParser.SkipWhitespace(text, ref position))
        {
            if (TokenParser.ReadValueToken(text, ref position, out token))
            {
                if (!values.TrySet(StringTable.GetString(-1060913391), token))
                {
                    return;
                }
                continue;
            }

            // A token ReadToken cannot read ends the loop, but the slots collected so far are
            // still applied below.
            if (!TokenParser.ReadToken(text, ref position, out token, false))
            {
                break;
            }
            if (token == StringTable.GetString(-1060913283))
            {
                if (!values.TrySet(StringTable.GetString(-1060913391), token))
                {
                    return;
                }
            }
            else if (TokenParser.IsColorKeyword(token))
            {
                if (!values.TrySet(StringTable.GetString(-1060913313), token))
                {
                    return;
                }
            }
            else if (TokenParser.IsNumericOrKeyword(token))
            {
                if (!values.TrySet(StringTable.GetString(-1060917077), token))
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        target.SetValues(values, context);
    }

}
