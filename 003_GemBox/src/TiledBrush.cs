/*
 * Immutable description of a tiled fill: an AxisFlags bitmap value, tile size, offset and scale
 * vectors, and a clip flag, all set once in the constructor. It always reports the Tiled mode,
 * counts as empty when either tile dimension is zero or negative, and bases equality, hashing and
 * formatting on all five fields.
 */
using System;
using System.Numerics;
internal sealed class TiledBrush : LengthValueBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool clipped;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AxisFlags bitmap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 tileSize;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 tileOffset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 tileScale;
    public TiledBrush(AxisFlags bitmap, System.Numerics.Vector2 tileSize, System.Numerics.Vector2 tileOffset, System.Numerics.Vector2 tileScale, bool clipped) {
        this.bitmap = bitmap;
        this.tileSize = tileSize;
        this.tileOffset = tileOffset;
        this.tileScale = tileScale;
        this.clipped = clipped;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LengthKind TileMode() { return LengthKind.Tiled; }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsClipped() { return clipped; }
    /// <summary>
    /// Size (10, 0) or (10, -1) is empty, but a NaN dimension is not, since NaN &lt;= 0 is false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsEmpty() { return TileSize().X <= 0 || TileSize().Y <= 0; }
    public AxisFlags Bitmap() { return bitmap; }
    public System.Numerics.Vector2 TileSize() { return tileSize; }
    public System.Numerics.Vector2 TileOffset() { return tileOffset; }
    public System.Numerics.Vector2 TileScale() { return tileScale; }
    /// <summary>
    /// Feeds the same five fields that EqualsTiled compares, so equal brushes produce equal hashes.
    /// </summary>
    internal override void HashInto(ref HashBuilder hash) { hash.bjpe((int)Bitmap()); hash.bjpe(TileSize().GetHashCode()); hash.bjpe(TileOffset().GetHashCode()); hash.bjpe(TileScale().GetHashCode()); hash.bjpe(clipped.GetHashCode()); }
    public override bool Equals(LengthValueBase other) { return EqualsTiled(other as TiledBrush); }
    /// <summary>
    /// Vector2 == compares components exactly; a LengthValueBase of another type becomes null
    /// through the as cast and compares unequal.
    /// </summary>
    public bool EqualsTiled(TiledBrush other) { return other != null && clipped == other.clipped && Bitmap() == other.Bitmap() && TileSize() == other.TileSize() && TileOffset() == other.TileOffset() && TileScale() == other.TileScale(); }
    /// <summary>
    /// The three vectors use the given format and provider, while the bitmap value and clip flag
    /// use their default text.
    /// </summary>
    public override string __n2424047c07da8e709cddbe82(string format, System.IFormatProvider provider) { return string.Format(provider, StringTable.GetLabel(-535403786), Bitmap().ToString(), TileSize().ToString(format, provider), TileOffset().ToString(format, provider), TileScale().ToString(format, provider), clipped); }
}
