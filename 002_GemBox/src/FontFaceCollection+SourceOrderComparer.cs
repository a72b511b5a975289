/*
 * Singleton comparer that sorts first-seen document names by CultureName order and, for equal
 * keys, puts higher source indexes first.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class FontFaceCollection
{
  private sealed class SourceOrderComparer : IComparer<KeyValuePair<CultureName, FaceSource>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly SourceOrderComparer Instance = new SourceOrderComparer();

    private SourceOrderComparer()
    {
    }

    public int Compare(KeyValuePair<CultureName, FaceSource> x, KeyValuePair<CultureName, FaceSource> y)
    {
      var keyComparison = x.Key.CompareTo(y.Key);
      if (keyComparison == 0)
        return x.Value.CompareTo(y.Value);

      return keyComparison;
    }
  }
}
