/// <summary>
/// Combines a backdrop drawing and an input drawing under a BlendMode into one WPF drawing.
/// Composite first tries a plain overlay when the mode, the DrawingComparer or the bounds allow it.
/// Otherwise, Blend points the shared DrawingImages at both drawings, RenderPart or RenderTiled
/// aims the brushes at a region, and RenderBrush renders that region through _rgbEffect into the
/// shared bitmap and buffer. The parts of each drawing outside that region are drawn around the
/// bitmap through clip geometries. Every call reuses one visual, effect, brush pair, bitmap and
/// buffer, so calls on one instance must not overlap.
/// </summary>
internal sealed class BlendCompositor
{
    /// <summary>
    /// Device scale used to convert between device-independent units and device pixels in
    /// ComputeRenderBounds and RenderTiled; its pixels-per-inch values are also stamped on every
    /// rendered bitmap.
    /// </summary>
    internal readonly System.Windows.DpiScale _pixelScale;
    /// <summary>
    /// _left reaches only CreateClipGeometry, as its flag, while _invert is passed to every
    /// DrawingWriter.Draw call.
    /// </summary>
    private readonly bool _left;
    private readonly bool _invert;
    /// <summary>
    /// Carries _rgbEffect as its Effect; RenderBrush replaces its content for each region it
    /// renders.
    /// </summary>
    private readonly System.Windows.Media.DrawingVisual _drawingVisual;
    private readonly PixelShaderEffect _rgbEffect;
    /// <summary>
    /// These brushes paint the two DrawingImages whose Drawing property Blend sets, so changing a
    /// DrawingImage changes what the effect samples without rebuilding anything.
    /// </summary>
    private readonly System.Windows.Media.TileBrush _inputBrush;
    private readonly System.Windows.Media.TileBrush _backdropBrush;
    private readonly System.Windows.Media.DrawingImage _inputDrawingImage;
    private readonly System.Windows.Media.DrawingImage _backdropDrawingImage;
    /// <summary>
    /// Fixed 2048 by 2048 target. Blend and RenderTiled cap every rendered region at this size, so
    /// one render always fits.
    /// </summary>
    private readonly System.Windows.Media.Imaging.RenderTargetBitmap _renderBitmap;
    private readonly DrawingComparer _wpfBlendModeSupport = new DrawingComparer();
    // Pbgra32 buffer reused to eliminate temporary allocations.
    private readonly byte[] _pixels = new byte[16777216];

    /// <summary>
    /// Builds the pipeline once: a frozen scale transform from the DPI factors shared by both
    /// brushes, the effect on the visual, and a render bitmap at the matching pixels-per-inch.
    /// </summary>
    public BlendCompositor(System.Windows.DpiScale _dpi, bool left, bool invert)
    {
        _pixelScale = _dpi;
        _left = left;
        _invert = invert;

        var _transform = new System.Windows.Media.ScaleTransform(_dpi.DpiScaleX, _dpi.DpiScaleY);
        _transform.Freeze();

        _drawingVisual = new System.Windows.Media.DrawingVisual();

        _rgbEffect = new PixelShaderEffect();
        // The assignments inside the argument lists fill the readonly brush and image fields while
        // wiring them into the effect: the backdrop brush becomes the first input and the input
        // brush the second.
        _rgbEffect.SetInput(_backdropBrush = PrepareBrush(new System.Windows.Media.ImageBrush(_backdropDrawingImage = new System.Windows.Media.DrawingImage()), _transform));
        _rgbEffect.SetSecondInput(_inputBrush = PrepareBrush(new System.Windows.Media.ImageBrush(_inputDrawingImage = new System.Windows.Media.DrawingImage()), _transform));

        _drawingVisual.Effect = _rgbEffect;

        _renderBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(2048, 2048, _dpi.PixelsPerInchX, _dpi.PixelsPerInchY, System.Windows.Media.PixelFormats.Pbgra32);
    }

