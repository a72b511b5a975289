/// <summary>
/// Keeps one BlendSettings object for reading back and creates DefaultFrameQuantizer instances. The
/// parameterless constructor supplies a fresh BlendSettings, and any supplied settings pass through
/// Guard.NotNull before being stored.
/// </summary>
internal sealed class ConfiguredCanvasFactory : ContextType {
    private readonly BlendSettings settings;
    public ConfiguredCanvasFactory() : this(new BlendSettings()) {
    }
    public ConfiguredCanvasFactory(BlendSettings blendSettings) {
        Guard.NotNull<BlendSettings>(blendSettings, StringTable.GetLabel(-535608852));
        settings = blendSettings;
    }
    public BlendSettings GetConfig() {
        return settings;
    }
    /// <summary>
    /// Builds the quantizer only from the arguments given here; the stored settings are not
    /// consulted.
    /// </summary>
    public IFrameQuantizer<TPixel> CreateCanvas<TPixel>(Configuration configuration, BlendSettings blendSettings) where TPixel : unmanaged, IPixel<TPixel> {
        return new DefaultFrameQuantizer<TPixel>(configuration, blendSettings);
    }
}
