/*
 * TiledPatternImage is an image that repeats a rectangular region of the palette's pixels.
 * SampleTile takes a coordinate relative to the tile origin, wraps it by the region's size and
 * offsets it by the region's origin. Disposal releases the palette only when this instance owns
 * it.
 */
using System;
using System.Reflection;

internal sealed partial class TiledPatternSource : BrushSource {
  [DefaultMember("Item")]
  private sealed partial class TiledPatternImage<T0> : gcj<T0> where T0 : unmanaged, IPixel<T0> {
    public TiledPatternImage(FontMetrics3 metrics, ImageFrame2 frame, ImageBuffer<T0> buffer, ColorTable<T0> palette, Bounds tileBounds, Bounds sourceBounds, float? opacity,
               bool ownsPalette) : base(metrics, frame, buffer) {
      avti = palette;
      avth = palette.cgiu.cggn;
      avtj = ownsPalette;
      avtk = QuantizerOptions.akny(GeometryExtensions.ToRectangle(palette), QuantizerOptions.akoe(sourceBounds));
      // Both tile offsets are clamped to at least 0. The value from aowe is used for rows and the
      // value from aowh for columns.
      avtl = Math.Max((int)tileBounds.aowe(), 0);
      avtm = Math.Max((int)tileBounds.aowh(), 0);
      avtn = opacity;
    }

    internal T0 SampleTile(int x, int y) {
      // Example: with avtm = 10, a region width of 4 and a region x of 2, x = 15 gives (5 % 4) + 2
      // = 3.
      var column = ((x - avtm) % avtk.aknj()) + avtk.aknf();
      var row = ((y - avtl) % avtk.aknl()) + avtk.aknh();
      return avth[column, row];
    }

    protected override void DisposeResources(bool disposing) {
      // avto makes repeated disposal a no-op.
      if (avto) {
        return;
      }

      if (disposing && avtj) {
        avti?.Dispose();
      }

      // The references are cleared whether or not the palette was owned, so SampleTile cannot be
      // used after disposal.
      avti = null;
      avth = null;
      avto = true;
    }
  }
}
