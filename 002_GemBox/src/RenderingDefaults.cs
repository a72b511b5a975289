/// <summary>
/// Extension methods that convert GemBox.Pdf.RenderingMode values to and from the internal
/// RenderBackend enum by direct cast and route them through RenderModeExtensions. The casts keep
/// the numeric value, so the two enums have to use the same numbers for the same modes.
/// </summary>
internal static class RenderingDefaults
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static GemBox.Pdf.RenderingMode Validate(this GemBox.Pdf.RenderingMode mode)
        {
            // Called for its effect. The mode is returned unchanged, so the call can be used
            // inline.
            RenderModeExtensions.InitializeRendering(mode.ToRaw());
            return mode;
        }

        /// <summary>
        /// ResolveMode sets changed, and the resolved raw value is cast back to RenderingMode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static GemBox.Pdf.RenderingMode Normalize(this GemBox.Pdf.RenderingMode mode, out bool changed) => RenderModeExtensions.ResolveMode(mode.ToRaw(), out changed).FromRaw();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static EncoderChain GetInfo(this GemBox.Pdf.RenderingMode mode) => RenderModeExtensions.ToFontOptions(mode.ToRaw());

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static RenderBackend ToRaw(this GemBox.Pdf.RenderingMode mode) => (RenderBackend)mode;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static GemBox.Pdf.RenderingMode FromRaw(this RenderBackend backend) => (GemBox.Pdf.RenderingMode)backend;
    }
