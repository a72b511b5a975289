/*
 * Wraps a GlyphKey as a name that compares and hashes by its text, ignoring case under ordinal
 * rules, so it can serve as a dictionary key. A null key, as in the default Unset value, is read
 * through GetInner as GlyphKey.Empty, so every comparison and hash works on that key's text
 * instead of failing.
 */
using System;
using System.Diagnostics;

internal struct CaseInsensitiveName : IEquatable<CaseInsensitiveName> {
    public CaseInsensitiveName(string name) : this(GlyphKey.CreateOrNull(name)) {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly CaseInsensitiveName Unset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphKey key;

    internal CaseInsensitiveName(GlyphKey key) {
        this.key = key;
    }

    internal GlyphKey GetInner() {
        return this.key ?? GlyphKey.Empty;
    }

    private string GetText() {
        return this.GetInner().ToString();
    }

    public override string ToString() {
        return this.GetText();
    }

    public bool Equals(CaseInsensitiveName other) {
        return string.Equals(this.GetText(), other.GetText(), StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj) {
        if (obj is CaseInsensitiveName) {
            CaseInsensitiveName other = (CaseInsensitiveName) obj;
            return this.Equals(other);
        }
        return false;
    }

    /// <summary>
    /// Hashes with the same ordinal ignore-case rule that Equals uses, so names that differ only in
    /// case, such as "Arial" and "ARIAL", give one hash and stay consistent with equality.
    /// </summary>
    public override int GetHashCode() {
        return StringComparer.OrdinalIgnoreCase.GetHashCode(this.GetText());
    }

    public static bool operator ==(CaseInsensitiveName left, CaseInsensitiveName right) {
        return left.Equals(right);
    }

    public static bool operator !=(CaseInsensitiveName left, CaseInsensitiveName right) {
        return !(left == right);
    }
}
