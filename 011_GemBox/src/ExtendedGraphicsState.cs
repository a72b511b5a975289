/// <summary>
/// Holds optional graphics-state parameters (overprint, overprint mode, black generation,
/// undercolor removal, transfer, halftone, halftone origin, flatness, smoothness) along with a bit
/// mask of which ones have been assigned. Each setter stores its value through Assign and then sets
/// the matching bit in flags, so a parameter set to its default value can still be told apart from
/// one never set. Equality and hashing, plugged into the CachedEquatable base, cover every field
/// including the mask. A shared Default instance is built once in the static constructor, with
/// flatness 1, smoothness NaN and no bits set.
/// </summary>
internal sealed class ExtendedGraphicsState : CachedEquatable<ExtendedGraphicsState> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly ExtendedGraphicsState Default;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool fillOverprint;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool strokeOverprint;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int overprintMode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfValue blackGeneration;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfValue undercolorRemoval;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfValue transfer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PdfValue halftone;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<Point4> halftoneOrigin;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double flatness;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double smoothness;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ExtendedGraphicsState.ParameterFlags flags;

    /// <summary>
    /// Private, so new instances can only be created inside this class, as the static constructor
    /// does.
    /// </summary>
    private ExtendedGraphicsState() {
    }

    static ExtendedGraphicsState() {
        ExtendedGraphicsState state = new ExtendedGraphicsState();
        state.fillOverprint = false;
        state.strokeOverprint = false;
        state.overprintMode = 0;
        state.blackGeneration = null;
        state.undercolorRemoval = null;
        state.transfer = null;
        state.halftone = null;
        state.halftoneOrigin = default(System.Nullable<Point4>);
        state.flatness = 1d;
        // NaN is the default here, which is why EqualsCore and AddHashParts both give NaN its own
        // branch.
        state.smoothness = double.NaN;
        state.flags = ExtendedGraphicsState.ParameterFlags.None;
        // Called only after every field is assigned, so anything it derives from the fields sees
        // their final values.
        state.ResetHash(true);
        Default = state;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override ColorUsage GetIdentityKey() {
        // Returns the same constant for every instance, whatever its field values.
        return ColorUsage.DeviceDependent;
    }

    public bool GetFillOverprint() {
        return fillOverprint;
    }

    public void SetFillOverprint(bool value) {
        this.Assign(ref fillOverprint, value);
        // The bit is set even when the new value equals the old one. For example,
        // SetFillOverprint(false) still adds OverprintFill, and the result then no longer equals
        // Default. The mask is updated directly here, whereas AddFlags goes through Assign.
        flags |= ExtendedGraphicsState.ParameterFlags.OverprintFill;
    }

    public bool GetStrokeOverprint() {
        return strokeOverprint;
    }

    public void SetStrokeOverprint(bool value) {
        this.Assign(ref strokeOverprint, value);
        flags |= ExtendedGraphicsState.ParameterFlags.OverprintStroke;
    }

    public int GetOverprintMode() {
        return overprintMode;
    }

    public void SetOverprintMode(int value) {
        this.Assign(ref overprintMode, value);
        flags |= ExtendedGraphicsState.ParameterFlags.OverprintMode;
    }

    public PdfValue GetBlackGeneration() {
        return blackGeneration;
    }

    public void SetBlackGeneration(PdfValue value) {
        this.Assign(ref blackGeneration, value);
        flags |= ExtendedGraphicsState.ParameterFlags.BlackGeneration;
    }

    public PdfValue GetUndercolorRemoval() {
        return undercolorRemoval;
    }

    public void SetUndercolorRemoval(PdfValue value) {
        this.Assign(ref undercolorRemoval, value);
        flags |= ExtendedGraphicsState.ParameterFlags.UndercolorRemoval;
    }

    public PdfValue GetTransfer() {
        return transfer;
    }

    public void SetTransfer(PdfValue value) {
        this.Assign(ref transfer, value);
        flags |= ExtendedGraphicsState.ParameterFlags.Transfer;
    }

    public PdfValue GetHalftone() {
        return halftone;
    }

    public void SetHalftone(PdfValue value) {
        this.Assign(ref halftone, value);
        flags |= ExtendedGraphicsState.ParameterFlags.Halftone;
    }

    public System.Nullable<Point4> GetHalftoneOrigin() {
        return halftoneOrigin;
    }

    public void SetHalftoneOrigin(System.Nullable<Point4> value) {
        this.Assign(ref halftoneOrigin, value);
        flags |= ExtendedGraphicsState.ParameterFlags.HalftoneOrigin;
    }

    public double GetFlatness() {
        return flatness;
    }

    public void SetFlatness(double value) {
        this.Assign(ref flatness, value);
        flags |= ExtendedGraphicsState.ParameterFlags.Flatness;
    }

    public double GetSmoothness() {
        return smoothness;
    }

    public void SetSmoothness(double value) {
        this.Assign(ref smoothness, value);
        flags |= ExtendedGraphicsState.ParameterFlags.Smoothness;
    }

    /// <summary>
    /// True if any bit of flag is present. For example, OverprintFill|OverprintStroke (3) tested
    /// against a mask holding only OverprintStroke (2) gives 2 &amp; 3 = 2, so it returns true.
    /// </summary>
    public bool IsSet(ExtendedGraphicsState.ParameterFlags flag) {
        return (flags & flag) != 0;
    }

    /// <summary>
    /// True only when none of the bits in flag are present, so for a multi-bit flag it is not
    /// simply the opposite of IsSet.
    /// </summary>
    public bool IsNotSet(ExtendedGraphicsState.ParameterFlags flag) {
        return (flags & flag) == 0;
    }

    public void AddFlags(ExtendedGraphicsState.ParameterFlags flag) {
        this.Assign(ref flags, flags | flag);
    }

    protected override bool EqualsCore(ExtendedGraphicsState other) {
        // NaN never equals itself, so smoothness gets its own check: two NaNs count as equal, and
        // NaN against a number does not. Flatness has no such branch and relies on
        // DoubleComparer.lvc alone. The PdfValue fields are compared with object.Equals, which
        // also accepts two nulls.
        if (fillOverprint == other.fillOverprint &&
            strokeOverprint == other.strokeOverprint &&
            overprintMode == other.overprintMode &&
            flags == other.flags &&
            DoubleComparer.lvc.Equals(flatness, other.flatness) &&
            (double.IsNaN(smoothness) ? double.IsNaN(other.smoothness) : DoubleComparer.lvc.Equals(smoothness, other.smoothness)) &&
            halftoneOrigin == other.halftoneOrigin &&
            object.Equals(blackGeneration, other.blackGeneration) &&
            object.Equals(undercolorRemoval, other.undercolorRemoval) &&
            object.Equals(transfer, other.transfer) &&
            object.Equals(halftone, other.halftone)) {
            return true;
        }
        return false;
    }

    protected override void AddHashParts(ref System.HashCode hash) {
        hash.Add(fillOverprint.GetHashCode());
        hash.Add(strokeOverprint.GetHashCode());
        hash.Add(overprintMode.GetHashCode());
        // Each PdfValue field adds its reference hash, or zero when the field is null.
        hash.Add(HashExtensions.GetReferenceHashOrZero(blackGeneration));
        hash.Add(HashExtensions.GetReferenceHashOrZero(undercolorRemoval));
        hash.Add(HashExtensions.GetReferenceHashOrZero(transfer));
        hash.Add(HashExtensions.GetReferenceHashOrZero(halftone));
        hash.Add(halftoneOrigin.GetHashCode());
        hash.Add(DoubleComparer.lvc.GetHashCode(flatness));
        // Every NaN smoothness adds 0, so NaN states hash alike, in line with the NaN rule in
        // EqualsCore.
        hash.Add(double.IsNaN(smoothness) ? 0 : DoubleComparer.lvc.GetHashCode(smoothness));
        // The mask is part of the hash, so states that differ only in which parameters were set
        // usually hash apart.
        hash.Add((int)flags);
    }

    /// <summary>
    /// With a non-null mode, only the four PdfValue fields go through ReplaceIfCloneable. The
    /// value-type fields and the mask are left as they are, and a null mode changes nothing.
    /// </summary>
    protected override void __n2e9eafd475143b59eccee8ab(AttachMode mode) {
        if (mode != null) {
            CachedEquatable<ExtendedGraphicsState>.ReplaceIfCloneable(ref blackGeneration, mode);
            CachedEquatable<ExtendedGraphicsState>.ReplaceIfCloneable(ref undercolorRemoval, mode);
            CachedEquatable<ExtendedGraphicsState>.ReplaceIfCloneable(ref transfer, mode);
            CachedEquatable<ExtendedGraphicsState>.ReplaceIfCloneable(ref halftone, mode);
        }
    }

    /// <summary>
    /// One bit per parameter, from 1 up to 512 (1 &lt;&lt; 9), so any combination fits in an int;
    /// AddHashParts relies on this when it casts the mask to int.
    /// </summary>
    internal enum ParameterFlags {
        None = 0,
        OverprintFill = 1 << 0,
        OverprintStroke = 1 << 1,
        OverprintMode = 1 << 2,
        BlackGeneration = 1 << 3,
        UndercolorRemoval = 1 << 4,
        Transfer = 1 << 5,
        Halftone = 1 << 6,
        HalftoneOrigin = 1 << 7,
        Flatness = 1 << 8,
        Smoothness = 1 << 9
    }
}
