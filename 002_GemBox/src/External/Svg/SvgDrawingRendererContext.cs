/*
 * Converts drawing resources into SVG elements for an SvgDocument target: fonts, fills, strokes,
 * bitmaps, gradients, patterns, clip rectangles and opacity masks. Converted resources are cached
 * by their source object, so repeated uses share one element. Each shared element is registered in
 * referencedElements under a generated ID, and callers usually get back a new element whose only
 * set property is that ID. While a shared element is being built, BeginReferencedElement pushes a
 * ReferencedElementContext that records every other shared element it references. Disposing that
 * context stores the list, and AddReferencedElementToDefinitionList later follows it so one
 * definition pulls in all of its dependencies.
 */
namespace External.Svg
{
    using External.Svg.DataTypes;
    using External.Svg.FilterEffects;
    using External.Svg.Transforms;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Numerics;

    /// <summary>
    /// The surface context used while rendering to SVG: it creates SvgDrawingContext instances and
    /// owns every cache and ID counter they share. All shared elements must be registered here,
    /// through InitializeReferencedElement or BeginReferencedElement, before they can be
    /// referenced.
    /// </summary>
    internal class SvgDrawingRendererContext : DrawingSurfaceBase, IDisposable
    {
        /// <summary>
        /// The innermost open ReferencedElementContext, or null when no shared element is being
        /// built; nested contexts link back through their previous field.
        /// </summary>
        private ReferencedElementContext? referencedElementContext;
        /// <summary>
        /// Each distinct rectangle gets exactly one clip path, so repeated clips to the same bounds
        /// reuse one definition.
        /// </summary>
        private readonly Dictionary<PreciseRect, SvgClipPath> rectClipPaths = new Dictionary<PreciseRect, SvgClipPath>();
        /// <summary>
        /// Holds null for bitmaps whose conversion failed, so a failing image is tried only once.
        /// </summary>
        private readonly Dictionary<CachedImage, SvgImage> images = new Dictionary<CachedImage, SvgImage>();
        /// <summary>
        /// Nested SVG drawings keyed by the caller's data key; the same key always yields the same
        /// drawing.
        /// </summary>
        private readonly Dictionary<object, SvgDocumentDrawing> imageSources = new Dictionary<object, SvgDocumentDrawing>();
        private readonly Dictionary<Brush4, SvgPaintServer> paintServers = new Dictionary<Brush4, SvgPaintServer>();
        /// <summary>
        /// The comparer makes brushes with equal stop lists share one stop-holding gradient, which
        /// every linear and radial gradient built from such a brush inherits.
        /// </summary>
        private readonly Dictionary<LinearGradientBrush, SvgLinearGradientServer> gradientStopServers = new Dictionary<LinearGradientBrush, SvgLinearGradientServer>(LinearGradientBrush.GradientStopsComparer.Instance);
        /// <summary>
        /// Stores the mask together with the opacity scalar so a cache hit can report the same
        /// scalar as the first conversion.
        /// </summary>
        private readonly Dictionary<MaskedPaint, (SvgMask, float)> opacityMasks = new Dictionary<MaskedPaint, (SvgMask, float)>();
        /// <summary>
        /// Maps each generated ID to its element and to the shared elements it references; the
        /// second item stays null until a ReferencedElementContext closes with at least one
        /// recorded reference.
        /// </summary>
        private readonly Dictionary<string, (SvgElement, IEnumerable<SvgElement>?)> referencedElements = new Dictionary<string, (SvgElement, IEnumerable<SvgElement>)>();
        private readonly MutableTypeface mutableTypeface = new MutableTypeface();

        /// <summary>
        /// Per-kind counters appended to a per-kind prefix; each is post-incremented, so a kind
        /// never repeats its own number.
        /// </summary>
        private int clipId = 1000;
        private int imageId = 1000;
        private int linearGradientId = 1000;
        private int radialGradientId = 1000;
        private int patternId = 1000;
        private int svgDocumentId = 1000;
        private int maskId = 1000;
        private int filterId = 1000;

        public SvgDrawingRendererContext(BitmapCache bitmapCache) : base(bitmapCache, false, false)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Only SvgDocument targets are supported; any other surface yields null, so the caller
        /// gets no drawing context.
        /// </summary>
        protected override DrawingContext3? CreateDrawingContextCore(object targetSurface)
        {
            if (targetSurface is SvgDocument document)
                return new SvgDrawingContext(document, this);

            return null;
        }

        /// <summary>
        /// When the descriptor yields a family name, the descriptor's own face is returned and
        /// flagged as a system face. Otherwise, the family and style that TryGetFamilyName produced
        /// are resolved through mutableTypeface with a null URI in the cache key, and isNull comes
        /// from that lookup.
        /// </summary>
        public FaceSource GetSystemTypeface(FontDescriptor2 fontFace, out bool isSystem, out bool isNull)
        {
            if (fontFace.TryGetFamilyName(out var fontFamily, out var xFontStyle))
            {
                isSystem = true;
                isNull = false;
                return fontFace.GetFace();
            }

            isSystem = false;
            return this.mutableTypeface.GetTypeface(CacheKey.Create((Uri)null, fontFamily), xFontStyle, out isNull);
        }

