internal sealed partial class FontDirectory
{
  /// <summary>
  /// Holds one group's entries in the order they were read; GetEntries returns the stored array
  /// itself, so callers share it.
  /// </summary>
  internal readonly struct TableGroup
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FontDirectory.TableEntry[] entries;

    public TableGroup(FontDirectory.TableEntry[] unitedFontFileSetFamilies)
    {
      this.entries = unitedFontFileSetFamilies;
    }

    public FontDirectory.TableEntry[] GetEntries() => this.entries;
  }
}
