/*
 * Key that pairs a culture with a family name uppercased invariantly; names are grouped per
 * culture with it before they are merged by name. Equality and hashing both use the LCID and the
 * uppercase name, compared ordinally, so the two stay consistent. CompareTo sets the order in
 * which cultures compete for a name.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed partial class FontFaceCollection
{
  private readonly struct CultureName : IEquatable<CultureName>, IComparable<CultureName>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly CultureInfo culture;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly string normalizedName;

    internal CultureName(CultureInfo culture, string name)
    {
      this.culture = culture;
      this.normalizedName = name.ToUpperInvariant();
    }

    public bool Equals(CultureName other) => this.culture.LCID == other.culture.LCID && this.normalizedName == other.normalizedName;

    public override bool Equals(object obj)
    {
      if (obj is CultureName)
      {
        var other = (CultureName)obj;
        return this.Equals(other);
      }

      return false;
    }

    /// <summary>
    /// Cultures whose LCID has 9 in its low ten bits come first, with LCID 0x0409 ahead of the rest
    /// of that group, which otherwise sorts by ascending LCID. All other cultures follow in
    /// descending LCID, and ties fall back to an ordinal name comparison. For example, 0x0409 sorts
    /// before 0x0809, which sorts before 0x040C, which sorts before 0x0407.
    /// </summary>
    public int CompareTo(CultureName other)
    {
      var thisSpecies = this.culture.LCID;
      var otherSpecies = other.culture.LCID;

      if ((thisSpecies & 0x3FF) == 0x9)
      {
        if ((otherSpecies & 0x3FF) == 0x9)
        {
          if (thisSpecies == 0x0409)
          {
            if (otherSpecies != 0x0409)
              return -1;
          }
          else if (otherSpecies == 0x0409)
          {
            return 1;
          }

          var firstDiff = thisSpecies - otherSpecies;
          if (firstDiff != 0)
            return firstDiff;
        }
        else
        {
          return -1;
        }
      }
      else
      {
        if ((otherSpecies & 0x3FF) == 0x9)
          return 1;

        var firstDiff = -(thisSpecies - otherSpecies);
        if (firstDiff != 0)
          return firstDiff;
      }

      return string.CompareOrdinal(this.normalizedName, other.normalizedName);
    }

    public override int GetHashCode() => HashHelper2.Finish(HashHelper2.Mix(this.culture.LCID) + this.normalizedName.GetHashCode());

    public override string ToString() => this.culture.ToString() + ResourceStrings.ResolveString(1898437289) + this.normalizedName;
  }
}
