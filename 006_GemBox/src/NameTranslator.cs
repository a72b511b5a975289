/// <summary>
/// Maps a kind, name and variant onto strings from a fixed translation table. The static
/// constructor registers fifteen resource-string pairs with a NameTableBuilder and stores the
/// result of ccjk in Translations. Translate never reads Translations; each value it returns is the
/// first string of one of the registered pairs. Matching uses ordinal, case-sensitive string
/// equality, and only three kinds are recognized; any other kind, or a name that no branch matches,
/// yields null.
/// </summary>
internal static class NameTranslator
{
    public static readonly NameTableBuilder Translations;
    
    /// <summary>
    /// This runs once, before the class is first used. Each pair's first string is returned by
    /// exactly one branch of Translate, and the fifteen branches together cover all fifteen pairs.
    /// </summary>
    static NameTranslator()
    {
        var builder = new NameTableBuilder();
        builder.ccji(ResourceStrings.GetString(-1865304512), ResourceStrings.GetString(-1865307498));
        builder.ccji(ResourceStrings.GetString(-1865304389), ResourceStrings.GetString(-1865307505));
        builder.ccji(ResourceStrings.GetString(-1865307418), ResourceStrings.GetString(-1865307429));
        builder.ccji(ResourceStrings.GetString(-1865307261), ResourceStrings.GetString(-1865307447));
        builder.ccji(ResourceStrings.GetString(-1865307848), ResourceStrings.GetString(-1865307876));
        builder.ccji(ResourceStrings.GetString(-1865307896), ResourceStrings.GetString(-1865307796));
        builder.ccji(ResourceStrings.GetString(-1865307816), ResourceStrings.GetString(-1865307716));
        builder.ccji(ResourceStrings.GetString(-1865307736), ResourceStrings.GetString(-1865307776));
        builder.ccji(ResourceStrings.GetString(-1865307652), ResourceStrings.GetString(-1865307694));
        builder.ccji(ResourceStrings.GetString(-1865307700), ResourceStrings.GetString(-1865308126));
        builder.ccji(ResourceStrings.GetString(-1865308132), ResourceStrings.GetString(-1865308046));
        builder.ccji(ResourceStrings.GetString(-1865308052), ResourceStrings.GetString(-1865308092));
        builder.ccji(ResourceStrings.GetString(-1865307982), ResourceStrings.GetString(-1865308011));
        builder.ccji(ResourceStrings.GetString(-1865308031), ResourceStrings.GetString(-1865307932));
        builder.ccji(ResourceStrings.GetString(-1865307952), ResourceStrings.GetString(-1865306317));
        Translations = builder.ccjk();
    }

    public static string Translate(string kind, string name, object variant)
    {
        // For the first kind, the variant is checked before the name. The variant is compared
        // through its ToString text.
        if (kind == ResourceStrings.GetString(-1865305232))
        {
            string variantText = variant != null ? variant.ToString() : null;
            // This one variant returns the same result whatever the name is.
            if (variantText == ResourceStrings.GetString(-1865305558))
                return ResourceStrings.GetString(-1865307261);

            // A null variant is handled the same as this specific variant text; any other variant
            // text returns null.
            if (variantText == ResourceStrings.GetString(-1865306321) || variantText == null)
            {
                // Five names are recognized here, each mapped to a different pair.
                if (name == ResourceStrings.GetString(-1865305908))
                    return ResourceStrings.GetString(-1865304512);
                if (name == ResourceStrings.GetString(-1865304263))
                    return ResourceStrings.GetString(-1865307418);
                if (name == ResourceStrings.GetString(-1865304299))
                    return ResourceStrings.GetString(-1865307848);
                if (name == ResourceStrings.GetString(-1865304312))
                    return ResourceStrings.GetString(-1865307896);
                if (name == ResourceStrings.GetString(-1865304213))
                    return ResourceStrings.GetString(-1865307816);

                return null;
            }

            return null;
        }

        // The second kind ignores the variant and recognizes only four names; the name tested
        // first in the other two kinds returns null here.
        if (kind == ResourceStrings.GetString(-1865305253))
        {
            if (name == ResourceStrings.GetString(-1865304263))
                return ResourceStrings.GetString(-1865308052);
            if (name == ResourceStrings.GetString(-1865304299))
                return ResourceStrings.GetString(-1865307982);
            if (name == ResourceStrings.GetString(-1865304312))
                return ResourceStrings.GetString(-1865308031);
            if (name == ResourceStrings.GetString(-1865304213))
                return ResourceStrings.GetString(-1865307952);

            return null;
        }

        // The third kind also ignores the variant and accepts the same five names as the first
        // kind, but each maps to a different pair.
        if (kind == ResourceStrings.GetString(-1865305159))
        {
            if (name == ResourceStrings.GetString(-1865305908))
                return ResourceStrings.GetString(-1865304389);
            if (name == ResourceStrings.GetString(-1865304263))
                return ResourceStrings.GetString(-1865307736);
            if (name == ResourceStrings.GetString(-1865304299))
                return ResourceStrings.GetString(-1865307652);
            if (name == ResourceStrings.GetString(-1865304312))
                return ResourceStrings.GetString(-1865307700);
            if (name == ResourceStrings.GetString(-1865304213))
                return ResourceStrings.GetString(-1865308132);

            return null;
        }

        return null;
    }
}
