/*
 * Wraps an inner ClipPath length together with a stretched flag. Whether the value is defined, how
 * it hashes and how it is formatted all depend on the inner value.
 */
using System;
using System.Diagnostics;

internal sealed class StretchedLength : LengthValueBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool stretched;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ClipPath innerLength;

    public StretchedLength(ClipPath innerLength, bool stretched) {
        this.innerLength = innerLength;
        this.stretched = stretched;
    }

    public override LengthKind GetKind() {
        return LengthKind.Stretched;
    }

    public override bool IsStretched() {
        return stretched;
    }

    public override bool IsDefined() {
        // Defined-ness comes entirely from the inner length; the stretched flag plays no part.
        return GetInnerLength().bzjy();
    }

    public ClipPath GetInnerLength() {
        return innerLength;
    }

    internal override void HashInto(ref HashBuilder hash) {
        // The inner length is hashed before the flag, so two values with equal inner lengths and
        // equal flags produce the same hash.
        GetInnerLength().bzka(ref hash);
        hash.bjpe(stretched.GetHashCode());
    }

    public override bool Equals(LengthValueBase other) {
        // A value that is not a StretchedLength casts to null, which makes the comparison false.
        return EqualsStretched(other as StretchedLength);
    }

    public bool EqualsStretched(StretchedLength other) {
        return other != null && stretched == other.stretched && GetInnerLength() == other.GetInnerLength();
    }

    public override string __n2424047c07da8e709cddbe82(string format, IFormatProvider provider) {
        // The format string comes from StringTable. Argument 0 is the formatted inner length and
        // argument 1 is the flag.
        return string.Format(provider, StringTable.GetLabel(-535403815), GetInnerLength().ToString(format, provider), stretched);
    }
}
