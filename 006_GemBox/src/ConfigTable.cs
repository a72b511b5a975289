internal sealed partial class ConfigTable : ComponentBase<ConfigTable>
{
  /// <summary>
  /// The static constructor has already filled both entries before any instance passes them to the
  /// base.
  /// </summary>
  public ConfigTable() : base(wordEntry, dwordEntry) {}
  static ConfigTable()
  {
    // This uses the same name key as FallbackTable, but with 15 where FallbackTable uses 14.
    wordEntry = new TypedTable<ushort>.ConfigEntry(StringLookup.Get(-956387631), 15);
    dwordEntry = new TypedTable<uint>.ConfigEntry(StringLookup.Get(-956450785), 2U);
  }
  private sealed class EmptyState
  {
    public EmptyState() {}
  }
}
