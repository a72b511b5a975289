using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ColorTriple : IEquatable<ColorTriple> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort[] primaryCodes;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort[] secondaryCodes;
    public ColorTriple(string name, ushort[] primaryCodes, ushort[] secondaryCodes) {
        Guard.NotNull(name, ResourceStrings.GetString(-1865257806));
        Guard.NotNull(primaryCodes, ResourceStrings.GetString(-1865158460));
        // Exactly three primary codes are required. Secondary codes are not checked and may be
        // null.
        Guard.IsTrue(primaryCodes.Length == 3, ResourceStrings.GetString(-1865158460), ResourceStrings.GetString(-1865156801));
        this.name = name;
        this.primaryCodes = primaryCodes;
        this.secondaryCodes = secondaryCodes;
    }
    public string GetName() {
        return this.name;
    }
    public ushort[] GetPrimaryCodes() {
        return this.primaryCodes;
    }
    public ushort[] GetSecondaryCodes() {
        return this.secondaryCodes;
    }
    public static bool operator ==(ColorTriple left, ColorTriple right) {
        return left.Equals(right);
    }
    public static bool operator !=(ColorTriple left, ColorTriple right) {
        return !left.Equals(right);
    }
    public override bool Equals(object obj) {
        return obj is ColorTriple && this.Equals((ColorTriple) obj);
    }
    public bool Equals(ColorTriple other) {
        // AsSpan on a null array gives an empty span, so a null secondary array equals an empty
        // one.
        return this.GetName().Equals(other.GetName()) && this.GetPrimaryCodes().AsSpan().SequenceEqual(other.GetPrimaryCodes()) && this.GetSecondaryCodes().AsSpan().SequenceEqual(other.GetSecondaryCodes());
    }
    public override int GetHashCode() {
        // The codes are hashed by content, as Equals compares them; null secondary codes hash
        // like empty ones.
        var hash = new HashCombiner();
        hash.Add(this.GetName());
        foreach (ushort code in this.GetPrimaryCodes().AsSpan())
            hash.Add(code);
        foreach (ushort code in this.GetSecondaryCodes().AsSpan())
            hash.Add(code);
        return hash.ToHashCode();
    }
    public override string ToString() {
        return this.GetName();
    }
}
