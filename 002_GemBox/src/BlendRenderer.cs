/*
 * Blends a backdrop drawing with a source drawing under a given blend mode. When the mode and
 * contents allow it, the source is simply drawn over the backdrop. Otherwise the overlap is
 * rasterized through a shader effect into a bitmap. A single effect-bearing visual, its two brush
 * inputs, a 2048×2048 render target and a pixel buffer are created once and reused for every
 * render, so calls on one instance must not overlap. Larger areas are split into tiles. Outside
 * the blended area, the original drawings are drawn back around the bitmap through even-odd clips.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
internal sealed class BlendRenderer {
    /// <summary>
    /// DPI scale used to convert between device-independent units and device pixels; it also sizes
    /// the render target.
    /// </summary>
    internal readonly DpiScale ScreenDpi;
    /// <summary>
    /// Selects whether the clips from CreateClipGeometry are converted to PathGeometry.
    /// </summary>
    private readonly bool usePathGeometryClip;
    /// <summary>
    /// Passed through to every DrawingFlattener.DrawFlattened call.
    /// </summary>
    private readonly bool flattenOption;
    /// <summary>
    /// Visual carrying the blend effect; its content is replaced by one rectangle per rendered
    /// tile.
    /// </summary>
    private readonly DrawingVisual renderVisual;
    private readonly BlendEffect blendEffect;
    /// <summary>
    /// Backdrop and source brushes feed the effect, and RenderTile resets their viewbox and
    /// viewport for each tile.
    /// </summary>
    private readonly TileBrush backdropBrush;
    private readonly TileBrush sourceBrush;
    /// <summary>
    /// Images whose Drawing is swapped in RenderBlended, so the brushes always show the current
    /// inputs.
    /// </summary>
    private readonly DrawingImage backdropImage;
    private readonly DrawingImage sourceImage;
    /// <summary>
    /// Fixed 2048×2048 pixel target; this caps the size of a single tile.
    /// </summary>
    private readonly RenderTargetBitmap renderTarget;
    private readonly DrawingBlendChecker blendChecker = new DrawingBlendChecker();
    /// <summary>
    /// 2048 × 2048 pixels × 4 bytes of Pbgra32 = 16777216 bytes, exactly one full tile.
    /// </summary>
    private readonly byte[] pixelBuffer = new byte[16777216];
    public BlendRenderer(DpiScale dpi, bool usePathGeometryClip, bool flattenOption) {
        ScreenDpi = dpi;
        this.usePathGeometryClip = usePathGeometryClip;
        this.flattenOption = flattenOption;
        // Frozen, so the one transform can be shared as the Transform of both brushes.
        ScaleTransform scale = new ScaleTransform(dpi.DpiScaleX, dpi.DpiScaleY);
        scale.Freeze();
        DrawingVisual visual = new DrawingVisual();
        BlendEffect effect = new BlendEffect();
        effect.SetBackdrop(backdropBrush = ConfigureBrush(new ImageBrush(backdropImage = new DrawingImage()), scale));
        effect.SetSource(sourceBrush = ConfigureBrush(new ImageBrush(sourceImage = new DrawingImage()), scale));
        blendEffect = effect;
        visual.Effect = effect;
        renderVisual = visual;
        // Created at the screen DPI, so one 2048-pixel side covers 2048 / DpiScaleX
        // device-independent units.
        renderTarget = new RenderTargetBitmap(2048, 2048, dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
    }
    /// <summary>
    /// Returns one drawing that replaces both inputs. isPartial is true only when the result is a
    /// group mixing clipped originals with a blended bitmap. fullArea renders the bounding box of
    /// the union instead of only the overlap.
    /// </summary>
    public System.Windows.Media.Drawing CombineDrawings(BlendMode mode, System.Windows.Media.Drawing backdrop, System.Windows.Media.Drawing source, bool fullArea, out bool isPartial) {
        // Direct drawing in backdrop-then-source order is enough here, so no rasterization
        // happens.
        if (IsSimpleComposition(mode, backdrop, source)) {
            System.Windows.Media.DrawingGroup group = new System.Windows.Media.DrawingGroup();
            using (System.Windows.Media.DrawingContext context = group.Open()) {
                DrawingFlattener.DrawFlattened(context, backdrop, flattenOption);
                DrawingFlattener.DrawFlattened(context, source, flattenOption);
            }
            isPartial = false;
            return group;
        }
        Rect backdropBounds = backdrop.Bounds;
        Rect sourceBounds = source.Bounds;
        // With an empty side there is nothing to blend, and the other drawing is returned
        // unchanged.
        if (sourceBounds.IsEmpty) {
            isPartial = false;
            return backdrop;
        }
        if (backdropBounds.IsEmpty) {
            isPartial = false;
            return source;
        }
        // Only the overlap needs blending; with disjoint bounds both drawings are just drawn in
        // order.
        Rect area = Rect.Intersect(backdropBounds, sourceBounds);
        if (area.IsEmpty) {
            System.Windows.Media.DrawingGroup group = new System.Windows.Media.DrawingGroup();
            using (System.Windows.Media.DrawingContext context = group.Open()) {
                DrawingFlattener.DrawFlattened(context, backdrop, flattenOption);
                DrawingFlattener.DrawFlattened(context, source, flattenOption);
            }
            isPartial = false;
            return group;
        }
        // The blended bitmap then covers both inputs entirely, which is why it is returned alone
        // below.
        if (fullArea) {
            area = Rect.Union(backdropBounds, sourceBounds);
        }
        Int32Rect pixelArea;
        area = SnapToPixels(area, ScreenDpi, out pixelArea);
        System.Windows.Media.Drawing blended = RenderBlended(mode, backdrop, source, area, pixelArea);
        if (fullArea) {
            isPartial = false;
            return blended;
        }
        // Equal bounds mean the overlap covers both drawings, so nothing lies outside the bitmap.
        if (Rect.Equals(sourceBounds, backdropBounds)) {
            isPartial = false;
            return blended;
        }
        System.Windows.Media.DrawingGroup result = new System.Windows.Media.DrawingGroup();
        using (System.Windows.Media.DrawingContext context = result.Open()) {
            // Source inside backdrop: the backdrop is drawn with the blended area cut out, then
            // the bitmap on top.
            if (backdropBounds.Contains(sourceBounds)) {
                context.PushClip(CreateClipGeometry(backdropBounds, area, usePathGeometryClip));
                DrawingFlattener.DrawFlattened(context, backdrop, flattenOption);
                context.Pop();
                DrawingFlattener.DrawFlattened(context, blended, flattenOption);
            }
            else if (sourceBounds.Contains(backdropBounds)) {
                // Backdrop inside source: the bitmap goes first, then the source outside the
                // blended area is drawn over it.
                DrawingFlattener.DrawFlattened(context, blended, flattenOption);
                context.PushClip(CreateClipGeometry(sourceBounds, area, usePathGeometryClip));
                DrawingFlattener.DrawFlattened(context, source, flattenOption);
                context.Pop();
            }
            else {
                // Partial overlap: backdrop outside the area, the bitmap, then source outside the
                // area, keeping the source-over-backdrop order.
                context.PushClip(CreateClipGeometry(backdropBounds, area, usePathGeometryClip));
                DrawingFlattener.DrawFlattened(context, backdrop, flattenOption);
                context.Pop();
                DrawingFlattener.DrawFlattened(context, blended, flattenOption);
                context.PushClip(CreateClipGeometry(sourceBounds, area, usePathGeometryClip));
                DrawingFlattener.DrawFlattened(context, source, flattenOption);
                context.Pop();
            }
        }
        isPartial = true;
        return result;
    }
    /// <summary>
    /// Normal and Compatible always draw directly. Other modes ask the checker whether direct
    /// drawing suffices for these two drawings, and unlisted modes throw NotSupportedException.
    /// </summary>
    private bool IsSimpleComposition(BlendMode mode, System.Windows.Media.Drawing backdrop, System.Windows.Media.Drawing source) {
        switch (mode) {
            case BlendMode.Normal:
            case BlendMode.Compatible: return true;
            case BlendMode.Multiply: return blendChecker.IsSourceOverCompatible(backdrop, source);
            case BlendMode.Screen: return blendChecker.IsDestinationOverCompatible(backdrop, source);
            case BlendMode.Darken: return blendChecker.IsMaxCompatible(backdrop, source);
            case BlendMode.Lighten: return blendChecker.IsMinCompatible(backdrop, source);
            case BlendMode.ColorDodge: return blendChecker.IsMultiplyCompatible(backdrop, source);
            case BlendMode.ColorBurn: return blendChecker.IsSoftLightCompatible(backdrop, source);
            case BlendMode.HardLight: return blendChecker.IsOverlayCompatible(backdrop, source);
            case BlendMode.SoftLight: return blendChecker.IsSoftCompositeCompatible(backdrop, source);
            case BlendMode.Overlay: return blendChecker.IsHardLightCompatible(backdrop, source);
            case BlendMode.Difference: return blendChecker.IsSubtractCompatible(backdrop, source);
            case BlendMode.Exclusion: return blendChecker.IsAverageCompatible(backdrop, source);
            case BlendMode.Hue: return blendChecker.HasSameChromaAndLuma(backdrop, source);
            case BlendMode.Saturation: return blendChecker.MatchesHueAndLuma(backdrop, source);
            case BlendMode.Color: return blendChecker.HasSameLuma(backdrop, source);
            case BlendMode.Luminosity: return blendChecker.HasSameChromaAndHue(backdrop, source);
            default: throw new NotSupportedException();
        }
    }
    private System.Windows.Media.Drawing RenderBlended(BlendMode mode, System.Windows.Media.Drawing backdrop, System.Windows.Media.Drawing source, Rect area, Int32Rect pixelArea) {
        // The mode and both drawings stay set on the shared effect until the next call.
        blendEffect.SetBlendMode(mode);
        backdropImage.Drawing = backdrop;
        sourceImage.Drawing = source;
        // An area fitting the render target is rendered in one pass; anything larger is cut into
        // tiles.
        if (pixelArea.Width <= 2048 && pixelArea.Height <= 2048) {
            return RenderTile(area, pixelArea.Width, pixelArea.Height);
        }
        return RenderTiled(pixelArea);
    }
    /// <summary>
    /// The viewbox selects the area from both drawings, and a viewport at the origin puts the
    /// area's top-left at bitmap pixel (0,0). The resulting image is then placed back at the area.
    /// </summary>
    private ImageDrawing RenderTile(Rect area, int pixelWidth, int pixelHeight) {
        backdropBrush.Viewbox = sourceBrush.Viewbox = area;
        Rect viewport = new Rect(area.Size);
        backdropBrush.Viewport = sourceBrush.Viewport = viewport;
        // The transparent rectangle over the viewport is the surface the effect renders onto.
        return new ImageDrawing(RenderToBitmap(Brushes.Transparent, viewport, pixelWidth, pixelHeight), area);
    }
    private BitmapSource RenderToBitmap(Brush fill, Rect bounds, int pixelWidth, int pixelHeight) {
        int stride;
        // Replacing the visual's content each time means only the current tile is rendered.
        using (DrawingContext context = renderVisual.RenderOpen()) {
            context.DrawRectangle(fill, null, bounds);
        }
        renderTarget.Render(renderVisual);
        stride = 4 * pixelWidth;
        // Only the top-left pixelWidth × pixelHeight block holds the tile. The stride is 4 bytes
        // per Pbgra32 pixel, for example 8192 for a 2048-wide tile.
        renderTarget.CopyPixels(new Int32Rect(0, 0, pixelWidth, pixelHeight), pixelBuffer, stride, 0);
        // Cleared so the next tile starts from an empty target.
        renderTarget.Clear();
        return BitmapSource.Create(pixelWidth, pixelHeight, ScreenDpi.PixelsPerInchX, ScreenDpi.PixelsPerInchY, PixelFormats.Pbgra32, null, pixelBuffer, stride);
    }
    /// <summary>
    /// Walks the pixel area row by row in steps of at most 2048 pixels; for example, a width of
    /// 5000 gives columns of 2048, 2048 and 904.
    /// </summary>
    private DrawingGroup RenderTiled(Int32Rect pixelArea) {
        DrawingGroup group = new DrawingGroup();
        using (DrawingContext context = group.Open()) {
            int y = pixelArea.Y;
            int remainingHeight = pixelArea.Height;
            while (remainingHeight > 0) {
                int tileHeight = System.Math.Min(remainingHeight, 2048);
                int x = pixelArea.X;
                int remainingWidth = pixelArea.Width;
                while (remainingWidth > 0) {
                    int tileWidth = System.Math.Min(remainingWidth, 2048);
                    // Tile edges are computed in whole pixels, then converted to
                    // device-independent units, so neighbouring tiles meet without gaps or
                    // overlap.
                    Rect tileArea = new Rect(x / ScreenDpi.DpiScaleX, y / ScreenDpi.DpiScaleY, tileWidth / ScreenDpi.DpiScaleX, tileHeight / ScreenDpi.DpiScaleY);
                    DrawingFlattener.DrawFlattened(context, RenderTile(tileArea, tileWidth, tileHeight), flattenOption);
                    x += tileWidth;
                    remainingWidth -= tileWidth;
                }
                y += tileHeight;
                remainingHeight -= tileHeight;
            }
        }
        return group;
    }
    /// <summary>
    /// Absolute units make the viewbox and viewport plain coordinates. No stretch and top-left
    /// alignment keep content unscaled and anchored at the origin.
    /// </summary>
    private static TileBrush ConfigureBrush(TileBrush brush, ScaleTransform scale) {
        brush.ViewboxUnits = BrushMappingMode.Absolute;
        brush.ViewportUnits = BrushMappingMode.Absolute;
        brush.Transform = scale;
        brush.Stretch = Stretch.None;
        brush.AlignmentX = AlignmentX.Left;
        brush.AlignmentY = AlignmentY.Top;
        return brush;
    }
    /// <summary>
    /// Rounds outward so the pixel rectangle covers the whole area, then returns that pixel
    /// rectangle in device-independent units. For example, area (10.3, 5, 20, 10) at scale 1.5
    /// gives pixels left 15, top 7, right 46 and bottom 23, so pixelArea is (15, 7, 31, 16) and the
    /// result is about (10, 4.667, 20.667, 10.667).
    /// </summary>
    private Rect SnapToPixels(Rect area, DpiScale dpi, out Int32Rect pixelArea) {
        int left = (int)System.Math.Floor(area.Left * dpi.DpiScaleX);
        int top = (int)System.Math.Floor(area.Top * dpi.DpiScaleY);
        pixelArea = new Int32Rect(left, top, (int)System.Math.Ceiling(area.Right * dpi.DpiScaleX) - left, (int)System.Math.Ceiling(area.Bottom * dpi.DpiScaleY) - top);
        return new Rect(pixelArea.X / dpi.DpiScaleX, pixelArea.Y / dpi.DpiScaleY, pixelArea.Width / dpi.DpiScaleX, pixelArea.Height / dpi.DpiScaleY);
    }
    /// <summary>
    /// Two rectangle figures under the even-odd rule leave the inner rectangle unfilled where it
    /// lies inside the outer one. The clip therefore keeps only the part of outer outside the
    /// blended area.
    /// </summary>
    private static Geometry CreateClipGeometry(Rect outer, Rect inner, bool usePathGeometry) {
        StreamGeometry geometry = new StreamGeometry() {FillRule = FillRule.EvenOdd};
        using (StreamGeometryContext context = geometry.Open()) {
            context.BeginFigure(outer.TopLeft, true, true);
            context.LineTo(outer.TopRight, true, false);
            context.LineTo(outer.BottomRight, true, false);
            context.LineTo(outer.BottomLeft, true, false);
            context.BeginFigure(inner.TopLeft, true, true);
            context.LineTo(inner.TopRight, true, false);
            context.LineTo(inner.BottomRight, true, false);
            context.LineTo(inner.BottomLeft, true, false);
        }
        // Either form is frozen before it is returned.
        if (usePathGeometry) {
            PathGeometry pathGeometry = PathGeometry.CreateFromGeometry(geometry);
            pathGeometry.Freeze();
            return pathGeometry;
        }
        geometry.Freeze();
        return geometry;
    }
}