        /// <summary>
        /// Writes only non-default font attributes. A normal style, weight or stretch leaves the
        /// element's property untouched, and only the size is always set.
        /// </summary>
        public void SetFont(SvgElement element, FaceSource typeface, double size)
        {
            element.FontFamily = typeface.GetFontFamily().GetKey().GetName();

            var xFont = typeface.GetFontKey();
            // Only italic and oblique are written; an upright style keeps the element's inherited
            // or default font-style.
            if (xFont.GetStyle() == GemBox.Drawing.FontStyles.Italic)
                element.FontStyle = SvgFontStyle.Italic;

            else if (xFont.GetStyle() == GemBox.Drawing.FontStyles.Oblique)
                element.FontStyle = SvgFontStyle.Oblique;

            var weight = xFont.GetWeight();
            if (weight != GemBox.Drawing.FontWeights.Normal)
            {
                var fontWeight = weight.ToOpenTypeWeight();
                // Rounds the OpenType weight to the nearest hundred band, so 380 becomes W400 and
                // 680 becomes W700. Exactly 700 is matched before the < 750 arm and becomes Bold.
                element.FontWeight = fontWeight switch
                {
                    < 150 => SvgFontWeight.W100,
                    < 250 => SvgFontWeight.W200,
                    < 350 => SvgFontWeight.W300,
                    < 450 => SvgFontWeight.W400,
                    < 550 => SvgFontWeight.W500,
                    < 650 => SvgFontWeight.W600,
                    700 => SvgFontWeight.Bold,
                    < 750 => SvgFontWeight.W700,
                    < 850 => SvgFontWeight.W800,
                    _ => SvgFontWeight.W900,
                };
            }

            var stretch = xFont.GetStretch();
            if (stretch != GemBox.Drawing.FontStretches.Normal)
            {
                // The OpenType stretch classes run 1 to 9. Anything at or below 1 maps to
                // UltraCondensed, and anything above 8 maps to UltraExpanded.
                element.FontStretch = stretch.ToOpenTypeStretch() switch
                {
                    <= 1 => SvgFontStretch.UltraCondensed,
                    2 => SvgFontStretch.ExtraCondensed,
                    3 => SvgFontStretch.Condensed,
                    4 => SvgFontStretch.SemiCondensed,
                    5 => SvgFontStretch.Normal,
                    6 => SvgFontStretch.SemiExpanded,
                    7 => SvgFontStretch.Expanded,
                    8 => SvgFontStretch.ExtraExpanded,
                    _ => SvgFontStretch.UltraExpanded,
                };
            }

            element.FontSize = (float)size;
        }

        /// <summary>
        /// Both full linear gradients and stop-only gradients draw from this one counter, so their
        /// IDs never collide with each other.
        /// </summary>
        private string GetNextLinearGradientId()
            => $"{ResourceStrings.ResolveString(1898322668)}{this.linearGradientId++}";

        public string GetNextSvgDocumentId()
            => $"{ResourceStrings.ResolveString(1898322713)}{this.svgDocumentId++}";

        /// <summary>
        /// Looks up the rectangle first and only creates, fills and registers a new clip path on a
        /// miss.
        /// </summary>
        public SvgClipPath GetClipPath(PreciseRect rect)
        {
            if (!this.rectClipPaths.TryGetValue(rect, out var result))
            {
                result = this.CreateSvgClipPath();
                result.Children.Add(rect.ToSvg());
                this.rectClipPaths.Add(rect, result);
            }

            return result;
        }

        /// <summary>
        /// Registers a clip path under a fresh ID but gives it no children; callers add the
        /// clipping shapes themselves.
        /// </summary>
        public SvgClipPath CreateSvgClipPath()
        {
            var result = new SvgClipPath();
            this.InitializeReferencedElement(result, $"{ResourceStrings.ResolveString(1898322707)}{this.clipId++}");
            return result;
        }

        /// <summary>
        /// The owner context maps the source to a cached bitmap. Anything that is not a CachedImage
        /// yields null without touching the image cache.
        /// </summary>
        public SvgImage? GetImage(BitmapImageSource bitmapSource)
        {
            if (this.GetOwnerContext()[bitmapSource] is not CachedImage xBitmap)
                return null;

            if (!this.images.TryGetValue(xBitmap, out var result))
                this.images.Add(xBitmap, result = this.CreateImage(xBitmap, bitmapSource.GetFormat()));

            return result;
        }

