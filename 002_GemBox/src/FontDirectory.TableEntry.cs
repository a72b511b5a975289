internal sealed partial class FontDirectory
{
  /// <summary>
  /// Immutable pair of a 16-bit key and its values: the constructor stores firstIndex as the key
  /// and the lastIndex array as the values, and GetValues hands back that same array.
  /// </summary>
  internal readonly struct TableEntry
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort key;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort[] values;

    public TableEntry(ushort firstIndex, ushort[] lastIndex)
    {
      this.key = firstIndex;
      this.values = lastIndex;
    }

    public ushort GetKey() => this.key;

    public ushort[] GetValues() => this.values;
  }
}
