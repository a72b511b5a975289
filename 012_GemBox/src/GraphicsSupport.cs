/// <summary>
/// Checks once, during type initialization, whether System.Drawing can be loaded and whether it can
/// measure text. IsGdiAvailable is declared first, so its value is already set when
/// CheckCanMeasureText reads it.
/// </summary>
internal static class GraphicsSupport {
    public static readonly bool IsGdiAvailable = CheckGdiAvailable();

    public static readonly bool CanMeasureText = CheckCanMeasureText();

    private static bool CheckGdiAvailable() {
        try {
            // The type reference lives in its own method so that a failure to load the assembly
            // surfaces at this call, inside the try.
            return HasGraphicsType();
        }
        catch (System.IO.FileNotFoundException) {
            return false;
        }
        catch (System.IO.FileLoadException) {
            return false;
        }
        catch (System.TypeInitializationException) {
            return false;
        }
    }

    private static bool CheckCanMeasureText() {
        try {
            return IsGdiAvailable && MeasureSampleText();
        }
        catch {
            return false;
        }
    }

    private static bool HasGraphicsType() {
        return typeof(System.Drawing.Graphics) != null;
    }

    private static bool MeasureSampleText() {
        using System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
        using System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        using System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10f);
        // Measures a sample string with a 10-point generic sans-serif font on a 1×1 bitmap. A
        // positive width counts as working measurement.
        return graphics.MeasureString(StringResources.GetString(1104344757), font).Width > 0f;
    }
}
