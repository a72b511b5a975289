/*
 * EmbeddedImageRenderer draws an embedded image element. It first calls amwj, then pushes a
 * drawing state clipped to amwi() and applies the bdjg() transform unless it is the identity. It
 * picks a format from the decoded data, falling back to the format buld() reports. EMF, WMF and
 * SVG go to dedicated renderers, and every other format is drawn as a plain image. RenderEmpty
 * draws nothing.
 */
using System;

internal sealed class EmbeddedImageRenderer : duw<cxs> {
  public EmbeddedImageRenderer(cxs source) : base(source) {
    amwe(true);
  }

  protected override void RenderEmpty(PagedLayoutRenderer renderer, IThemeReference theme, Base element, DoubleRect bounds,
                                      bool flag) {
  }

  protected override void __nd9488f5cf958dddecb12ef9f(DrawingContext2 context, PagedLayoutRenderer renderer, IThemeReference theme) {
    amwj(context, amwi(), false, true);
    amwj(context, true, false);
    context.Push();
    context.IntersectClip(amwi());

    // The Pop in the finally block matches this Push, so the clip and transform are undone even if
    // drawing throws.
    try {
      var transform = bdjg();
      if (!transform.IsIdentity) {
        context.PrependTransform(transform);
      }

      // If the format cannot be detected from the image data, the format reported by the image
      // object itself is used.
      if (!aar.qql(DecodedImage.amfp(buld().__n69124b1c55389aa488c167bd(), out string _), out var format)) {
        format = buld().__n4ddb959a30187c4dd6086199();
      }

      try {
        switch (format) {
          case ImageFileFormat.Emf:
            cpw.afod(context, (IImageSource2)buld(), bdja(), renderer);
            break;
          case ImageFileFormat.Wmf:
            PageRenderer2.DrawElement(context, (IImageSource2)buld(), bdja(), renderer);
            break;
          case ImageFileFormat.Svg:
            External.Svg.SvgRenderer.Render(context, (IImageSource2)buld(), bdja(), renderer, External.Svg.SvgVersion.Svg11);
            break;
          default:
            context.DrawImage(buld(), bdja());
            break;
        }
      } catch (NotSupportedException) {
      }
    } finally {
      context.Pop();
    }
  }
}
