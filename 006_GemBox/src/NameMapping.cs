/// <summary>
/// Writes one fixed element through the MarkupWriter: afyb starts it with a name from
/// ResourceStrings, each afyc call adds a pair of resource strings, and afxz ends the chain.
/// </summary>
internal static class NameMapping
{
    /// <summary>
    /// Each GetString key is resolved when this runs, so the written text follows the resource
    /// table rather than any literal here.
    /// </summary>
    public static void AddNames(MarkupWriter writer, ExportContext context)
    {
        // Every call is made on the value the previous call returned, so the pairs go out in the
        // order listed and afxz runs last.
        writer.afyb(ResourceStrings.GetString(-1864987438))
            .afyc(ResourceStrings.GetString(-1864975296), ResourceStrings.GetString(-1864975169))
            .afyc(ResourceStrings.GetString(-1864975115), ResourceStrings.GetString(-1864975133))
            .afyc(ResourceStrings.GetString(-1864977603), ResourceStrings.GetString(-1864977622))
            .afyc(ResourceStrings.GetString(-1864977565), ResourceStrings.GetString(-1864977580))
            .afyc(ResourceStrings.GetString(-1864977493), ResourceStrings.GetString(-1865215965))
            .afyc(ResourceStrings.GetString(-1864977508), ResourceStrings.GetString(-1864977525))
            .afyc(ResourceStrings.GetString(-1864977466), ResourceStrings.GetString(-1864977867))
            .afyc(ResourceStrings.GetString(-1864977907), ResourceStrings.GetString(-1864977794))
            .afyc(ResourceStrings.GetString(-1864977732), ResourceStrings.GetString(-1864977749))
            .afyc(ResourceStrings.GetString(-1864977690), ResourceStrings.GetString(-1864977708))
            .afyc(ResourceStrings.GetString(-1864978118), ResourceStrings.GetString(-1864978135))
            .afyc(ResourceStrings.GetString(-1864978064), ResourceStrings.GetString(-1864978065))
            .afyc(ResourceStrings.GetString(-1864977990), ResourceStrings.GetString(-1864978025))
            .afyc(ResourceStrings.GetString(-1864977939), ResourceStrings.GetString(-1864977958))
            .afyc(ResourceStrings.GetString(-1864978413), ResourceStrings.GetString(-1864978422))
            .afyc(ResourceStrings.GetString(-1864978355), ResourceStrings.GetString(-1864978246))
            .afyc(ResourceStrings.GetString(-1864978189), ResourceStrings.GetString(-1864978206))
            .afyc(ResourceStrings.GetString(-1864976606), ResourceStrings.GetString(-1864976624))
            .afyc(ResourceStrings.GetString(-1864976534), ResourceStrings.GetString(-1864976550))
            .afyc(ResourceStrings.GetString(-1864976485), ResourceStrings.GetString(-1864976503))
            .afyc(ResourceStrings.GetString(-1864976445), ResourceStrings.GetString(-1864976846))
            .afyc(ResourceStrings.GetString(-1864976883), ResourceStrings.GetString(-1864976774))
            .afyc(ResourceStrings.GetString(-1864976826), ResourceStrings.GetString(-1864976716))
            .afyc(ResourceStrings.GetString(-1865294039), ResourceStrings.GetString(-1865291894))
            .afyc(ResourceStrings.GetString(-1864976751), ResourceStrings.GetString(-1864976756))
            .afxz();
    }
}
