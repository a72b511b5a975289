/// <summary>
/// Each method reads a bounds value, from the entry itself or through the pen's hyg(), and passes
/// it by ref with the provider and mode to __ne29694d02a8fdad05f1c28df. Only when that call returns
/// true is the caller's struct replaced, through skz or hyq, with a copy built from the updated
/// bounds.
/// </summary>
internal static class BoundsExtensions {
    public static void UpdateBounds<TBoundsProvider>(this ref PaletteEntry entry, ref TBoundsProvider provider, ArcMode mode) where TBoundsProvider : BoundsProvider {
        var bounds = entry.skp();
        if (bounds.__ne29694d02a8fdad05f1c28df(ref provider, mode, ref bounds)) {
            entry = entry.skz(bounds);
        }
    }
    public static void UpdateBounds<TRenderBoundsProvider>(this ref Pen2 pen, ref TRenderBoundsProvider provider, ArcMode mode) where TRenderBoundsProvider : BoundsProvider {
        var bounds = pen.hyg().skp();
        if (bounds.__ne29694d02a8fdad05f1c28df(ref provider, mode, ref bounds)) {
            pen = pen.hyq(bounds);
        }
    }
}