    /// <summary>
    /// drawingNeedsClipping is true only when the result mixes the blended bitmap with clipped
    /// parts of the originals, and false on every early return. With createForEmptyIntersection
    /// set, zero-width or zero-height overlaps are still blended, and the whole union of both
    /// bounds is rendered instead of the overlap alone.
    /// </summary>
    public System.Windows.Media.Drawing Composite(BlendMode mode, System.Windows.Media.Drawing backdrop, System.Windows.Media.Drawing input, bool createForEmptyIntersection, out bool drawingNeedsClipping)
    {
        // Normal and Compatible always take this path; other modes take it when the comparer
        // reports a match. The backdrop is drawn first and the input over it, with no rendering.
        if (CanDrawWithoutBlending(mode, backdrop, input))
        {
            var _result = new System.Windows.Media.DrawingGroup();

            using (var _context = _result.Open())
            {
                DrawingWriter.Draw(_context, backdrop, _invert);
                DrawingWriter.Draw(_context, input, _invert);
            }

            drawingNeedsClipping = false;
            return _result;
        }
        // Can't blend when bounds on either or both are empty or don't intersect.
        var _backdropBounds = backdrop.Bounds;
        var _inputBounds = input.Bounds;

        // Returns the backdrop object itself rather than a new group, so the caller gets back the
        // instance it passed.
        if (_inputBounds.IsEmpty)
        {
            drawingNeedsClipping = false;
            return backdrop;
        }
        else if (_backdropBounds.IsEmpty)
        {
            drawingNeedsClipping = false;
            return input;
        }

        var _intersection = System.Windows.Rect.Intersect(_backdropBounds, _inputBounds);

        // Rect.Intersect yields Rect.Empty for disjoint rectangles. Rectangles that only touch
        // along an edge give a zero-width or zero-height result, which is overlaid without
        // blending unless createForEmptyIntersection is set.
        if (_intersection.IsEmpty || !createForEmptyIntersection && (_intersection.Width == 0 || _intersection.Height == 0))
        {
            var _result = new System.Windows.Media.DrawingGroup();

            using (var _context = _result.Open())
            {
                DrawingWriter.Draw(_context, backdrop, _invert);
                DrawingWriter.Draw(_context, input, _invert);
            }

            drawingNeedsClipping = false;
            return _result;
        }
        // Compositing input and backdrop bounds unaffected by clipping.
        if (createForEmptyIntersection)
            _intersection = System.Windows.Rect.Union(_backdropBounds, _inputBounds);

        // ComputeRenderBounds widens the region outward to whole device pixels, so _resultBounds
        // can be slightly larger than _intersection. The clip holes below use this same rectangle,
        // so they match exactly where the bitmap is placed.
        var _resultBounds = ComputeRenderBounds(_intersection, _pixelScale, out var _renderSizeAndDpi);
        var _blendedDrawing = Blend(mode, backdrop, input, _resultBounds, _renderSizeAndDpi);

        if (createForEmptyIntersection)
        {
            drawingNeedsClipping = false;
            return _blendedDrawing;
        }
        // No clipping required when both drawings have the same bounds.
        if (System.Windows.Rect.Equals(_inputBounds, _backdropBounds))
        {
            drawingNeedsClipping = false;
            return _blendedDrawing;
        }

        // When the backdrop encloses the input, only the backdrop has area outside the blend, so
        // only it is drawn clipped, with the blended bitmap on top.
        if (_backdropBounds.Contains(_inputBounds))
        {
            var _result = new System.Windows.Media.DrawingGroup();

            using (var _context = _result.Open())
            {
                // Copy backdrop only outside of the blended area.
                _context.PushClip(CreateClipGeometry(_backdropBounds, _resultBounds, _left));
                DrawingWriter.Draw(_context, backdrop, _invert);
                _context.Pop();

                // Draw the blended area.
                DrawingWriter.Draw(_context, _blendedDrawing, _invert);
            }

            drawingNeedsClipping = true;
            return _result;
        }
        else if (_inputBounds.Contains(_backdropBounds))
        {
            var _result = new System.Windows.Media.DrawingGroup();

            using (var _context = _result.Open())
            {
                // Draw the blended area.
                DrawingWriter.Draw(_context, _blendedDrawing, _invert);

                // Copy input only outside of the blended area.
                _context.PushClip(CreateClipGeometry(_inputBounds, _resultBounds, _left));
                DrawingWriter.Draw(_context, input, _invert);
                _context.Pop();
            }

            drawingNeedsClipping = true;
            return _result;
        }
        else
        {
            // Partial overlap: backdrop outside the blend, then the bitmap, then the input outside
            // the blend, which keeps the backdrop below the input.
            var _result = new System.Windows.Media.DrawingGroup();

            using (var _context = _result.Open())
            {
                // Copy backdrop only outside of the blended area.
                _context.PushClip(CreateClipGeometry(_backdropBounds, _resultBounds, _left));
                DrawingWriter.Draw(_context, backdrop, _invert);
                _context.Pop();

                // Draw the blended area.
                DrawingWriter.Draw(_context, _blendedDrawing, _invert);

                // Copy input only outside of the blended area.
                _context.PushClip(CreateClipGeometry(_inputBounds, _resultBounds, _left));
                DrawingWriter.Draw(_context, input, _invert);
                _context.Pop();
            }

            drawingNeedsClipping = true;
            return _result;
        }
    }