        /// <summary>
        /// Produces an SVG image with the bitmap embedded as base64 in its href and sized in
        /// pixels. Any exception during decoding or re-encoding returns null.
        /// </summary>
        private SvgImage? CreateImage(CachedImage bitmap, ImageFormat2 imageFormat)
        {
            try
            {
                var data = bitmap.GetImageData();

                using (var dataStream = new MemoryStream(data))
                {
                    // When orientation metadata requires it, the bytes are replaced with the
                    // reoriented stream, so the embedded image already appears upright.
                    if (ImageDecoder3.ApplyOrientation(dataStream, out var decodedStream, ImageTransform.RotateNoneFlipNone, false).GetValueOrDefault())
                        data = StreamExtensions3.ReadAllBytesAndClose(decodedStream);
                }

                using var sourceStream = new MemoryStream(data);
                var decoder = this.GetOwnerContext().GetCodec();
                var request = new DecodeRequest();
                request.SetStream(sourceStream);

                // Only the first frame is decoded, and its pixel size becomes the element's width
                // and height.
                var xPage = decoder.Decode(request).GetFrames().GetAt(0);
                var format = MimeTypeResolver.GetMimeType(imageFormat);

                // TIFF data is re-encoded as PNG from that first frame, and the MIME type is
                // switched to match. Other formats are embedded with their original bytes.
                if (imageFormat == ImageFormat2.Tiff)
                {
                    using var destinationStream = new MemoryStream();
                    var encoder = this.GetOwnerContext().GetCodec();
                    var job = new EncodeJob();
                    job.SetFormat(ImageFormat3.Png);
                    job.SetStream(destinationStream);
                    job.Frames = new List<BitmapFrame2>(1) { new BitmapFrameHolder(xPage, null) };
                    encoder.WriteSaveRequest(job);

                    destinationStream.Position = 0;
                    imageFormat = ImageFormat2.Png;
                    format = MimeTypeResolver.GetMimeType(imageFormat);
                    data = destinationStream.ToArray();
                }

                // The href is built from two resolved strings around the MIME type, followed by
                // the base64 payload.
                var base64ImageData = System.Convert.ToBase64String(data);
                SvgImage result = new SvgImage
                {
                    Href = ResourceStrings.ResolveString(1898413699) + format + ResourceStrings.ResolveString(1898413751) + base64ImageData,
                    Width = (float)xPage.GetPixelWidth(),
                    Height = (float)xPage.GetPixelHeight()
                };

                this.InitializeReferencedElement(result, $"{ResourceStrings.ResolveString(1898422623)}{this.imageId++}");
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when nothing is registered under the key. Callers then create the drawing
        /// with CreateImageSource.
        /// </summary>
        public SvgDocumentDrawing? GetImageSource(object key)
        {
            if (!this.imageSources.TryGetValue(key, out var result))
                return null;

            return result;
        }

        /// <summary>
        /// Registers the new drawing before returning its context, so later lookups find it even
        /// while it is still being drawn. The caller must dispose the returned context. A key that
        /// is already registered makes Dictionary.Add throw.
        /// </summary>
        public DrawingContext3 CreateImageSource(object key, DoubleSize size, out SvgDocumentDrawing imageSource)
        {
            imageSource = new SvgDocumentDrawing(size, this);
            this.AddImageSource(key, imageSource);
            return imageSource.CreateDrawingContext();
        }

        internal void AddImageSource(object key, SvgDocumentDrawing imageSource)
            => this.imageSources.Add(key, imageSource);

        /// <summary>
        /// A transparent brush writes an explicit none fill instead of leaving the fill unset. A
        /// brush with opacity other than 1 adds fill-opacity, so fully opaque fills stay free of
        /// the attribute.
        /// </summary>
        public void SetFill(SvgElement element, in Brush4 color, SvgDrawingDefinitionList definitions)
        {
            if (color.IsTransparent())
            {
                element.Fill = SvgPaintServer.None;
                return;
            }

            element.Fill = this.GetPaintServer(color, definitions, out double opacity);
            if (opacity != 1d)
                element.FillOpacity = (float)opacity;
        }

        /// <summary>
        /// An invisible pen writes nothing, so the element keeps its inherited stroke. Cap, join,
        /// width and miter limit are only written when they differ from the SVG defaults: butt
        /// caps, miter joins, width 1 and miter limit 4.
        /// </summary>
        public void SetStroke(SvgElement element, in Stroke pen, SvgDrawingDefinitionList definitions)
        {
            if (pen.IsInvisible())
                return;

            element.Stroke = this.GetPaintServer(pen.GetPaint(), definitions, out double opacity);
            if (opacity != 1d)
                element.StrokeOpacity = (float)opacity;

            if (pen.GetThickness() != 1d)
                element.StrokeWidth = (float)pen.GetThickness();

            if (pen.GetCap() != StrokeCap.Flat)
            {
                element.StrokeLineCap = pen.GetCap() switch
                {
                    StrokeCap.Flat => SvgStrokeLineCap.Butt,
                    StrokeCap.Round => SvgStrokeLineCap.Round,
                    StrokeCap.Square => SvgStrokeLineCap.Square,
                    _ => SvgStrokeLineCap.Inherit,
                };
            }

            if (pen.GetJoin() != StrokeJoin.Miter)
            {
                element.StrokeLineJoin = pen.GetJoin() switch
                {
                    StrokeJoin.Miter => SvgStrokeLineJoin.Miter,
                    StrokeJoin.Round => SvgStrokeLineJoin.Round,
                    StrokeJoin.Bevel => SvgStrokeLineJoin.Bevel,
                    _ => SvgStrokeLineJoin.Inherit,
                };
            }

            if (pen.GetMiterLimit() != 4d)
                element.StrokeMiterLimit = (float)pen.GetMiterLimit();

            // Dash lengths and the offset are given in multiples of the thickness, so they are
            // scaled into user units. For example, dashes [2, 1] at thickness 3 become 6 3.
            var dash = pen.GetDash();
            if (dash.GetCount() > 0)
            {
                var dashArray = new SvgUnitCollection();
                for (int i = 0; i < dash.GetCount(); i++)
                    dashArray.Add((float)(dash[i] * pen.GetThickness()));

                element.StrokeDashOffset = (float)(dash.GetOffset() * pen.GetThickness());
                element.StrokeDashArray = dashArray;
            }
        }

        /// <summary>
        /// Creates and caches one server per brush: gradients and patterns become shared
        /// definitions, and any other colour space becomes an inline colour. A server with an ID is
        /// a reference handle. Its full element is looked up by ID, recorded as a dependency of any
        /// shared element currently being built, and added with its own dependencies to the
        /// definition list.
        /// </summary>
        private SvgPaintServer GetPaintServer(Brush4 color, SvgDrawingDefinitionList definitions, out double opacity)
        {
            if (!this.paintServers.TryGetValue(color, out var result))
            {
                result = color.GetColorSpace().GetKind() switch
                {
                    ColorSpaceKind2.Gradient => this.CreateGradientServer((LinearGradientBrush)color.GetColorSpace()),
                    ColorSpaceKind2.Pattern => this.CreatePatternServer((PatternPaint)color.GetColorSpace()),
                    _ => new SvgColourServer(color),
                };

                this.paintServers.Add(color, result);
            }

            if (result.ID != null)
            {
                var referencedElement = this.referencedElements[result.ID].Item1;
                this.referencedElementContext?.Add(referencedElement);
                this.AddReferencedElementToDefinitionList(definitions, referencedElement);
            }

            // Solid brushes report opacity 1, so no separate fill-opacity or stroke-opacity is
            // written for them. Gradient and pattern brushes report the brush opacity.
            opacity = color.GetColorSpace().IsSolid() ? 1d : color.GetOpacity();
            return result;
        }

        /// <summary>
        /// Every gradient kind is reduced to the two SVG forms. Angle-based linear gradients are
        /// normalised over the unit rectangle and turned into a start/end vector in bounding-box
        /// units, and path gradients become radial gradients. Unrecognised kinds return null.
        /// </summary>
        private SvgGradientServer? CreateGradientServer(LinearGradientBrush colorSpace)
        {
            var pattern = colorSpace.GetTransform();
            switch (pattern.GetKind())
            {
                case GradientType.LinearAngle:
                    var linear1 = ((LinearAngleGradient)pattern).Normalize(PreciseRect.Unit);
                    pattern = linear1.ToLinearVector(PreciseRect.Unit, CoordinateMode2.BoundingBox, Matrix3x2.Identity);
                    return this.CreateLinearGradientServer(colorSpace, (LinearGradientShader)pattern);

                case GradientType.Path:
                    var path = (PathGradient)pattern;
                    pattern = path.ToRadial(PreciseRect.Unit, CoordinateMode2.BoundingBox, Matrix3x2.Identity);
                    return this.CreateRadialGradientServer(colorSpace, (RadialGradient)pattern);

                case GradientType.LinearVector:
                    var linear2 = (LinearGradientShader)pattern;
                    return this.CreateLinearGradientServer(colorSpace, linear2);

                case GradientType.Radial:
                    var radial = (RadialGradient)pattern;
                    return this.CreateRadialGradientServer(colorSpace, radial);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the geometry-only gradient element, whose stops come by inheritance from the
        /// shared stop gradient. It returns a new server carrying only the ID.
        /// </summary>
        private SvgLinearGradientServer CreateLinearGradientServer(LinearGradientBrush colorSpace, LinearGradientShader linearVector)
        {
            var start = linearVector.GetStart();
            var end = linearVector.GetEnd();

            var result = new SvgLinearGradientServer
            {
                X1 = start.X,
                Y1 = start.Y,
                X2 = end.X,
                Y2 = end.Y,
                GradientUnits = linearVector.GetUnits() == CoordinateMode2.UserSpace ? SvgCoordinateUnits.UserSpaceOnUse : SvgCoordinateUnits.ObjectBoundingBox,
                SpreadMethod = (SvgGradientSpreadMethod)colorSpace.GetSpreadMethod(),
                GradientTransform = linearVector.Matrix.ToSvg(),
            };

            // Opening the scope registers the ID. The stop gradient referenced inside it is then
            // recorded as a dependency and is pulled into the definitions along with this
            // gradient.
            using (this.BeginReferencedElement(result, this.GetNextLinearGradientId()))
            {
                result.InheritGradient = new SvgDeferredPaintServer(this.GetHashReferenceString(this.GetOrCreateGradientStopServer(colorSpace)));
            }

            return new SvgLinearGradientServer
            {
                ID = result.ID,
            };
        }

        /// <summary>
        /// Maps the radial description onto SVG's focal circle and end circle. In the ordinary
        /// case, the focal point is the outer centre with radius 0 and the end circle is the centre
        /// point with the outer radius. In the sweep case, the stops are reversed, the focal circle
        /// becomes the centre point with the outer radius, and the end circle becomes the outer
        /// centre with radius 0.
        /// </summary>
        private SvgRadialGradientServer CreateRadialGradientServer(LinearGradientBrush colorSpace, RadialGradient radial)
        {
            Vector2 sweepCenter, centerPoint;
            float sweepRadius, centerRadius;

            if (radial.IsSweep())
            {
                colorSpace = colorSpace.Reverse();

                sweepCenter = radial.GetCenterPoint();
                sweepRadius = (float)radial.GetOuterRadius();
                centerPoint = radial.GetOuterCenterPoint();
                centerRadius = 0;
            }
            else
            {
                sweepCenter = radial.GetOuterCenterPoint();
                sweepRadius = 0;
                centerPoint = radial.GetCenterPoint();
                centerRadius = (float)radial.GetOuterRadius();
            }

            var result = new SvgRadialGradientServer
            {
                FocalX = sweepCenter.X,
                FocalY = sweepCenter.Y,
                FocalRadius = sweepRadius,
                CenterX = centerPoint.X,
                CenterY = centerPoint.Y,
                Radius = Math.Max(0.0001f, centerRadius),
                GradientUnits = radial.GetUnits() == CoordinateMode2.UserSpace ? SvgCoordinateUnits.UserSpaceOnUse : SvgCoordinateUnits.ObjectBoundingBox,
                SpreadMethod = (SvgGradientSpreadMethod)colorSpace.GetSpreadMethod(),
                GradientTransform = radial.Matrix.ToSvg(),
            };

            using (this.BeginReferencedElement(result, $"{ResourceStrings.ResolveString(1898322694)}{this.radialGradientId++}"))
            {
                result.InheritGradient = new SvgDeferredPaintServer(this.GetHashReferenceString(this.GetOrCreateGradientStopServer(colorSpace)));
            }

            return new SvgRadialGradientServer
            {
                ID = result.ID,
            };
        }

        /// <summary>
        /// Stop gradients are keyed with the stop-list comparer, so two brushes whose stops compare
        /// equal share one element. Positions are written as offsets, and each stop keeps its
        /// colour.
        /// </summary>
        private SvgLinearGradientServer? GetOrCreateGradientStopServer(LinearGradientBrush colorSpace)
        {
            if (!this.gradientStopServers.TryGetValue(colorSpace, out var result))
            {
                result = new SvgLinearGradientServer();
                this.InitializeReferencedElement(result, this.GetNextLinearGradientId());
                for (int i = 0; i < colorSpace.GetStopCount(); i++)
                {
                    var xGradientStop = colorSpace[i];
                    result.Children.Add(new SvgGradientStop((float)xGradientStop.GetPosition(), xGradientStop.GetColor()));
                }

                this.gradientStopServers.Add(colorSpace, result);
            }

            return result;
        }

        /// <summary>
        /// Builds a user-space pattern tile from the brush source and returns a new server carrying
        /// only its ID. Elements referenced while the pattern is open are recorded as dependencies
        /// of it.
        /// </summary>
        private SvgPaintServer? CreatePatternServer(PatternPaint colorSpace)
        {
            var source = colorSpace.GetSource();
            var size = source.Size;
            var patternServer = new SvgPatternServer
            {
                X = 0,
                Y = 0,
                Width = (float)size.GetWidth(),
                Height = (float)size.GetHeight(),
                PatternUnits = SvgCoordinateUnits.UserSpaceOnUse
            };

            using (this.BeginReferencedElement(patternServer, $"{ResourceStrings.ResolveString(1898322739)}{this.patternId++}"))
            {
                // Bit-grid sources become a rectangle filled with the off brush, plus one nonzero
                // path holding a 1×1 square per set cell, filled with the on brush. The cells are
                // indexed [row, column], so a set bits[1, 2] gives a square at x 2, y 1.
                if (source is BitmapGridDrawable bitmapGrid)
                {
                    patternServer.Children.Add(new SvgRectangle
                    {
                        Fill = new SvgColourServer(bitmapGrid.GetOffBrush()),
                        X = 0,
                        Y = 0,
                        Width = (float)size.GetWidth(),
                        Height = (float)size.GetHeight(),
                    });

                    var bits = bitmapGrid.GetCells();
                    var geometry = new PathGeometry4().BeginFigure().SetFillRule(FillRule2.Nonzero);
                    int height = bits.GetLength(0);
                    int width = bits.GetLength(1);

                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            if (bits[y, x])
                                geometry.AddRectangle(new PreciseRect(x, y, 1, 1), true, false);
                        }
                    }

                    var path = geometry.Build().ToSvg();
                    path.Fill = new SvgColourServer(bitmapGrid.GetOnBrush());
                    patternServer.Children.Add(path);
                }
                else
                {
                    TransformedBrush colorSpaceWide;

                    // An unbounded mask is first turned into a viewport brush over the unit
                    // rectangle in bounding-box units, so the rest of the code can read a
                    // viewport, a viewbox and a transform from one type.
                    if (colorSpace.GetMask().GetDescriptor() == BoundsMode.Bounded)
                    {
                        colorSpaceWide = (TransformedBrush)colorSpace.GetMask();
                    }
                    else
                    {
                        var mask = colorSpace.GetMask();
                        colorSpaceWide = TransformedBrush.CreateViewportBrush(ref source, mask, PreciseRect.Unit, CoordinateMode2.BoundingBox, Matrix3x2.Identity);
                    }

                    try
                    {
                        float width, height;
                        SvgUse sourceContent = this.CreatePatternServerContent(source, out width, out height);

                        var bounds = colorSpaceWide.GetViewport();
                        var tileBounds = colorSpaceWide.GetViewbox();
                        // x and y are the viewport origin scaled to the content's size. ratio maps
                        // one content unit to viewbox units. For example, content 100×50 with
                        // viewport (0, 0, 0.5, 0.5) and viewbox 200×100 gives ratio (4, 4).
                        float x = (float)bounds.GetX() * width;
                        float y = (float)bounds.GetY() * height;
                        var ratio = new Vector2((float)(tileBounds.GetWidth() / (width * bounds.GetWidth())), (float)(tileBounds.GetHeight() / (height * bounds.GetHeight())));

                        patternServer.Children.Add(sourceContent);

                        // The flip modes double the tile and add mirrored copies of the content.
                        // Horizontal mirrors it into the right half with x → 2w − x, Vertical
                        // mirrors it into the bottom half, and Both adds right, bottom and
                        // diagonal copies to form a 2×2 tile.
                        switch (colorSpaceWide.GetViewportMode())
                        {
                            case null:
                                break;

                            case FontStyle4.Horizontal:
                                width *= 2;
                                var horizontal = new SvgGroup();
                                horizontal.Children.Add(sourceContent);
                                horizontal.Transforms = new Matrix3x2(-1, 0, 0, 1, width, 0).ToSvg();
                                patternServer.Children.Add(horizontal);
                                patternServer.Width = width;
                                patternServer.Height = height;
                                break;

                            case FontStyle4.Vertical:
                                height *= 2;
                                var vertical = new SvgGroup();
                                vertical.Children.Add(sourceContent);
                                vertical.Transforms = new Matrix3x2(1, 0, 0, -1, 0, height).ToSvg();
                                patternServer.Children.Add(vertical);
                                patternServer.Width = width;
                                patternServer.Height = height;
                                break;

                            case FontStyle4.Both:
                                width *= 2;
                                height *= 2;
                                var group1 = new SvgGroup();
                                var group2 = new SvgGroup();
                                var group3 = new SvgGroup();
                                group1.Children.Add(sourceContent);
                                group2.Children.Add(sourceContent);
                                group3.Children.Add(sourceContent);
                                group1.Transforms = new Matrix3x2(-1, 0, 0, 1, width, 0).ToSvg();
                                group2.Transforms = new Matrix3x2(1, 0, 0, -1, 0, height).ToSvg();
                                group3.Transforms = new Matrix3x2(-1, 0, 0, -1, width, height).ToSvg();
                                patternServer.Children.Add(group1);
                                patternServer.Children.Add(group2);
                                patternServer.Children.Add(group3);
                                patternServer.Width = width;
                                patternServer.Height = height;
                                break;
                        }

                        // Combines the brush's own transform with a translation to the viewbox
                        // origin and a scale by ratio. The result becomes the pattern's
                        // patternTransform.
                        var fixup = colorSpaceWide.Transform2;
                        MatrixExtensions.PrependTranslate(ref fixup, tileBounds.GetX(), tileBounds.GetY());
                        MatrixExtensions.PrependScale(ref fixup, ratio.X, ratio.Y);

                        // Without a flip mode, the tile spans 100% of the pattern. A partial
                        // viewport is then applied by clipping the content to the viewport
                        // rectangle scaled to content size and shifting the transform back by its
                        // origin. For example, content 100×50 with viewport (0.5, 0, 0.5, 1) is
                        // clipped to (50, 0, 50, 50) and shifted by −50.
                        if (colorSpaceWide.GetViewportMode() == null)
                        {
                            patternServer.Width = new SvgUnit(SvgUnitType.Percentage, 100.0f);
                            patternServer.Height = new SvgUnit(SvgUnitType.Percentage, 100.0f);

                            if (bounds != PreciseRect.Unit)
                            {
                                bounds = new PreciseRect(width * bounds.GetX(), height * bounds.GetY(), width * bounds.GetWidth(), height * bounds.GetHeight());
                                sourceContent.ClipPath = this.GetUrlReferenceUri(this.GetClipPath(bounds));
                                MatrixExtensions.PrependTranslate(ref fixup, (float)-bounds.GetX(), (float)-bounds.GetY());
                            }
                        }
                        else
                        {
                            // With a flip mode, a partial viewport becomes the pattern's viewBox
                            // at the scaled origin, and the tile size shrinks by the viewport's
                            // width and height fractions.
                            if (bounds != PreciseRect.Unit)
                            {
                                width *= (float)bounds.GetWidth();
                                height *= (float)bounds.GetHeight();
                                patternServer.ViewBox = new SvgViewBox(x, y, width, height);
                            }

                            patternServer.Width = width;
                            patternServer.Height = height;
                        }

                        patternServer.PatternTransform = fixup.ToSvg();
                    }
                    catch
                    {
                    }
                }
            }

            return new SvgPatternServer
            {
                ID = patternServer.ID,
            };
        }

        /// <summary>
        /// Wraps the pattern source in a use element that points at a shared definition and reports
        /// the source's size. Drawable sources are rendered once per DataKey into a nested SVG
        /// drawing. Bitmaps go through GetImage, and a failed bitmap gives size 0×0 and a use
        /// element with no target.
        /// </summary>
        private SvgUse CreatePatternServerContent(ImageBase source, out float width, out float height)
        {
            SvgElement? result = null;
            SvgImage? xSvgImage;

            if (source.IsDrawable)
            {
                var size = source.Size;
                object dataKey = source.DataKey;
                var xRenderer = this.GetImageSource(dataKey);
                if (xRenderer == null)
                {
                    // Draws the source into the newly registered drawing, and the using block
                    // disposes the drawing context once drawing finishes.
                    using (var xContext1 = this.CreateImageSource(dataKey, size, out xRenderer))
                        source.Draw(xContext1);
                }

                width = (float)size.GetWidth();
                height = (float)size.GetHeight();
                result = xRenderer.ReferencedDocument;
            }
            else
            {
                xSvgImage = this.GetImage((BitmapImageSource)source);
                if (xSvgImage != null)
                {
                    width = (float)xSvgImage.Width;
                    height = (float)xSvgImage.Height;
                }
                else
                {
                    width = 0;
                    height = 0;
                }

                result = xSvgImage;
            }

            return new SvgUse
            {
                ReferencedElement = result != null ? this.GetHashReferenceUri(result) : null,
            };
        }

        /// <summary>
        /// A null mask means no mask and an opacity scalar of 1. Otherwise, the mask and scalar are
        /// cached per MaskedPaint. The mask, when there is one, is added with its dependencies to
        /// the definition list on every call, including cache hits.
        /// </summary>
        public SvgMask? GetOpacityMask(MaskedPaint? opacity, SvgDrawingDefinitionList definitions, out float opacityScalar)
        {
            if (opacity == null)
            {
                opacityScalar = 1;
                return null;
            }

            if (!this.opacityMasks.TryGetValue(opacity, out var result))
                this.opacityMasks.Add(opacity, result = (this.CreateOpacityMask(opacity, definitions, out opacityScalar), opacityScalar));

            if (result.Item1 != null)
                this.AddReferencedElementToDefinitionList(definitions, result.Item1);

            opacityScalar = result.Item2;
            return result.Item1;
        }

        /// <summary>
        /// A solid brush needs no mask: its opacity alone is returned as the scalar. Otherwise, the
        /// mask contains a filtered group that paints the brush, and the filter converts colour to
        /// alpha.
        /// </summary>
        private SvgMask? CreateOpacityMask(MaskedPaint opacity, SvgDrawingDefinitionList definitions, out float opacityScalar)
        {
            Brush4 color = opacity.GetPaint();
            opacityScalar = (float)color.GetOpacity();
            if (color.GetColorSpace().IsSolid())
                return null;

            var svgMask = new SvgMask();
            using (this.BeginReferencedElement(svgMask, $"{ResourceStrings.ResolveString(1898322721)}{this.maskId++}"))
            {
                bool isLuminosity = opacity.GetLuminosityMask();
                var filter = new SvgFilter
                {
                    ColorInterpolationFilters = SvgColourInterpolation.SRGB
                };

                this.InitializeReferencedElement(filter, $"{ResourceStrings.ResolveString(1898322772)}{this.filterId++}");
                // Both filter primitives interpolate in sRGB. The colour-matrix values come from a
                // resolved string that differs between luminosity and alpha masks.
                filter.Children.Add(new SvgColourMatrix { Values = ResourceStrings.ResolveString(1898322761) + (isLuminosity ? ResourceStrings.ResolveString(1898322838) : ResourceStrings.ResolveString(1898322790)) });

                // A non-empty alpha table becomes a table transfer function on alpha, with each
                // 0–255 entry scaled to 0–1, so 255 becomes 1 and 128 about 0.502.
                var values = opacity.GetAlphaMask();
                bool hasTransform = values.Count > 0;
                if (hasTransform)
                {
                    var componentValues = new SvgNumberCollection();
                    for (int i = 0; i < values.Count; i++)
                        componentValues.Add(values[i] / 255f);

                    filter.Children.Add(new SvgComponentTransfer
                    {
                        Children =
                        {
                            new SvgFuncA
                            {
                                Type = SvgComponentTransferType.Table,
                                TableValues = componentValues
                            }
                        }
                    });
                }

                var group = new SvgGroup
                {
                    Filter = this.GetUrlReferenceUri(filter)
                };

                // Luminosity masks first paint a full-size backdrop, then paint the brush's
                // luminosity colour over it instead of the original brush.
                if (isLuminosity)
                {
                    var background = new SvgRectangle
                    {
                        X = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Y = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Width = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                        Height = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                    };

                    this.SetFill(background, color.GetLuminosityBackdrop(), definitions);
                    group.Children.Add(background);
                    color = color.GetLuminosityColor();
                }
                else if (hasTransform)
                {
                    group.Children.Add(new SvgRectangle
                    {
                        X = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Y = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Width = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                        Height = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                        Opacity = 1f / 510f
                    });
                }

                // A pattern brush with no flip mode, the unit viewport, no stretch and a non-grid
                // source is drawn directly, without building a pattern server. The content gets
                // the brush's transform, then a translation to the viewbox origin, and is clipped
                // to the viewbox size.
                if (color.GetColorSpace() is PatternPaint pattern &&
                    pattern.GetMask() is TransformedBrush colorSpace &&
                    colorSpace.GetViewportMode() == null &&
                    colorSpace.GetViewport() == PreciseRect.Unit &&
                    colorSpace.GetStretchMode() == StretchMode.None &&
                    pattern.GetSource() is not BitmapGridDrawable)
                {
                    float wdummy, hdummy;
                    SvgUse sourceContent = this.CreatePatternServerContent(pattern.GetSource(), out wdummy, out hdummy);

                    var matrix = colorSpace.Transform2;
                    if (!matrix.IsIdentity)
                        sourceContent.Transforms = matrix.ToSvg();

                    var box = colorSpace.GetViewbox();
                    var translate = box.GetLocation();
                    if (translate != default(Vector2))
                    {
                        var transforms = sourceContent.Transforms;
                        if (transforms == null)
                            sourceContent.Transforms = transforms = new SvgTransformCollection();

                        transforms.Add(new SvgTranslate(translate.X, translate.Y));
                    }

                    sourceContent.ClipPath = this.GetUrlReferenceUri(this.GetClipPath(new PreciseRect(box.GetSize())));
                    group.Children.Add(sourceContent);
                }
                else
                {
                    var background = new SvgRectangle
                    {
                        X = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Y = new SvgUnit(SvgUnitType.Percentage, 0.0f),
                        Width = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                        Height = new SvgUnit(SvgUnitType.Percentage, 100.0f),
                    };

                    // The brush's opacity is already returned through opacityScalar, so the mask
                    // fills at full opacity; any other value would apply the opacity twice.
                    this.SetFill(background, opacityScalar != 1 ? color.WithOpacity(1d) : color, definitions);
                    group.Children.Add(background);
                }

                svgMask.Children.Add(group);
            }

            return svgMask;
        }

        /// <summary>
        /// Registers the element with no dependencies yet and assigns its ID. Dictionary.Add throws
        /// if the ID is already registered.
        /// </summary>
        internal void InitializeReferencedElement(SvgElement referencedElement, string id)
        {
            this.referencedElements.Add(id, (referencedElement, null));
            referencedElement.ID = id;
        }

        /// <summary>
        /// Registers the element and makes a new context, linked to the previous one, the innermost
        /// scope. References recorded until it is disposed become this element's dependencies.
        /// </summary>
        internal ReferencedElementContext BeginReferencedElement(SvgElement referencedElement, string id)
        {
            this.InitializeReferencedElement(referencedElement, id);
            return this.referencedElementContext = new ReferencedElementContext(this, referencedElement, this.referencedElementContext);
        }

        /// <summary>
        /// Closes the scope only when the given element is the innermost one open; otherwise, the
        /// call does nothing.
        /// </summary>
        internal void EndReferencedElement(SvgElement referencedElement)
        {
            if ((object)this.referencedElementContext!.referencedElement == referencedElement)
                this.referencedElementContext.Dispose();
        }

        /// <summary>
        /// Records the target as a dependency of the element being built, then returns a resolved
        /// prefix followed by the target's ID.
        /// </summary>
        private string GetHashReferenceString(SvgElement referencedElement)
        {
            this.referencedElementContext?.Add(referencedElement);
            return $"{ResourceStrings.ResolveString(1898374950)}{referencedElement.ID}";
        }

        internal Uri GetHashReferenceUri(SvgElement referencedElement)
            => new Uri(this.GetHashReferenceString(referencedElement), UriKind.Relative);

        /// <summary>
        /// Like GetHashReferenceString, this records the dependency, but it wraps the ID between
        /// two resolved strings for attributes such as clip-path and filter.
        /// </summary>
        internal Uri GetUrlReferenceUri(SvgElement referencedElement)
        {
            this.referencedElementContext?.Add(referencedElement);
            return new Uri(ResourceStrings.ResolveString(1898322878) + referencedElement.ID + ResourceStrings.ResolveString(1898437031), UriKind.Relative);
        }

        /// <summary>
        /// Adds the element, then recurses into its recorded dependencies, but only when the list
        /// did not already hold it. This stops repeats and cycles from looping. Nested SVG
        /// documents are added without expanding their dependencies.
        /// </summary>
        internal void AddReferencedElementToDefinitionList(SvgDrawingDefinitionList definitions, SvgElement referencedElement)
        {
            if (definitions.Add(referencedElement) && referencedElement is not SvgDocument)
            {
                var subElements = this.referencedElements[referencedElement.ID].Item2;
                if (subElements != null)
                    foreach (var subElement in subElements)
                        this.AddReferencedElementToDefinitionList(definitions, subElement);
            }
        }

        /// <summary>
        /// One entry on the stack of shared elements being built. It collects, without duplicates
        /// by ID, the shared elements referenced inside its scope.
        /// </summary>
        internal sealed class ReferencedElementContext : IDisposable
        {
            private readonly SvgDrawingRendererContext rendererContext;
            internal readonly SvgElement referencedElement;
            private readonly ReferencedElementContext? previous;
            private HashSet<string>? subIds;
            private List<SvgElement>? subElements;

            public ReferencedElementContext(SvgDrawingRendererContext rendererContext, SvgElement referencedElement, ReferencedElementContext? previous)
            {
                this.rendererContext = rendererContext;
                this.referencedElement = referencedElement;
                this.previous = previous;
            }

            /// <summary>
            /// The first reference allocates both collections. Later references are appended only
            /// when their ID is new, so the list keeps first-reference order.
            /// </summary>
            public void Add(SvgElement referencedElement)
            {
                if (this.subIds == null)
                {
                    this.subIds = new HashSet<string> { referencedElement.ID };
                    this.subElements = new List<SvgElement> { referencedElement };
                    return;
                }

                if (this.subIds.Add(referencedElement.ID))
                    this.subElements!.Add(referencedElement);
            }

            /// <summary>
            /// Writes the collected dependencies back to the element's registry entry, or leaves
            /// the entry's null dependency list when nothing was recorded. It then restores the
            /// enclosing context, so scopes must close in reverse order of opening.
            /// </summary>
            public void Dispose()
            {
                if (this.subElements != null)
                    this.rendererContext.referencedElements[this.referencedElement.ID] = (this.referencedElement, this.subElements);

                this.rendererContext.referencedElementContext = this.previous;
            }
        }
    }
}
