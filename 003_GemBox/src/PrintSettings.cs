/*
 * Holds a format version that defaults to 1, a ScopeKind, a depth and a list of strings. Transform
 * returns a new instance made by the private copy constructor.
 */
using System.Collections.Generic;

internal sealed class PrintSettings : ISelfTransform
{
    public PrintSettings() { }

    /// <summary>
    /// The entries are copied item by item into the new instance's own list, so adding to one list
    /// does not change the other. The other values are assigned as they are.
    /// </summary>
    private PrintSettings(PrintSettings copy)
    {
        SetFormatVersion(copy.GetFormatVersion());
        SetNestedSettings(copy.GetNestedSettings());
        SetDepth(copy.GetDepth());
        for (int i = 0; i < copy.GetEntries().Count; i++)
            GetEntries().Add(copy.GetEntries()[i]);
    }

    private ushort formatVersion = 1;
    public ushort GetFormatVersion()
    {
        return formatVersion;
    }
    public void SetFormatVersion(ushort capitalized)
    {
        formatVersion = capitalized;
    }

    private ScopeKind nestedSettings;
    public ScopeKind GetNestedSettings()
    {
        return nestedSettings;
    }
    public void SetNestedSettings(ScopeKind capitalized)
    {
        nestedSettings = capitalized;
    }

    private int depth;
    public int GetDepth()
    {
        return depth;
    }
    public void SetDepth(int capitalized)
    {
        depth = capitalized;
    }

    private System.Collections.Generic.IList<string> entries = new List<string>();
    public System.Collections.Generic.IList<string> GetEntries()
    {
        return entries;
    }
    /// <summary>
    /// The given list is stored directly, not copied, so later changes the caller makes show
    /// through GetEntries.
    /// </summary>
    public void SetEntries(System.Collections.Generic.IList<string> capitalized)
    {
        entries = capitalized;
    }

    public ISelfTransform Transform()
    {
        return new PrintSettings(this);
    }
}
