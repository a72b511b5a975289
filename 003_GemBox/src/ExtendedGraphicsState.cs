/*
 * Holds one set of extended graphics-state parameters: overprint settings, black generation,
 * undercolor removal, transfer, halftone and its origin, flatness and smoothness. Every setter
 * passes its value through the base avap and then sets the matching bit in flags, so flags records
 * which parameters were assigned, even when the new value equals the old one. EqualsState and
 * AddHashFields read the same fields, so states that compare equal also hash equally. Default is
 * the shared starting instance, built once in the static constructor.
 */
using System.Diagnostics;

internal sealed class ExtendedGraphicsState : GraphicsStateBase<ExtendedGraphicsState> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ExtendedGraphicsState Default;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool overprintFill;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool overprintStroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int overprintMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Value2 blackGeneration;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Value2 undercolorRemoval;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Value2 transfer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Value2 halftone;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorValue? halftoneOrigin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double flatness;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double smoothness;
    /// <summary>
    /// Each bit is an ExtendedStateFlags value, set by the matching setter or by SetFlag. Setters
    /// never clear a bit.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ExtendedStateFlags flags;

    private ExtendedGraphicsState() {
    }

    /// <summary>
    /// aval(true) is called on the finished instance before it is assigned to Default, so the state
    /// it leaves is in place for every reader of Default.
    /// </summary>
    static ExtendedGraphicsState() {
        ExtendedGraphicsState state = new ExtendedGraphicsState {
            overprintFill = false,
            overprintStroke = false,
            overprintMode = 0,
            blackGeneration = null,
            undercolorRemoval = null,
            transfer = null,
            halftone = null
        };
        state.halftoneOrigin = null;
        state.flatness = 1d;
        state.smoothness = double.NaN;
        state.flags = ExtendedStateFlags.None;
        state.aval(true);
        Default = state;
    }

    /// <summary>
    /// Returns DeviceDependent no matter which parameters are set.
    /// </summary>
    protected override FeatureFlags GetRenderingIntent() {
        return FeatureFlags.DeviceDependent;
    }

    public bool GetOverprintFill() {
        return overprintFill;
    }

    public void SetOverprintFill(bool value) {
        this.avap(ref overprintFill, value);
        // The bit is ORed in directly rather than through avap, unlike SetFlag. The same pattern
        // repeats in each setter below.
        flags |= ExtendedStateFlags.OverprintFill;
    }

    public bool GetOverprintStroke() {
        return overprintStroke;
    }

    public void SetOverprintStroke(bool value) {
        this.avap(ref overprintStroke, value);
        flags |= ExtendedStateFlags.OverprintStroke;
    }

    public int GetOverprintMode() {
        return overprintMode;
    }

    public void SetOverprintMode(int value) {
        this.avap(ref overprintMode, value);
        flags |= ExtendedStateFlags.OverprintMode;
    }

    public Value2 GetBlackGeneration() {
        return blackGeneration;
    }

    public void SetBlackGeneration(Value2 value) {
        this.avap(ref blackGeneration, value);
        flags |= ExtendedStateFlags.BlackGeneration;
    }

    public Value2 GetUndercolorRemoval() {
        return undercolorRemoval;
    }

    public void SetUndercolorRemoval(Value2 value) {
        this.avap(ref undercolorRemoval, value);
        flags |= ExtendedStateFlags.UndercolorRemoval;
    }

    public Value2 GetTransfer() {
        return transfer;
    }

    public void SetTransfer(Value2 value) {
        this.avap(ref transfer, value);
        flags |= ExtendedStateFlags.Transfer;
    }

    public Value2 GetHalftone() {
        return halftone;
    }

    public void SetHalftone(Value2 value) {
        this.avap(ref halftone, value);
        flags |= ExtendedStateFlags.Halftone;
    }

    public ColorValue? GetHalftoneOrigin() {
        return halftoneOrigin;
    }

    public void SetHalftoneOrigin(ColorValue? value) {
        this.avap(ref halftoneOrigin, value);
        flags |= ExtendedStateFlags.HalftoneOrigin;
    }

    public double GetFlatness() {
        return flatness;
    }

    public void SetFlatness(double value) {
        this.avap(ref flatness, value);
        flags |= ExtendedStateFlags.Flatness;
    }

    public double GetSmoothness() {
        return smoothness;
    }

    public void SetSmoothness(double value) {
        this.avap(ref smoothness, value);
        flags |= ExtendedStateFlags.Smoothness;
    }

    /// <summary>
    /// True if any bit of flag is set. With only Flatness set, IsFlagSet(Flatness | Smoothness) is
    /// true.
    /// </summary>
    public bool IsFlagSet(ExtendedStateFlags flag) {
        return (flags & flag) != 0;
    }

    /// <summary>
    /// True only if no bit of flag is set. With only Flatness set, IsFlagClear(Flatness |
    /// Smoothness) is false.
    /// </summary>
    public bool IsFlagClear(ExtendedStateFlags flag) {
        return (flags & flag) == 0;
    }

    /// <summary>
    /// Marks parameters as assigned without changing their values, and routes the new mask through
    /// avap.
    /// </summary>
    public void SetFlag(ExtendedStateFlags flag) {
        this.avap(ref flags, flags | flag);
    }

    /// <summary>
    /// Smoothness gets explicit NaN handling so that two states both holding the default NaN
    /// compare equal; a plain NaN comparison would always be false. The Value2 fields go through
    /// object.Equals, which accepts null on either side.
    /// </summary>
    protected override bool EqualsState(ExtendedGraphicsState other) {
        return overprintFill == other.overprintFill
            && overprintStroke == other.overprintStroke
            && overprintMode == other.overprintMode
            && flags == other.flags
            && Comparers.aofu.Equals(flatness, other.flatness)
            && (double.IsNaN(smoothness) ? double.IsNaN(other.smoothness) : Comparers.aofu.Equals(smoothness, other.smoothness))
            && halftoneOrigin == other.halftoneOrigin
            && object.Equals(blackGeneration, other.blackGeneration)
            && object.Equals(undercolorRemoval, other.undercolorRemoval)
            && object.Equals(transfer, other.transfer)
            && object.Equals(halftone, other.halftone);
    }

    /// <summary>
    /// A NaN smoothness contributes 0, consistent with EqualsState treating any two NaNs as equal.
    /// </summary>
    protected override void AddHashFields(ref HashBuilder hash) {
        hash.bjpe(overprintFill.GetHashCode());
        hash.bjpe(overprintStroke.GetHashCode());
        hash.bjpe(overprintMode.GetHashCode());
        hash.bjpe(HashCodeExtensions.SafeHashCode(blackGeneration));
        hash.bjpe(HashCodeExtensions.SafeHashCode(undercolorRemoval));
        hash.bjpe(HashCodeExtensions.SafeHashCode(transfer));
        hash.bjpe(HashCodeExtensions.SafeHashCode(halftone));
        hash.bjpe(halftoneOrigin.GetHashCode());
        hash.bjpe(Comparers.aofu.GetHashCode(flatness));
        hash.bjpe(double.IsNaN(smoothness) ? 0 : Comparers.aofu.GetHashCode(smoothness));
        hash.bjpe((int)flags);
    }

    /// <summary>
    /// Only the four Value2 references are passed to avaq. Booleans, numbers and the nullable
    /// halftoneOrigin are left unchanged, and a null mapper makes the call do nothing.
    /// </summary>
    protected override void ReleaseObjects(CloneMapper mapper) {
        if (mapper != null) {
            avaq(ref blackGeneration, mapper);
            avaq(ref undercolorRemoval, mapper);
            avaq(ref transfer, mapper);
            avaq(ref halftone, mapper);
        }
    }

    /// <summary>
    /// Each member is a distinct power of two, so members combine into one mask without overlap.
    /// </summary>
    internal enum ExtendedStateFlags {
        None = 0,
        OverprintFill = 1,
        OverprintStroke = 2,
        OverprintMode = 4,
        BlackGeneration = 8,
        UndercolorRemoval = 16,
        Transfer = 32,
        Halftone = 64,
        HalftoneOrigin = 128,
        Flatness = 256,
        Smoothness = 512,
    }
}