    /// <summary>
    /// Maps each mode to one DrawingComparer check. Any BlendMode not listed throws
    /// NotSupportedException, so a new enum value needs a case here.
    /// </summary>
    private bool CanDrawWithoutBlending(BlendMode a, System.Windows.Media.Drawing backdropDrawing, System.Windows.Media.Drawing inputDrawing)
    {
        switch (a)
        {
            case BlendMode.Normal:
            case BlendMode.Compatible:
                return true;
            case BlendMode.Multiply:
                return _wpfBlendModeSupport.MatchesLowerBound(backdropDrawing, inputDrawing);
            case BlendMode.Screen:
                return _wpfBlendModeSupport.MatchesUpperBound(backdropDrawing, inputDrawing);
            case BlendMode.Darken:
                return _wpfBlendModeSupport.MatchesBlackBound(backdropDrawing, inputDrawing);
            case BlendMode.Lighten:
                return _wpfBlendModeSupport.MatchesWhiteBound(backdropDrawing, inputDrawing);
            case BlendMode.ColorDodge:
                return _wpfBlendModeSupport.MatchesScreenBlend(backdropDrawing, inputDrawing);
            case BlendMode.ColorBurn:
                return _wpfBlendModeSupport.MatchesSoftLightBlend(backdropDrawing, inputDrawing);
            case BlendMode.HardLight:
                return _wpfBlendModeSupport.MatchesHardLightBlend(backdropDrawing, inputDrawing);
            case BlendMode.SoftLight:
                return _wpfBlendModeSupport.MatchesVividLightBlend(backdropDrawing, inputDrawing);
            case BlendMode.Overlay:
                return _wpfBlendModeSupport.MatchesReverseHardLightBlend(backdropDrawing, inputDrawing);
            case BlendMode.Difference:
                return _wpfBlendModeSupport.MatchesHalfBlend(backdropDrawing, inputDrawing);
            case BlendMode.Exclusion:
                return _wpfBlendModeSupport.MatchesNoneBlend(backdropDrawing, inputDrawing);
            case BlendMode.Hue:
                return _wpfBlendModeSupport.IsSameChromaAndLuma(backdropDrawing, inputDrawing);
            case BlendMode.Saturation:
                return _wpfBlendModeSupport.IsSameHueChromaAndLuma(backdropDrawing, inputDrawing);
            case BlendMode.Color:
                return _wpfBlendModeSupport.IsSameLuma(backdropDrawing, inputDrawing);
            case BlendMode.Luminosity:
                return _wpfBlendModeSupport.IsSameChromaAndHue(backdropDrawing, inputDrawing);
            default:
                throw new System.NotSupportedException();
        }
    }

    private System.Windows.Media.Drawing Blend(BlendMode a, System.Windows.Media.Drawing backdropDrawing, System.Windows.Media.Drawing inputDrawing, System.Windows.Rect resultBounds, System.Windows.Int32Rect renderSizeAndDpi)
    {
        // The shader kind and both DrawingImage contents are set before any rendering and stay set
        // until the next Blend.
        _rgbEffect.SetShaderKind(a);
        _inputDrawingImage.Drawing = inputDrawing;
        _backdropDrawingImage.Drawing = backdropDrawing;

        // Divide into parts when the render bitmap size is exceeded.
        if (renderSizeAndDpi.Width <= 2048 && renderSizeAndDpi.Height <= 2048)
            return RenderPart(resultBounds, renderSizeAndDpi.Width, renderSizeAndDpi.Height);
        else
            return RenderTiled(renderSizeAndDpi);
    }

