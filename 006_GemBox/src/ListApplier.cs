/// <summary>
/// Reads up to three parts of a shorthand value into an OptionMap whose three keys start as null,
/// then applies the map to the ComputedStyle. A global keyword handled by ArgParser ends the method
/// at once. Otherwise each quoted string or the one special identifier (resource -1865044465) fills
/// the first key, a position keyword the second and a type keyword the third. Any other identifier,
/// or a failing TrySet, returns without applying anything. A token that is neither a string nor an
/// identifier only stops the scan, and what was collected is still applied.
/// </summary>
internal static class ListApplier
{
    public static void ValidateTokens(string A_0, ComputedStyle A_1, ParseContext A_2)
    {
        OptionMap dictionary = new OptionMap
        {
            { ResourceStrings.GetString(-1865044461), null },
            { ResourceStrings.GetString(-1865044371), null },
            { ResourceStrings.GetString(-1865044391), null }
        };
        if (ArgParser.TryApplyGlobalKeyword(A_0, A_1, dictionary.Keys, A_2))
        {
            return;
        }
        int num = 0;
        while (ArgParser.HasNext(A_0, ref num))
        {
            string text;
            if (!ArgParser.TryReadString(A_0, ref num, out text))
            {
                if (!ArgParser.TryReadIdentifier(A_0, ref num, out text, false))
                {
                    break;
                }
                if (text == ResourceStrings.GetString(-1865044465))
                {
                    if (!dictionary.TrySet(ResourceStrings.GetString(-1865044461), text))
                    {
                        return;
                    }
                }
                else if (ArgParser.IsPositionKeyword(text))
                {
                    if (!dictionary.TrySet(ResourceStrings.GetString(-1865044371), text))
                    {
                        return;
                    }
                }
                else
                {
                    if (!ArgParser.IsTypeKeyword(text))
                    {
                        return;
                    }
                    if (!dictionary.TrySet(ResourceStrings.GetString(-1865044391), text))
                    {
                        return;
                    }
                }
            }
            else if (!dictionary.TrySet(ResourceStrings.GetString(-1865044461), text))
            {
                return;
            }
        }
        A_1.ApplyShorthand(dictionary, A_2);
    }
}
