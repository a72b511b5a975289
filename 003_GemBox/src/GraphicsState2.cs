/// <summary>
/// Holds a set of extended graphics parameters, each set through the base SetValue and recorded in
/// a bit set of changed flags. Default is built once in the static constructor and frozen.
/// Instances compare and hash by all values plus the changed flags, so equal values with a
/// different change history are unequal. ResolveReferences remaps only the blend mode and soft mask
/// through a CloneMapper.
/// </summary>
internal sealed class GraphicsState2 : GraphicsStateBase<GraphicsState2> {
    public static readonly PdfName DefaultProfileName;
    public static readonly GraphicsState2 Default;

    private PdfName renderingIntent;
    private PdfName blackPointCompensation;
    private Value2 blendMode;
    private Value2 softMask;
    internal AffineTransform softMaskState;
    private bool alphaSource;
    /// <summary>
    /// Holds one bit per ChangedFlags member; setters OR in their bit, and ResetSoftMaskAndBlend
    /// clears two of them.
    /// </summary>
    private ChangedFlags changedFlags;

    private GraphicsState2() {
    }

    /// <summary>
    /// Fields are assigned directly, not through SetValue, and SetFrozen runs only after every
    /// field is set; changedFlags starts at None.
    /// </summary>
    static GraphicsState2() {
        DefaultProfileName = PdfName.Create(StringTable.GetLabel(-535682262));
        GraphicsState2 state = new GraphicsState2();
        state.renderingIntent = ColorConverter.ToPdfName<RenderingIntentKind>(RenderingIntentKind.RelativeColorimetric);
        state.blendMode = ClipShape.Normal;
        state.softMask = DefaultBlendSource.None;
        state.softMaskState = AffineTransform.GetIdentity();
        state.alphaSource = false;
        state.blackPointCompensation = DefaultProfileName;
        state.changedFlags = ChangedFlags.None;
        state.SetFrozen(true);
        Default = state;
    }

    protected override FeatureFlags GetColorSpace() {
        return FeatureFlags.DeviceIndependent;
    }

    public PdfName GetRenderingIntent() {
        return renderingIntent;
    }

    public void SetRenderingIntent(PdfName value) {
        this.SetValue<PdfName>(ref renderingIntent, value);
        changedFlags |= ChangedFlags.RenderingIntent;
    }

    public Value2 GetBlendMode() {
        return blendMode;
    }

    public void SetBlendMode(Value2 value) {
        this.SetValue<Value2>(ref blendMode, value);
        changedFlags |= ChangedFlags.BlendMode;
    }

    public Value2 GetSoftMask() {
        return softMask;
    }

    /// <summary>
    /// Setting a soft mask always puts softMaskState back to identity, so a transform for the new
    /// mask has to be set with SetSoftMaskState afterward.
    /// </summary>
    public void SetSoftMask(Value2 value) {
        this.SetValue<Value2>(ref softMask, value);
        softMaskState = AffineTransform.GetIdentity();
        changedFlags |= ChangedFlags.SoftMask;
    }

    internal AffineTransform GetSoftMaskState() {
        return softMaskState;
    }

    /// <summary>
    /// Unlike the other setters, this one marks no changed flag.
    /// </summary>
    internal void SetSoftMaskState(AffineTransform value) {
        this.SetValue<AffineTransform>(ref softMaskState, value);
    }

    public bool GetAlphaSource() {
        return alphaSource;
    }

    public void SetAlphaSource(bool value) {
        this.SetValue<bool>(ref alphaSource, value);
        changedFlags |= ChangedFlags.AlphaSource;
    }

    public PdfName GetBlackPointCompensation() {
        return blackPointCompensation;
    }

    public void SetBlackPointCompensation(PdfName value) {
        this.SetValue<PdfName>(ref blackPointCompensation, value);
        changedFlags |= ChangedFlags.BlackPointCompensation;
    }

    /// <summary>
    /// True if any bit of flags is set; HasNotChanged is its exact negation, e.g. with only
    /// BlendMode set, passing BlendMode|SoftMask gives true here and false there.
    /// </summary>
    public bool HasChanged(ChangedFlags flags) {
        return (changedFlags & flags) != 0;
    }

    public bool HasNotChanged(ChangedFlags flags) {
        return (changedFlags & flags) == 0;
    }

    public void MarkChanged(ChangedFlags flags) {
        this.SetValue<ChangedFlags>(ref changedFlags, changedFlags | flags);
    }

    /// <summary>
    /// Only blendMode goes through SetValue; the soft mask and its transform are copied from
    /// Default directly, and only the BlendMode and SoftMask bits are cleared, leaving the other
    /// flags as they were.
    /// </summary>
    internal void ResetSoftMaskAndBlend() {
        this.SetValue<Value2>(ref blendMode, Default.blendMode);
        softMask = Default.softMask;
        softMaskState = Default.softMaskState;
        changedFlags &= ~(ChangedFlags.BlendMode | ChangedFlags.SoftMask);
    }

    protected override bool IsEqualTo(GraphicsState2 other) {
        return alphaSource == other.alphaSource && changedFlags == other.changedFlags && renderingIntent.Equals(other.renderingIntent) && blackPointCompensation.Equals(other.blackPointCompensation) && blendMode.Equals((object) other.blendMode) && softMask.Equals((object) other.softMask) && softMaskState.IsEqualTo(ref other.softMaskState);
    }

    protected override void AddToHash(ref HashBuilder hash) {
        hash.Add(renderingIntent.GetHashCode());
        hash.Add(blendMode.GetHashCode());
        hash.Add(softMask.GetHashCode());
        hash.Add(softMaskState.GetHashCode());
        hash.Add(alphaSource.GetHashCode());
        hash.Add(blackPointCompensation.GetHashCode());
        // Hashes every field that IsEqualTo compares, so equal states get equal hashes.
        hash.Add((int) changedFlags);
    }

    protected override void ResolveReferences(CloneMapper mapper) {
        if (mapper == null)
            return;
        ResolveValue(ref blendMode, mapper);
        ResolveValue(ref softMask, mapper);
    }

    /// <summary>
    /// The values are distinct powers of two, so they can be combined and tested as a mask.
    /// </summary>
    internal enum ChangedFlags {
        None = 0,
        RenderingIntent = 1,
        BlendMode = 2,
        SoftMask = 4,
        AlphaSource = 8,
        BlackPointCompensation = 16,
    }
}
