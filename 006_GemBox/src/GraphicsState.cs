/// <summary>
/// Holds a mutable set of graphics-state parameters: rendering intent, black point profile, blend
/// mode, soft mask with its matrix, and alpha source. Value equality and cached hashing come from
/// the base class. Each public setter goes through SetField and sets a DirtyFlags bit, recording
/// which entries were set explicitly. Those flags count in both equality and hash. Default is built
/// once in the static constructor with baseline values and no flags. Reset restores the blend mode
/// and soft mask from Default.
/// </summary>
internal sealed class GraphicsState : CachedHashEquatable<GraphicsState> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly Utf8Sequence DefaultColorSpace;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly GraphicsState Default;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Utf8Sequence renderingIntent;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Utf8Sequence blackPointProfile;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Operand blendMode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Operand softMask;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Matrix softMaskColor;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool alphaSource;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GraphicsState.DirtyFlags flags;

    static GraphicsState() {
        // The interned DefaultColorSpace also serves as Default's black point profile.
        DefaultColorSpace = Utf8Sequence.Intern(ResourceStrings.GetString(-1865181186));
        GraphicsState state = new GraphicsState();
        state.renderingIntent = EnumConverter.aqzf<ColorRenderingIntent>(ColorRenderingIntent.RelativeColorimetric);
        state.blendMode = DefaultValueSource.cgxd;
        state.softMask = LineFormat.tdt;
        state.softMaskColor = Matrix.byir();
        state.alphaSource = false;
        state.blackPointProfile = DefaultColorSpace;
        state.flags = GraphicsState.DirtyFlags.None;
        // The fields above are assigned directly rather than through the setters, so no flags are
        // raised. The hash cache is reset once after they are filled.
        state.ResetHashCache(true);
        Default = state;
    }

    /// <summary>
    /// The constructor is private, and the only instance built here is Default.
    /// </summary>
    private GraphicsState() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override EffectTarget GetEquatableKey() {
        return EffectTarget.DeviceIndependent;
    }

    public Utf8Sequence GetRenderingIntent() {
        return renderingIntent;
    }

    public void SetRenderingIntent(Utf8Sequence value) {
        this.SetField<Utf8Sequence>(ref renderingIntent, value);
        flags |= GraphicsState.DirtyFlags.RenderingIntent;
    }

    public Operand GetBlendMode() {
        return blendMode;
    }

    public void SetBlendMode(Operand value) {
        this.SetField<Operand>(ref blendMode, value);
        flags |= GraphicsState.DirtyFlags.BlendMode;
    }

    public Operand GetSoftMask() {
        return softMask;
    }

    public void SetSoftMask(Operand value) {
        this.SetField<Operand>(ref softMask, value);
        // Setting a soft mask replaces its matrix with Matrix.byir() directly. A custom matrix
        // therefore has to be set with SetSoftMaskColor after SetSoftMask.
        softMaskColor = Matrix.byir();
        flags |= GraphicsState.DirtyFlags.SoftMask;
    }

    internal Matrix GetSoftMaskColor() {
        return softMaskColor;
    }

    internal void SetSoftMaskColor(Matrix value) {
        // The soft mask matrix has no dirty flag, so changing it leaves the flags unchanged.
        this.SetField<Matrix>(ref softMaskColor, value);
    }

    public bool GetAlphaSource() {
        return alphaSource;
    }

    public void SetAlphaSource(bool value) {
        this.SetField<bool>(ref alphaSource, value);
        flags |= GraphicsState.DirtyFlags.AlphaSource;
    }

    public Utf8Sequence GetBlackPointProfile() {
        return blackPointProfile;
    }

    public void SetBlackPointProfile(Utf8Sequence value) {
        this.SetField<Utf8Sequence>(ref blackPointProfile, value);
        flags |= GraphicsState.DirtyFlags.BlackPointCompensation;
    }

    public bool HasFlag(GraphicsState.DirtyFlags flag) {
        return (flags & flag) != 0;
    }

    public bool LacksFlag(GraphicsState.DirtyFlags flag) {
        return (flags & flag) == 0;
    }

    public void AddFlag(GraphicsState.DirtyFlags flag) {
        // AddFlag is the only member that changes flags through SetField.
        this.SetField<GraphicsState.DirtyFlags>(ref flags, flags | flag);
    }

    internal void Reset() {
        this.SetField<Operand>(ref blendMode, Default.blendMode);
        // Only the BlendMode and SoftMask bits are cleared, and every other flag is kept. For
        // example, flags 0x13 become 0x11.
        softMask = Default.softMask;
        softMaskColor = Default.softMaskColor;
        flags &= ~(GraphicsState.DirtyFlags.BlendMode | GraphicsState.DirtyFlags.SoftMask);
    }

    protected override bool EqualsCore(GraphicsState other) {
        // The flags are compared too. A state set explicitly to default values is therefore
        // unequal to Default. The matrix comparison by reference runs last.
        if (alphaSource == other.alphaSource && flags == other.flags && renderingIntent.Equals(other.renderingIntent) && blackPointProfile.Equals(other.blackPointProfile) && blendMode.Equals((object)other.blendMode) && softMask.Equals((object)other.softMask)) {
            return softMaskColor.bykf(ref other.softMaskColor);
        }
        return false;
    }

    protected override void HashCore(ref HashCombiner hash) {
        hash.Add(renderingIntent.GetHashCode());
        hash.Add(blendMode.GetHashCode());
        hash.Add(softMask.GetHashCode());
        hash.Add(softMaskColor.GetHashCode());
        hash.Add(alphaSource.GetHashCode());
        hash.Add(blackPointProfile.GetHashCode());
        hash.Add((int)flags);
    }

    /// <summary>
    /// Only the two Operand fields are cloned, and only when options are given. All other fields
    /// are kept as they are.
    /// </summary>
    protected override void CopyFrom(CloneOptions2 options) {
        if (options != null) {
            CloneIfNeeded(ref blendMode, options);
            CloneIfNeeded(ref softMask, options);
        }
    }

    /// <summary>
    /// Each bit marks one setter that has been called. The bits combine, so 0x13 means
    /// RenderingIntent, BlendMode and BlackPointCompensation.
    /// </summary>
    internal enum DirtyFlags : int {
        None = 0,
        RenderingIntent = 1,
        BlendMode = 2,
        SoftMask = 4,
        AlphaSource = 8,
        BlackPointCompensation = 0x10,
    }
}
