/*
 * Equality key that pairs a frame sequence, compared by reference, with a fill style, compared
 * with ==.
 */
using System.Diagnostics;

internal sealed class StyleKey : EquatableBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FrameSequence sequence;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly FillStyle fillStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float? resolution;

    /// <summary>
    /// The fill style comes from the sequence through ToBoxRect; resolution is stored but Equals
    /// does not compare it, so keys that differ only in resolution are equal.
    /// </summary>
    public StyleKey(FrameSequence sequence, float? resolution = null) : this(sequence, (FillStyle)GeometryExtensions.ToBoxRect(sequence)) {
        this.resolution = resolution;
    }
    internal StyleKey(FrameSequence sequence, FillStyle fillStyle) {
        this.sequence = sequence;
        this.fillStyle = fillStyle;
    }
    public override bool Equals(EquatableBase other) {
        var styleKey = other as StyleKey;
        return
            styleKey != null &&
            ReferenceEquals(styleKey.sequence, sequence) &&
            styleKey.fillStyle == fillStyle;
    }
}
