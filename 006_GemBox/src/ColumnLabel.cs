/*
 * Supplies fixed strings for a name provider; every override returns a constant except
 * GetIndexedLabel, which appends cgll().ToString() to "section", so a value printing as "2" gives
 * "section2".
 */
using System.Runtime.CompilerServices;

/// <exclude/>
internal sealed class ColumnLabel : NameProviderBase
{
    public ColumnLabel(bfa owner, int index) : base(owner, index)
    {
    }

    [SpecialName]
    public override string __nfbc8493aaa8f6beada00efc3()
    {
        return "default";
    }

    [SpecialName]
    public override string GetTitle()
    {
        return "page";
    }

    [SpecialName]
    public override string GetIndexedLabel()
    {
        return "section" + cgll().ToString();
    }

    [SpecialName]
    public override string GetKind()
    {
        return "table";
    }
}
