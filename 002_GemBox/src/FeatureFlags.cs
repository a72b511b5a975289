/// <summary>
/// Probes once, during static initialization, whether System.Drawing loads and whether it can
/// measure text, keeping both answers in read-only flags.
/// </summary>
internal static class FeatureFlags {
    public static readonly bool IsDrawingAvailable = CheckDrawingAvailable();
    /// <summary>
    /// Must stay after IsDrawingAvailable: static fields initialize in textual order, so
    /// CheckCanMeasureText reads the computed value rather than false.
    /// </summary>
    public static readonly bool CanMeasureText = CheckCanMeasureText();
    private static bool CheckDrawingAvailable() {
        // Only load and type-initialization failures become false; any other exception propagates.
        try {
            return HasDrawingAssembly();
        } catch (System.IO.FileNotFoundException) {
            return false;
        } catch (System.IO.FileLoadException) {
            return false;
        } catch (System.TypeInitializationException) {
            return false;
        }
    }
    private static bool CheckCanMeasureText() {
        try {
            return IsDrawingAvailable && MeasureTextWorks();
        } catch {
            // Any exception raised by the measuring probe yields false.
            return false;
        }
    }
    private static bool HasDrawingAssembly() {
        return typeof(System.Drawing.Graphics) != null;
    }
    private static bool MeasureTextWorks() {
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
        using (System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f)) {
            // Measures a resource string in 10-point generic sans-serif on a 1x1 bitmap; a
            // positive width counts as working.
            return graphics.MeasureString(ResourceStrings.ResolveString(1898418153), font).Width > 0f;
        }
    }
}
