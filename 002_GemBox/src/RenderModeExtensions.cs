/// <summary>
/// Maps a RenderBackend value to setup and settings. InitializeRendering runs the setup step for
/// WPF or Skia, ResolveMode accepts only the three concrete backends, and two converters pick the
/// TextFormattingMode and EncoderChain value that belong to each backend.
/// </summary>
internal static class RenderModeExtensions {
    /// <summary>
    /// None and Internal need no setup. Any value not listed throws NotSupportedException.
    /// </summary>
    public static void InitializeRendering(this RenderBackend backend) {
        switch (backend) {
        case RenderBackend.WPF:
            WpfAvailability.EnsureSupported(false);
            return;
        case RenderBackend.Skia:
            LibrarySupport.aegr();
            return;
        default:
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898285221));
        case RenderBackend.None:
        case RenderBackend.Internal:
            return;
        }
    }
    /// <summary>
    /// changed is always false. WPF, Skia and Internal come back unchanged, while None and any
    /// other value throw.
    /// </summary>
    public static RenderBackend ResolveMode(this RenderBackend backend, out bool changed) {
        changed = false;
        switch (backend) {
        case RenderBackend.WPF:
            return backend;
        case RenderBackend.Skia:
            return backend;
        case RenderBackend.Internal:
            return backend;
        default:
            throw new System.NotSupportedException(ResourceStrings.ResolveString(1898285221));
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static GemBox.Drawing.Text.Formatting.TextFormattingMode ToTextFormattingMode(this RenderBackend backend) {
        GemBox.Drawing.Text.Formatting.TextFormattingMode mode;
        switch (backend) {
        case RenderBackend.WPF:
            mode = GemBox.Drawing.Text.Formatting.TextFormattingMode.WPF;
            break;
        case RenderBackend.Skia:
            mode = GemBox.Drawing.Text.Formatting.TextFormattingMode.HarfBuzz;
            break;
        case RenderBackend.Internal:
            mode = GemBox.Drawing.Text.Formatting.TextFormattingMode.ImageSharp;
            break;
        default:
            mode = GemBox.Drawing.Text.Formatting.TextFormattingMode.Default;
            break;
        }
        return mode;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static EncoderChain ToFontOptions(this RenderBackend backend) {
        EncoderChain options;
        switch (backend) {
        case RenderBackend.WPF:
            options = EncoderChain.badx;
            break;
        case RenderBackend.Skia:
            options = EncoderChain.badz;
            break;
        case RenderBackend.Internal:
            options = EncoderChain.bady;
            break;
        default:
            options = EncoderChain.badw;
            break;
        }
        return options;
    }
}