    /// <summary>
    /// Both brushes get the same Viewbox, selecting resultBounds from each drawing, and a Viewport
    /// at the origin, so the rectangle rendered at (0,0) shows that region. The resulting image is
    /// then placed back at resultBounds.
    /// </summary>
    private System.Windows.Media.ImageDrawing RenderPart(System.Windows.Rect resultBounds, int width, int height)
    {
        _inputBrush.Viewbox = _backdropBrush.Viewbox = resultBounds;
        var _viewport = new System.Windows.Rect(resultBounds.Size);
        _inputBrush.Viewport = _backdropBrush.Viewport = _viewport;

        // Painting a transparent rectangle over the viewport gives the visual, and so its effect,
        // an area the size of the region.
        var _rendered = RenderBrush(System.Windows.Media.Brushes.Transparent, _viewport, width, height);
        return new System.Windows.Media.ImageDrawing(_rendered, resultBounds);
    }

    /// <summary>
    /// Renders the whole visual into the shared 2048-square bitmap and copies only the top-left
    /// width by height pixels into _pixels. It then clears the bitmap, so the next region starts
    /// transparent.
    /// </summary>
    private System.Windows.Media.Imaging.BitmapSource RenderBrush(System.Windows.Media.Brush box, System.Windows.Rect viewport, int width, int height)
    {
        using (var _drawingContext = _drawingVisual.RenderOpen())
        {
            _drawingContext.DrawRectangle(box, null, viewport);
        }

        _renderBitmap.Render(_drawingVisual);
        // Pbgra32 uses 4 bytes per pixel, so a row of width 1000 takes 4000 bytes. Width and
        // height must stay at or below 2048, or the copy rectangle falls outside the bitmap.
        var _stride = 4 * width;
        _renderBitmap.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), _pixels, _stride, 0);
        _renderBitmap.Clear();

        return System.Windows.Media.Imaging.BitmapSource.Create(width, height, _pixelScale.PixelsPerInchX, _pixelScale.PixelsPerInchY, System.Windows.Media.PixelFormats.Pbgra32, null, _pixels, _stride);
    }
    // Split result into tiles of at most 2048 by 2048 pixels.
    private System.Windows.Media.DrawingGroup RenderTiled(System.Windows.Int32Rect renderSizeAndDpi)
    {
        var _result = new System.Windows.Media.DrawingGroup();

        using (var _context = _result.Open())
        {
            int _renderSizeAndDpiHeight;
            int _y;

            // Tile rows start at the snapped region's top and advance _y by each tile height in
            // device pixels; a height of 5000 gives rows of 2048, 2048 and 904.
            for (_renderSizeAndDpiHeight = renderSizeAndDpi.Height, _y = renderSizeAndDpi.Y; _renderSizeAndDpiHeight > 0; _renderSizeAndDpiHeight -= 2048)
            {
                int _renderSizeAndDpiWidth;
                int _x;
                int _batchHeight = System.Math.Min(_renderSizeAndDpiHeight, 2048);

                for (_renderSizeAndDpiWidth = renderSizeAndDpi.Width, _x = renderSizeAndDpi.X; _renderSizeAndDpiWidth > 0; _renderSizeAndDpiWidth -= 2048)
                {
                    int _batchWidth = System.Math.Min(_renderSizeAndDpiWidth, 2048);

                    // Each tile's device-pixel rectangle is divided by the DPI factors to get DIPs
                    // for RenderPart; at scale 1.5, a tile at x 2048 with width 2048 becomes x
                    // 1365.33 with width 1365.33.
                    DrawingWriter.Draw(_context, RenderPart(new System.Windows.Rect(_x / _pixelScale.DpiScaleX, _y / _pixelScale.DpiScaleY, _batchWidth / _pixelScale.DpiScaleX, _batchHeight / _pixelScale.DpiScaleY), _batchWidth, _batchHeight), _invert);

                    _x += _batchWidth;
                }

                _y += _batchHeight;
            }
        }

        return _result;
    }

    /// <summary>
    /// Absolute units make Viewbox and Viewport plain coordinates rather than fractions of the
    /// content. Stretch.None with top-left alignment keeps the content at its own size, so
    /// RenderPart's rectangles map one to one.
    /// </summary>
    private static System.Windows.Media.TileBrush PrepareBrush(System.Windows.Media.TileBrush a, System.Windows.Media.ScaleTransform transform)
    {
        a.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
        a.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
        a.Transform = transform;
        a.Stretch = System.Windows.Media.Stretch.None;
        a.AlignmentX = System.Windows.Media.AlignmentX.Left;
        a.AlignmentY = System.Windows.Media.AlignmentY.Top;

        return a;
    }

    /// <summary>
    /// Example at DpiScaleX 1.5 with Left 10.3 and Right 20.6: floor(15.45) gives 15 and ceil(30.9)
    /// gives 31. The Int32Rect then has X 15 and width 16, and the returned Rect has X 10 and width
    /// about 10.67. Flooring the start and ceiling the end keeps the whole intersection covered.
    /// </summary>
    private System.Windows.Rect ComputeRenderBounds(System.Windows.Rect intersection, System.Windows.DpiScale source, out System.Windows.Int32Rect renderSizeAndDpi)
    {
        // Snap the rectangle to whole device pixels.
        var _left = (int)System.Math.Floor(intersection.Left * source.DpiScaleX);
        var _temp1 = _left;
        var _top = (int)System.Math.Floor(intersection.Top * source.DpiScaleY);
        var _temp2 = _top;

        // Device-pixel origin and size, used by Blend for the tiling decision and by RenderTiled
        // for tile positions.
        renderSizeAndDpi = new System.Windows.Int32Rect
        (
            _left,
            _top,
            (int)System.Math.Ceiling(intersection.Right * source.DpiScaleX) - _temp1,
            (int)System.Math.Ceiling(intersection.Bottom * source.DpiScaleY) - _temp2
        );

        return new System.Windows.Rect
        (
            renderSizeAndDpi.X / source.DpiScaleX,
            renderSizeAndDpi.Y / source.DpiScaleY,
            renderSizeAndDpi.Width / source.DpiScaleX,
            renderSizeAndDpi.Height / source.DpiScaleY
        );
    }

    /// <summary>
    /// Builds two closed, filled rectangles in one geometry. Under StreamGeometry's default EvenOdd
    /// fill rule, the part of the inner rectangle that lies inside the outer one becomes a hole, so
    /// clipping with it keeps the area outside nonBlackGeometry. Both branches return frozen
    /// geometry; the flag only decides whether a PathGeometry made from it is returned instead.
    /// </summary>
    private static System.Windows.Media.Geometry CreateClipGeometry(System.Windows.Rect allGeometry, System.Windows.Rect nonBlackGeometry, bool invert)
    {
        var _result = new System.Windows.Media.StreamGeometry();

        using (var _context = _result.Open())
        {
            _context.BeginFigure(allGeometry.TopLeft, true, true);
            _context.LineTo(allGeometry.TopRight, true, false);
            _context.LineTo(allGeometry.BottomRight, true, false);
            _context.LineTo(allGeometry.BottomLeft, true, false);

            _context.BeginFigure(nonBlackGeometry.TopLeft, true, true);
            _context.LineTo(nonBlackGeometry.TopRight, true, false);
            _context.LineTo(nonBlackGeometry.BottomRight, true, false);
            _context.LineTo(nonBlackGeometry.BottomLeft, true, false);
        }

        if (invert)
        {
            var _inverted = System.Windows.Media.PathGeometry.CreateFromGeometry(_result);
            _inverted.Freeze();

            return _inverted;
        }
        else
        {
            _result.Freeze();

            return _result;
        }
    }

    [System.Diagnostics.Conditional("WPF_BLEND_DIAGNOSTICS")]
    private static void LogBlend(string a, BlendMode mode, string name, System.Windows.Rect bounds, int averagecolor)
    {
    }
}
