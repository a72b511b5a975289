/*
 * Turns a rectangular region of a source image into a grid of palette indices. Quantize clips the
 * requested bounds to the source and allocates an index buffer of that size carrying the
 * quantizer's palette. It then hands off to QuantizeRows. When the quantizer's settings supply a
 * kernel, the work runs on a disposable clone of the source and the kernel fills the buffer.
 * Otherwise the quantizer picks an index for each pixel directly.
 */
using System;
using System.Runtime.CompilerServices;
internal static class FrameQuantization
{
  public static void EnsureNotDefault<TPixel>(in System.ReadOnlyMemory<TPixel> palette) where TPixel : unmanaged, IPixel<TPixel>
  {
    // A default ReadOnlyMemory has no backing storage; an empty but array-backed palette does not
    // equal it and passes.
    if (palette.Equals(new System.ReadOnlyMemory<TPixel>()))
      throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898388272));
  }
  public static PaletteProvider<TPixel> Quantize<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, ImageSource4<TPixel> source, ProcessingOptions bounds) where TFrameQuantizer : struct, IImageFrame<TPixel> where TPixel : unmanaged, IPixel<TPixel>
  {
    Guard2.RequireNotNull<ImageSource4<TPixel>>(source, ResourceStrings.ResolveString(1898445531));
    ProcessingOptions area = ProcessingOptions.Intersect(source.GetBounds(), bounds);
    var destination = new PaletteProvider<TPixel>(quantizer.Allocator, area.GetWidth(), area.GetHeight(), quantizer.GetPalette());
    if (quantizer.Settings.GetKernel() == null)
    {
      FrameQuantization.QuantizeRows<TFrameQuantizer, TPixel>(ref quantizer, source, destination, area);
    }
    else
    {
      using (var clone = source.Clone())
        FrameQuantization.QuantizeRows<TFrameQuantizer, TPixel>(ref quantizer, clone, destination, area);
    }
    return destination;
  }
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
  private static void QuantizeRows<TFrameQuantizer, TPixel>(ref TFrameQuantizer quantizer, ImageSource4<TPixel> source, PaletteProvider<TPixel> destination, ProcessingOptions area) where TFrameQuantizer : struct, IImageFrame<TPixel> where TPixel : unmanaged, IPixel<TPixel>
  {
    PdfStore kernel = quantizer.Settings.GetKernel();
    ImageBuffer<TPixel> pixels = source.PixelBuffer;
    if (kernel == null)
    {
      int top = area.GetTop();
      int left = area.GetLeft();
      for (int y = area.GetY(); y < area.GetY() + area.GetHeight(); ++y)
      {
        Span<TPixel> row = pixels.GetRowSpan(y);
        // Destination rows and columns are relative to the area: with left 10 and top 5, a source
        // pixel at (12, 7) lands at row 2, column 2.
        Span<byte> destinationRow = destination.GetRowSpan(y - top);
        for (int x = area.GetLeft(); x < area.GetRight(); ++x)
        {
          TPixel match;
          // AsRef makes the call run on the caller's quantizer struct rather than a copy, so any
          // state it updates persists; the matched colour is discarded.
          destinationRow[x - left] = System.Runtime.CompilerServices.Unsafe.AsRef<TFrameQuantizer>(in quantizer).GetPaletteIndex(row[x], out match);
        }
      }
    }
    else
      kernel.ApplyQuantization<TFrameQuantizer, TPixel>(ref quantizer, source, destination, area);
  }
}
