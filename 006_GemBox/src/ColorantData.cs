/*
 * Holds a colorant byte array as curve-set data of kind ColorantOrder. Two instances are equal
 * when the base CurveSetBase equality holds and their bytes match one by one, and the hash is
 * built from the same identity and bytes.
 */
using System;
using System.Diagnostics;

internal sealed class ColorantData : CurveSetBase, IEquatable<ColorantData> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly byte[] colorantBytes;
  public ColorantData(byte[] colorants)
    : this(colorants, FixedDataKind.Unknown) {}

  public ColorantData(byte[] colorants, FixedDataKind kind)
    : base(CurveKind.ColorantOrder, kind) {
    Guard.NotNull(colorants, ResourceStrings.GetString(-1865154981));
    // The length is checked against the range 1 to 15. The caller's array is stored as given, so
    // changing it later changes equality and hash.
    Guard.InRange(colorants.Length, 1, 15, ResourceStrings.GetString(-1865154981));
    this.colorantBytes = colorants;
  }

  public byte[] ColorantBytes() => this.colorantBytes;

  public override bool Equals(CurveSetBase other) => other is ColorantData colorant && this.Equals(colorant);

  public bool Equals(ColorantData other) => other != null && (this == other || base.Equals(other) && MemoryExtensions.SequenceEqual<byte>(MemoryExtensions.AsSpan<byte>(this.ColorantBytes()), (ReadOnlySpan<byte>) other.ColorantBytes()));

  public override bool Equals(object other) => other is ColorantData colorant && this.Equals(colorant);

  public override int GetHashCode() {
    var hash = new HashCode();
    hash.Add(this.GetIdentity());
    hash.AddBytes(this.ColorantBytes());
    return hash.ToHashCode();
  }
}
