/*
 * Splits a value into tokens, sorts each token into one of eight named slots by its form, and
 * hands the filled slots to family.dbjb. Any token that cannot be placed stops the whole run. As a
 * result, dbjb is called only when every token found a slot, and never when TokenReader.bwuw
 * handles the text first.
 */
using System.Collections.Generic;

internal static class NameValidator
{
    /// <summary>
    /// The three Matches helpers compare with string ==, which is ordinal and case-sensitive, so
    /// only exact label matches count.
    /// </summary>
    private static bool MatchesFirstSet(string value)
    {
        if (value == StringTable.GetLabel(-535371339) || value == StringTable.GetLabel(-535371358) || value == StringTable.GetLabel(-535371312) || value == StringTable.GetLabel(-535371328))
            return true;
        return false;
    }

    private static bool MatchesSecondSet(string value)
    {
        if (value == StringTable.GetLabel(-535371288) || value == StringTable.GetLabel(-535371289) || value == StringTable.GetLabel(-535371497))
            return true;
        return false;
    }

    private static bool MatchesThirdSet(string value)
    {
        if (value == StringTable.GetLabel(-535371518) || value == StringTable.GetLabel(-535371457))
            return true;
        return false;
    }

    public static void ValidateNames(string text, FontFamilyInfo family, CssValue value)
    {
        // All eight slots start with a null value; each key is a label that the TryAdd calls below
        // reuse.
        UniqueStringDictionary properties = new UniqueStringDictionary();
        properties.Add(StringTable.GetLabel(-535371475), (string) null);
        properties.Add(StringTable.GetLabel(-535371438), (string) null);
        properties.Add(StringTable.GetLabel(-535371397), (string) null);
        properties.Add(StringTable.GetLabel(-535371621), (string) null);
        properties.Add(StringTable.GetLabel(-535371647), (string) null);
        properties.Add(StringTable.GetLabel(-535371615), (string) null);
        properties.Add(StringTable.GetLabel(-535371573), (string) null);
        properties.Add(StringTable.GetLabel(-535371531), (string) null);
        if (TokenReader.bwuw(text, family, properties.Keys, value))
            return;
        foreach (string part in TokenReader.bwui(text))
        {
            if (part == StringTable.GetLabel(-535672395))
            {
                // This token takes two slots, and the || means a refusal from the first returns
                // without trying the second.
                if (!properties.TryAdd(StringTable.GetLabel(-535371475), part) || !properties.TryAdd(StringTable.GetLabel(-535371573), part))
                    return;
            }
            else
            {
                double number;
                string unit;
                // Checked before bwup, so a token that fits both goes to the unit slots; it
                // returns only when both the first slot and the fallback slot refuse it.
                if (TokenReader.bwuq(part, out number, out unit))
                {
                    if (!properties.TryAdd(StringTable.GetLabel(-535371438), part) && !properties.TryAdd(StringTable.GetLabel(-535371621), part))
                        return;
                }
                else if (part == StringTable.GetLabel(-535371760) || TokenReader.bwup(part, out number))
                {
                    if (!properties.TryAdd(StringTable.GetLabel(-535371647), part))
                        return;
                }
                else if (TokenReader.bwuz(part))
                {
                    if (!properties.TryAdd(StringTable.GetLabel(-535371397), part))
                        return;
                }
                else if (MatchesFirstSet(part))
                {
                    if (!properties.TryAdd(StringTable.GetLabel(-535371615), part))
                        return;
                }
                else if (MatchesSecondSet(part))
                {
                    if (!properties.TryAdd(StringTable.GetLabel(-535371573), part))
                        return;
                }
                else if (MatchesThirdSet(part))
                {
                    // Tokens matching none of the tests above fall through to the default slot
                    // that the first branch also uses, except two labels that end the method
                    // outright.
                    if (!properties.TryAdd(StringTable.GetLabel(-535371531), part))
                        return;
                }
                else if (part == StringTable.GetLabel(-535804050) || part == StringTable.GetLabel(-535371761) || !properties.TryAdd(StringTable.GetLabel(-535371475), part))
                    return;
            }
        }
        // Reached only when no token caused an early return, including when bwui yields no tokens
        // at all.
        family.dbjb(properties, value);
    }
}
