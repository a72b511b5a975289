/*
 * Blends two WPF drawings under a BlendMode4 and returns a single Drawing. Composite stacks the
 * inputs unchanged when the mode needs no pixel work or when the inputs do not overlap. Otherwise
 * it snaps the overlap (or the union) to whole device pixels. RenderBlend then rasterizes that
 * area through the visual carrying blendEffect, which holds the two image brushes showing the
 * inputs, and places the bitmap as an ImageDrawing; areas wider or taller than 2048 pixels are
 * tiled. Parts of the inputs outside the blended area are drawn through an even-odd clip that cuts
 * that area out. The visual, render target, brushes, images and pixel buffer are shared by every
 * call, so calls must not overlap.
 */
using System;

using System.Windows;


using System.Diagnostics;

using System.Runtime.CompilerServices;

using System.Windows.Media;

using System.Windows.Media.Animation;

using System.Windows.Media.Effects;

using System.Windows.Media.Imaging;

using System.Windows.Media.Media3D;
internal sealed class DpiBlendCompositor
{
    /// <summary>
    /// Device scale used to snap areas to pixels, to size tile rectangles and to stamp the DPI on
    /// each produced bitmap.
    /// </summary>
    internal readonly DpiScale Dpi;
    /// <summary>
    /// Decides, per mode, whether two drawings can simply be stacked without rasterizing; see
    /// CanSkipBlending.
    /// </summary>
    private readonly BlendChecker blendChecker = new();
    /// <summary>
    /// usePathClip chooses whether clip geometries are converted to PathGeometry; flattenDrawings
    /// is passed to every DrawFlattened call.
    /// </summary>
    private readonly bool usePathClip, flattenDrawings;
    private readonly DrawingVisual renderVisual;
    /// <summary>
    /// bkbq is handed the mode before each render; the effect also holds both image brushes as its
    /// inputs.
    /// </summary>
    private readonly BlendEffect blendEffect;
    /// <summary>
    /// Show baseImage and blendImage; RenderTile re-aims their Viewbox and Viewport at each tile.
    /// </summary>
    private readonly TileBrush baseBrush, blendBrush;
    /// <summary>
    /// RenderBlend swaps their Drawing properties to the current inputs, so the brushes always show
    /// the latest pair.
    /// </summary>
    private readonly DrawingImage baseImage, blendImage;
    /// <summary>
    /// Scratch space for one full 2048 by 2048 tile at 4 bytes per Pbgra32 pixel, the largest block
    /// RenderToBitmap copies.
    /// </summary>
    private readonly byte[] pixelBuffer = new byte[2048 * 2048 * 4];
    /// <summary>
    /// A fixed 2048-pixel square target; after each render only its top-left, tile-sized corner is
    /// read back.
    /// </summary>
    private readonly RenderTargetBitmap renderTarget;
    /// <summary>
    /// Builds the shared pipeline once. A frozen DPI ScaleTransform goes on both brushes, the
    /// brushes are handed to the effect, the effect is set on the visual, and a 2048-square Pbgra32
    /// target is created at the display DPI.
    /// </summary>
    public DpiBlendCompositor(DpiScale dpi, bool pathClip, bool flatten)
    {
        Dpi = dpi;
        usePathClip = pathClip;
        flattenDrawings = flatten;
        // Frozen so that one transform can be shared by both brushes and cannot change afterwards.
        ScaleTransform scale = new(dpi.DpiScaleX, dpi.DpiScaleY);
        ((Freezable)scale).Freeze();
        DrawingVisual visual = new();
        DrawingVisual target = visual;
        BlendEffect effect = new();
        effect.bkbs(baseBrush = ConfigureTileBrush(new ImageBrush(baseImage = new()), scale));
        effect.bkbu(blendBrush = ConfigureTileBrush(new ImageBrush(blendImage = new()), scale));
        {
            BlendEffect appliedEffect = effect;
            blendEffect = effect;
            ((ContainerVisual)target).Effect = appliedEffect;
            renderVisual = visual;
            renderTarget = new(2048, 2048,
            dpi.PixelsPerInchX, dpi.PixelsPerInchY,
            PixelFormats.Pbgra32);
        }
    }
    /// <summary>
    /// Returns one drawing that shows blendDrawing over baseDrawing under mode. clipped is true
    /// only when the result draws an original through an even-odd clip. That happens when the
    /// bounds overlap, useUnion is false and the two bounds differ.
    /// </summary>
    public Drawing Composite(BlendMode4 mode, Drawing baseDrawing, Drawing blendDrawing,
    bool useUnion, out bool clipped)
    {
        // When no pixel blending is needed, base is drawn and blend is drawn on top, and both stay
        // vector drawings.
        if (CanSkipBlending(mode, baseDrawing, blendDrawing))
        {
            DrawingGroup group = new();
            {
                DrawingContext context = group.Open();
                using (context)
                {
                    DrawingContextExtensions.DrawFlattened(context, baseDrawing, flattenDrawings);
                    DrawingContextExtensions.DrawFlattened(context, blendDrawing, flattenDrawings);
                }
            }
            clipped = false;
            return group;
        }
        Rect baseBounds = baseDrawing.Bounds, blendBounds = blendDrawing.Bounds;
        // An empty side adds nothing, so the other drawing is returned as is.
        if (blendBounds.IsEmpty)
        {
            clipped = false;
            return baseDrawing;
        }
        if (baseBounds.IsEmpty)
        {
            clipped = false;
            return blendDrawing;
        }
        Rect area = Rect.Intersect(baseBounds, blendBounds);
        // Disjoint bounds have no point where both inputs meet, so plain stacking gives the
        // result.
        if (area.IsEmpty)
        {
            DrawingGroup group = new();
            {
                DrawingContext context = group.Open();
                using (context)
                {
                    DrawingContextExtensions.DrawFlattened(context, baseDrawing, flattenDrawings);
                    DrawingContextExtensions.DrawFlattened(context, blendDrawing, flattenDrawings);
                }
            }
            clipped = false;
            return group;
        }
        // With useUnion the whole combined extent is rasterized, so no original needs to be drawn
        // around it.
        if (useUnion)
        {
            area = Rect.Union(baseBounds, blendBounds);
        }
        // Snaps outward to whole device pixels. area now matches the bitmap exactly, and the later
        // clips cut out this snapped area rather than the raw intersection.
        area = AlignToPixels(area, Dpi, out var pixelArea);
        Drawing blended = RenderBlend(mode, baseDrawing, blendDrawing, area, pixelArea);
        if (useUnion)
        {
            clipped = false;
            return blended;
        }
        // Equal bounds mean the intersection covers both drawings entirely, so nothing lies
        // outside the blended bitmap.
        if (Rect.Equals(blendBounds, baseBounds))
        {
            clipped = false;
            return blended;
        }
        // Only base can reach outside the blended area, so it is drawn with that area cut out and
        // the bitmap goes on top.
        if (baseBounds.Contains(blendBounds))
        {
            DrawingGroup group = new();
            {
                DrawingContext context = group.Open();
                using (context)
                {
                    context.PushClip(CreateClipGeometry(baseBounds, area, usePathClip));
                    DrawingContextExtensions.DrawFlattened(context, baseDrawing, flattenDrawings);
                    context.Pop();
                    DrawingContextExtensions.DrawFlattened(context, blended, flattenDrawings);
                }
            }
            clipped = true;
            return group;
        }
        // Only blend reaches outside, so the bitmap is drawn first and blend's remainder outside
        // the area goes over it, keeping blend above.
        if (blendBounds.Contains(baseBounds))
        {
            DrawingGroup group = new();
            {
                DrawingContext context = group.Open();
                using (context)
                {
                    DrawingContextExtensions.DrawFlattened(context, blended, flattenDrawings);
                    context.PushClip(CreateClipGeometry(blendBounds, area, usePathClip));
                    DrawingContextExtensions.DrawFlattened(context, blendDrawing, flattenDrawings);
                    context.Pop();
                }
            }
            clipped = true;
            return group;
        }
        // Partial overlap, drawn back to front: base outside the area, then the bitmap, then blend
        // outside the area.
        DrawingGroup result = new();
        {
            DrawingContext context = result.Open();
            using (context)
            {
                context.PushClip(CreateClipGeometry(baseBounds, area, usePathClip));
                DrawingContextExtensions.DrawFlattened(context, baseDrawing, flattenDrawings);
                context.Pop();
                DrawingContextExtensions.DrawFlattened(context, blended, flattenDrawings);
                context.PushClip(CreateClipGeometry(blendBounds, area, usePathClip));
                DrawingContextExtensions.DrawFlattened(context, blendDrawing, flattenDrawings);
                context.Pop();
            }
        }
        clipped = true;
        return result;
    }
    /// <summary>
    /// Normal and Compatible never need pixel blending. Every other mode asks its own checker
    /// method, and a value outside the enum throws NotSupportedException.
    /// </summary>
    private bool CanSkipBlending(BlendMode4 mode, Drawing baseDrawing, Drawing blendDrawing) =>
    mode switch
    {
        BlendMode4.Normal or BlendMode4.Compatible => true,
        BlendMode4.Multiply => blendChecker.ajdk(baseDrawing, blendDrawing),
        BlendMode4.Screen => blendChecker.ajdl(baseDrawing, blendDrawing),
        BlendMode4.Darken => blendChecker.ajdm(baseDrawing, blendDrawing),
        BlendMode4.Lighten => blendChecker.ajdn(baseDrawing, blendDrawing),
        BlendMode4.ColorDodge => blendChecker.ajdo(baseDrawing, blendDrawing),
        BlendMode4.ColorBurn => blendChecker.ajdp(baseDrawing, blendDrawing),
        BlendMode4.HardLight => blendChecker.ajdq(baseDrawing, blendDrawing),
        BlendMode4.SoftLight => blendChecker.ajdr(baseDrawing, blendDrawing),
        BlendMode4.Overlay => blendChecker.ajds(baseDrawing, blendDrawing),
        BlendMode4.Difference => blendChecker.ajdt(baseDrawing, blendDrawing),
        BlendMode4.Exclusion => blendChecker.ajdu(baseDrawing, blendDrawing),
        BlendMode4.Hue => blendChecker.ajdv(baseDrawing, blendDrawing),
        BlendMode4.Saturation => blendChecker.ajdw(baseDrawing, blendDrawing),
        BlendMode4.Color => blendChecker.ajdx(baseDrawing, blendDrawing),
        BlendMode4.Luminosity => blendChecker.ajdy(baseDrawing, blendDrawing),
        _ => throw new NotSupportedException()
    };
    /// <summary>
    /// Points the effect and both images at this call's mode and inputs. It renders in one pass
    /// when the pixel area fits the 2048 target, and in tiles otherwise.
    /// </summary>
    private Drawing RenderBlend(BlendMode4 mode, Drawing baseDrawing,
    Drawing blendDrawing, Rect area, Int32Rect pixelArea)
    {
        blendEffect.bkbq(mode);
        baseImage.Drawing = baseDrawing;
        blendImage.Drawing = blendDrawing;
        if (pixelArea.Width <= 2048 && pixelArea.Height <= 2048)
        {
            return RenderTile(area, pixelArea.Width, pixelArea.Height);
        }
        return RenderTiles(pixelArea);
    }
    /// <summary>
    /// The Viewbox selects area from each drawing and the Viewport places it at the origin, so the
    /// result lands in the top-left pixels that RenderToBitmap copies. The bitmap is then placed
    /// back at area in drawing coordinates.
    /// </summary>
    private ImageDrawing RenderTile(Rect area, int pixelWidth, int pixelHeight)
    {
        baseBrush.Viewbox = blendBrush.Viewbox = area;
        Rect viewport = new(area.Size);
        baseBrush.Viewport = blendBrush.Viewport = viewport;
        return new(RenderToBitmap(Brushes.Transparent, viewport,
        pixelWidth, pixelHeight), area);
    }
    /// <summary>
    /// Renders the visual and its effect over a background rectangle and copies the top-left
    /// pixelWidth by pixelHeight block. It then clears the target for the next call and wraps the
    /// pixels as a bitmap at the display DPI.
    /// </summary>
    private BitmapSource RenderToBitmap(Brush background, Rect rectangle,
    int pixelWidth, int pixelHeight)
    {
        int stride;
        using (DrawingContext context = renderVisual.RenderOpen())
        {
            // The rectangle gives the visual a filled extent of the tile's size for its effect to
            // cover.
            context.DrawRectangle(background, null, rectangle);
        }
        renderTarget.Render(renderVisual);
        // Rows are packed with no padding: 4 bytes per Pbgra32 pixel times the tile width, so 1000
        // pixels give a 4000-byte stride.
        stride = 4 * pixelWidth;
        renderTarget.CopyPixels(new(0, 0,
        pixelWidth, pixelHeight),
        pixelBuffer, stride, 0);
        // Clearing leaves the shared target transparent, so the next render does not build on this
        // one.
        renderTarget.Clear();
        return BitmapSource.Create(pixelWidth, pixelHeight,
        Dpi.PixelsPerInchX, Dpi.PixelsPerInchY,
        PixelFormats.Pbgra32, null, pixelBuffer, stride);
    }
    /// <summary>
    /// Cuts pixelArea into tiles of at most 2048 by 2048, row by row and left to right; 5000 pixels
    /// wide gives widths 2048, 2048 and 904. Each tile's pixel rectangle is divided by the DPI
    /// scale to get its drawing-space area.
    /// </summary>
    private DrawingGroup RenderTiles(Int32Rect pixelArea)
    {
        int tileHeight, remainingWidth, tileWidth;
        DrawingGroup group = new();
        {
            DrawingContext context = group.Open();
            using (context)
            {
                int y = pixelArea.Y, remainingHeight = pixelArea.Height;
                while (remainingHeight > 0)
                {
                    tileHeight = Math.Min(remainingHeight, 2048);
                    int x = pixelArea.X;
                    remainingWidth = pixelArea.Width;
                    while (remainingWidth > 0)
                    {
                        tileWidth = Math.Min(remainingWidth, 2048);
                        DrawingContextExtensions.DrawFlattened(context, RenderTile(new(
                        x / Dpi.DpiScaleX,
                        y / Dpi.DpiScaleY,
                        tileWidth / Dpi.DpiScaleX,
                        tileHeight / Dpi.DpiScaleY),
                        tileWidth, tileHeight),
                        flattenDrawings);
                        x += tileWidth;
                        remainingWidth -= tileWidth;
                    }
                    y += tileHeight;
                    remainingHeight -= tileHeight;
                }
            }
        }
        return group;
    }
    /// <summary>
    /// Absolute units, no stretch and top-left alignment map the Viewbox onto the Viewport one to
    /// one. The shared scale transform is then the only scaling.
    /// </summary>
    private static TileBrush ConfigureTileBrush(TileBrush brush, ScaleTransform scale)
    {
        brush.ViewboxUnits = BrushMappingMode.Absolute;
        brush.ViewportUnits = BrushMappingMode.Absolute;
        brush.Transform = scale;
        brush.Stretch = System.Windows.Media.Stretch.None;
        brush.AlignmentX = System.Windows.Media.AlignmentX.Left;
        brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
        return brush;
    }
    /// <summary>
    /// Grows area outward to whole device pixels by flooring left and top and ceiling right and
    /// bottom. At scale 1.5, Left 10.3 and Right 20.1 give pixels 15 to 31, a width of 16, and a
    /// returned rect at X 10 with width about 10.67.
    /// </summary>
    private Rect AlignToPixels(Rect area, DpiScale dpi,
    out Int32Rect pixelArea)
    {
        int left = (int)Math.Floor(area.Left * dpi.DpiScaleX),
        originX = left,
        top = (int)Math.Floor(area.Top * dpi.DpiScaleY),
        originY = top;
        pixelArea = new(left, top,
        (int)Math.Ceiling(area.Right * dpi.DpiScaleX) - originX,
        (int)Math.Ceiling(area.Bottom * dpi.DpiScaleY) - originY);
        return new
        (
        pixelArea.X / dpi.DpiScaleX, pixelArea.Y / dpi.DpiScaleY,
        pixelArea.Width / dpi.DpiScaleX, pixelArea.Height / dpi.DpiScaleY
        );
    }
    /// <summary>
    /// Adds the outer and inner rectangles as two closed figures; under EvenOdd the inner one
    /// becomes a hole, so clipping with it hides whatever lies inside inner. The result is frozen,
    /// after conversion to PathGeometry when asPathGeometry is set.
    /// </summary>
    private static Geometry CreateClipGeometry(Rect outer, Rect inner, bool asPathGeometry)
    {
        StreamGeometry geometry = new() { FillRule = FillRule.EvenOdd };
        using (StreamGeometryContext context = geometry.Open())
        {
            context.BeginFigure(outer.TopLeft, true, true);
            context.LineTo(outer.TopRight, true, false);
            context.LineTo(outer.BottomRight, true, false);
            context.LineTo(outer.BottomLeft, true, false);
            context.BeginFigure(inner.TopLeft, true, true);
            context.LineTo(inner.TopRight, true, false);
            context.LineTo(inner.BottomRight, true, false);
            context.LineTo(inner.BottomLeft, true, false);
        }
        if (asPathGeometry)
        {
            PathGeometry path = PathGeometry.CreateFromGeometry(geometry);
            ((Freezable)path).Freeze();
            return path;
        }
        ((Freezable)geometry).Freeze();
        return geometry;
    }

    /// <summary>
    /// Calls to this method are compiled in only when WPF_BLEND_DIAGNOSTICS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("WPF_BLEND_DIAGNOSTICS")]
    private static void TraceBlend(string message, BlendMode4 mode,
    string stage, Rect area, int tileCount)
    {
    }
}
