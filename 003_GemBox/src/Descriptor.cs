/*
 * Defines a fixed catalogue of descriptor values, each holding a name, a numeric code, an alias, a
 * bit count, a save format name and an enabled flag. GetAll yields them in a set order. The three
 * Find methods scan that sequence in order and return the first match, or throw
 * LookupFailedException when nothing matches. Equality and hashing compare all six fields, so two
 * descriptors are equal only when every field matches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Fixed set of descriptors with lookup by code or alias.
/// </summary>
internal readonly struct Descriptor
{
    public readonly string Name;
    public readonly int Code;
    public readonly string Alias;
    public readonly int Bits;
    public readonly string SaveFormatName;
    public readonly bool IsEnabled;

    private Descriptor(
        string name,
        int code,
        string alias,
        int bits,
        string saveFormatName,
        bool isEnabled)
    {
        Name = name;
        Code = code;
        Alias = alias;
        Bits = bits;
        SaveFormatName = saveFormatName;
        IsEnabled = isEnabled;
    }

    public static readonly Descriptor Empty = new Descriptor(string.Empty, 0, string.Empty, 0, string.Empty, false);
    public static readonly Descriptor Option1 = new Descriptor(StringTable.avjf(247379124), 32772, StringTable.avjf(247379112), 20, StringTable.avjf(247379103), false);
    public static readonly Descriptor Option2 = new Descriptor(StringTable.avjf(247379086), 32780, StringTable.avjf(247379072), 32, StringTable.avjf(247379189), false);
    public static readonly Descriptor Option3 = new Descriptor(StringTable.avjf(247379170), 32781, StringTable.avjf(247379156), 48, StringTable.avjf(247379145), false);
    public static readonly Descriptor Option4 = new Descriptor(StringTable.avjf(247379766), 32782, StringTable.avjf(247379752), 64, StringTable.avjf(247379741), false);
    /// <summary>
    /// Option5 through Option11 all use code -1, so FindByCode(-1) always returns Option5, the
    /// first of them in GetAll order. Option5, Option6 and Option7 also pass the same string for
    /// name and alias.
    /// </summary>
    public static readonly Descriptor Option5 = new Descriptor(StringTable.avjf(247379722), -1, StringTable.avjf(247379722), 16, StringTable.avjf(247379712), false);
    public static readonly Descriptor Option6 = new Descriptor(StringTable.avjf(247379826), -1, StringTable.avjf(247379826), 16, StringTable.avjf(247379816), true);
    public static readonly Descriptor Option7 = new Descriptor(StringTable.avjf(247379803), -1, StringTable.avjf(247379803), 16, StringTable.avjf(247379793), true);
    public static readonly Descriptor Option8 = new Descriptor(StringTable.avjf(247379776), -1, StringTable.avjf(247379888), 16, StringTable.avjf(247379873), true);
    public static readonly Descriptor Option9 = new Descriptor(StringTable.avjf(247379850), -1, StringTable.avjf(247379962), 20, StringTable.avjf(247379947), true);
    public static readonly Descriptor Option10 = new Descriptor(StringTable.avjf(247379924), -1, StringTable.avjf(247379908), 64, StringTable.avjf(247379508), true);
    public static readonly Descriptor Option11 = new Descriptor(StringTable.avjf(247379489), -1, StringTable.avjf(247379475), 28, StringTable.avjf(247379460), true);

    /// <summary>Returns the descriptor with the given <see cref="Code"/>.</summary>
    public static Descriptor FindByCode(int code)
    {
        // The scan is linear and stops at the first match. For example, FindByCode(0) returns
        // Empty because Empty comes first.
        foreach (var descriptor in GetAll())
        {
            if (descriptor.Code == code)
                return descriptor;
        }

        // A missing code throws instead of returning Empty, so callers that want a fallback must
        // catch LookupFailedException.
        throw new LookupFailedException(StringTable.avjf(247379573));
    }

    /// <summary>Returns the descriptor with the given <see cref="Alias"/> (case-sensitive).</summary>
    public static Descriptor FindByAlias(string alias)
    {
        foreach (var descriptor in GetAll())
        {
            // The comparison is ordinal and case-sensitive. A null argument matches no descriptor,
            // because string.Equals(null) is false, so it ends in the exception below.
            if (descriptor.Alias.Equals(alias))
                return descriptor;
        }

        throw new LookupFailedException(StringTable.avjf(247379573));
    }

    /// <summary>Returns the descriptor by <see cref="Alias"/> or <see cref="Name"/> (case-insensitive).</summary>
    public static Descriptor FindByAliasOrLabel(string alias)
    {
        foreach (var descriptor in GetAll())
        {
            // Within one descriptor the alias is tried before the name, but descriptors are still
            // visited in GetAll order. A string that is the name of an earlier descriptor and the
            // alias of a later one therefore returns the earlier descriptor.
            if (descriptor.Alias.Equals(alias, StringComparison.OrdinalIgnoreCase) ||
                descriptor.Name.Equals(alias, StringComparison.OrdinalIgnoreCase))
                return descriptor;
        }

        throw new LookupFailedException(StringTable.avjf(247379573));
    }

    /// <summary>Enumerates all known descriptors.</summary>
    public static IEnumerable<Descriptor> GetAll()
    {
        // This order decides which descriptor wins when codes, aliases or names repeat, so
        // reordering these lines changes lookup results.
        yield return Empty;
        yield return Option1;
        yield return Option2;
        yield return Option3;
        yield return Option4;
        yield return Option5;
        yield return Option6;
        yield return Option7;
        yield return Option8;
        yield return Option9;
        yield return Option10;
        yield return Option11;
    }

    public static bool operator ==(Descriptor a, Descriptor b)
    {
        // String equality treats null and the empty string as different, so default(Descriptor),
        // whose strings are null, does not equal Empty.
        return a.Name == b.Name &&
               a.Code == b.Code &&
               a.Alias == b.Alias &&
               a.Bits == b.Bits &&
               a.SaveFormatName == b.SaveFormatName &&
               a.IsEnabled == b.IsEnabled;
    }

    public static bool operator !=(Descriptor a, Descriptor b) => !(a == b);

    public bool Matches(Descriptor other) => this == other;

    /// <summary>
    /// Boxed values of any other type, and null, return false.
    /// </summary>
    public override bool Equals(object obj) => obj is Descriptor other && Matches(other);

    public override int GetHashCode()
    {
        unchecked
        {
            // The null checks let default(Descriptor) be hashed without an exception.
            var hashCode = Name != null ? Name.GetHashCode() : 0;
            // Each step multiplies by 397 and XORs in the next field. The unchecked block lets the
            // products wrap around on overflow instead of throwing.
            hashCode = (hashCode * 397) ^ Code;
            hashCode = (hashCode * 397) ^ (Alias != null ? Alias.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ Bits;
            hashCode = (hashCode * 397) ^ (SaveFormatName != null ? SaveFormatName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ IsEnabled.GetHashCode();
            return hashCode;
        }
    }
}
