/*
 * Lookup key for a face by family name and simulation style, used for the name-and-style table.
 * Names compare ordinally ignoring case, while styles must match exactly.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class FontFaceCollection
{
  private readonly struct FaceKey : IEquatable<FaceKey>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string familyName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontSimulation style;

    /// <exception cref="ArgumentNullException"><paramref name="fontFamilyName"/> is <see langword="null" />.</exception>
    public FaceKey(string fontFamilyName, FontSimulation fontStyle)
    {
      // A null name throws here, so a lookup with a null name fails instead of matching nothing.
      if (fontFamilyName == null)
        throw new ArgumentNullException(ResourceStrings.ResolveString(1898192803));

      this.familyName = fontFamilyName;
      this.style = fontStyle;
    }

    public string GetFamilyName() => this.familyName;

    public FontSimulation GetStyle() => this.style;

    public bool Equals(FaceKey other) => this.GetStyle() == other.GetStyle() && this.GetFamilyName().Equals(other.GetFamilyName(), StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj)
    {
      if (obj is FaceKey)
      {
        var other = (FaceKey)obj;
        return this.Equals(other);
      }

      return false;
    }

    /// <summary>
    /// The hash has to agree with Equals: names that differ only in case must hash alike, which is
    /// why the name part uses the case-insensitive hash combined with the style value.
    /// </summary>
    public override int GetHashCode() => HashHelper2.Finish(HashHelper2.Mix(EqualityExtensions.GetOrdinalIgnoreCaseHashCode(this.GetFamilyName()) + (int)this.GetStyle()));

    public override string ToString() => string.Format(null, ResourceStrings.ResolveString(1898192854), this.GetFamilyName(), this.GetStyle());
  }
}
