internal sealed partial class FallbackTable : ComponentBase<FallbackTable>, IReadable
{
  public FallbackTable() : base(wordEntry, dwordEntry) {}
  static FallbackTable()
  {
    // This shares ConfigTable's name key, with 14 instead of 15.
    wordEntry = new TypedTable<ushort>.ConfigEntry(StringLookup.Get(-956387631), 14);
    // A ConfigReference takes only a name, unlike ConfigTable's ConfigEntry with value 2U.
    dwordEntry = new TypedTable<uint>.ConfigReference(StringLookup.Get(-956450785));
  }
}
