/*
 * Records where a document family name was first found: the trimmed name, the index of its
 * resource, and the font document it came from.
 */
using System.Diagnostics;

internal sealed partial class FontFaceCollection
{
  private readonly struct FaceSource : System.IComparable<FaceSource>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int sourceIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontDocument font;

    internal FaceSource(string name, int fileSetIndex, FontDocument font)
    {
      this.name = name;
      this.sourceIndex = fileSetIndex;
      this.font = font;
    }

    /// <summary>
    /// Each call builds a new CustomFontFamily keyed by the base URI and the name.
    /// </summary>
    public CustomFontFamily CreateFace(System.Uri expectedFileSetBaseUri) => new CustomFontFamily(CacheKey.Create(expectedFileSetBaseUri, this.name), this.sourceIndex, this.font);

    /// <summary>
    /// Puts higher source indexes first; indexes 2 and 0 give 0 - 2 = -2, so index 2 sorts ahead.
    /// </summary>
    public int CompareTo(FaceSource other) => other.sourceIndex - this.sourceIndex;

    public override string ToString() => string.Format(null, ResourceStrings.ResolveString(1898192763), this.sourceIndex, this.name);
  }
}
