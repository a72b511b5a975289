/*
 * Turns drawing calls made in device coordinates into page content elements: paths, text, images,
 * forms, clips and annotations. Every point passes through the inverse device transform (a y flip
 * offset by the page bounds) before it is stored, and every new element gets the current
 * transform. Push and Pop nest element groups, and GetTotalTransform composes the transforms of
 * those groups for work that needs absolute page coordinates, such as gradients and patterns.
 * Gradient and pattern brushes may set aside a pending clip element, which the next path or glyph
 * run wraps as a clipped group. Child contexts share the flags of their parent and report
 * transparency use back to it from Close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;

#nullable disable
internal partial class PageContext : RenderTarget
{
  /// <summary>
  /// Child group of the page element group passed to the constructor; its document and painting
  /// members give the image loader, glyph emitter, outlines and page list.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  protected readonly ChildGroup Page;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly EffectDefinition pageObject;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ShapeRenderer2 shapeRenderer;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly PageContext.PathBuilder pathBuilder;
  /// <summary>
  /// Copy of deviceTransform taken after IsInvertible was called on it. ToPagePoint and the
  /// pattern, gradient and path code use it to map device points into page space.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly AffineTransform2 inverseDeviceTransform;
  /// <summary>
  /// Flips y and offsets by the transformed page bounds, so device points with y growing downward
  /// land in the page's y-up space. ToDevicePoint and ToPageTransform use it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly AffineTransform2 deviceTransform;
  /// <summary>
  /// Transform of the current group level, in page space. It is set on each new element, reset by
  /// Push and restored by Pop from the group's own transform.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private AffineTransform2 currentTransform;
  /// <summary>
  /// Holds GetTotalTransform's result. Pop and PrependTransform reset it so it is rebuilt on the
  /// next read.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private CachedValue<AffineTransform2> cachedTotalTransform;
  /// <summary>
  /// Collection that new elements go into. Push moves it down into a new group and Pop moves it
  /// back to the owner's parent collection.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ContentElementCollection elements;
  /// <summary>
  /// Non-null only for child contexts made by CreateChildContext or CreateImageSourceCore. Flags
  /// are taken from it, and Close passes transparency use up to it.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly PageContext parentContext;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly AccessFlags renderingFlags;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool conformanceMode;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool textRenderingOption;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool allowsTransparency;
  /// <summary>
  /// Set to no value by the constructor and passed to zlm when a brush has to be replaced because
  /// transparency is not allowed.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ColorValue3? fallbackColor;
  /// <summary>
  /// Set by ResolveMonochrome when a brush keeps its transparency. IsTransparencyPending returns
  /// it, and Close copies it to the parent.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool transparencyUsed;
  /// <summary>
  /// Clip content made by PrepareGradient or PreparePattern and held outside the element tree. The
  /// next AddFigures or glyph-run wrap puts it after a clip path in a group and clears it, so it is
  /// painted only inside that shape.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ShapeElement pendingClip;

  /// <summary>
  /// Builds the device transform from the page bounds, then takes the rendering flags from the
  /// parent context or, for a root context, from the argument or the document's options.
  /// </summary>
  public PageContext(ElementGroup page, PageContext parentContext = null, AccessFlags? renderingFlags = null)
  {
    this.Page = page.budv;
    this.pageObject = this.Page.bucm;
    // The renderer that turns brushes into paint spaces, gradients, effect layers, patterns and
    // images.
    this.shapeRenderer = this.Page.bucn.auco();
    this.pathBuilder = new PageContext.PathBuilder(this);
    AffineTransform2 source1;
    // Only pages that are an ImageContext add their own transform to the bounds. Any other page
    // object uses a default-constructed transform.
    if (!(this.pageObject is ImageContext))
    {
      AffineTransform2 identity = new AffineTransform2();
      source1 = identity;
    }
    else
      source1 = this.pageObject.__n591a572a6c7e81ffa37c42d6();
    AffineTransform2 source = source1;
    // Page bounds mapped through the page's transform. Only the values read by yto and ytr set the
    // translation of the device transform below.
    BoundsRect result = (BoundsRect) this.pageObject.__ne29a9029dfabf7f3b2cddd34();
    source.TransformRect(ref result);
    // Scale x by 1 and y by -1, then translate. A device point at y = 0 therefore maps to the top
    // edge given by the bounds, and larger y moves down the page.
    source = new AffineTransform2(1.0, 0.0, 0.0, -1.0, 0.0 - result.yto(), result.ytr());
    this.deviceTransform = source;
    // IsInvertible is called on the copy before it is stored as the inverse transform.
    // deviceTransform has already kept the value from before that call.
    source.IsInvertible();
    this.inverseDeviceTransform = source;
    this.elements = page.Children();
    this.parentContext = parentContext;
    // Child contexts ignore the renderingFlags argument and copy all four settings from the
    // parent, so a whole tree of nested contexts renders with one configuration.
    if (this.parentContext != null)
    {
      this.renderingFlags = this.parentContext.renderingFlags;
      this.conformanceMode = this.parentContext.conformanceMode;
      this.textRenderingOption = this.parentContext.textRenderingOption;
      this.allowsTransparency = this.parentContext.allowsTransparency;
    }
    else
    {
      AccessFlags? nullable1 = renderingFlags;
      // An explicit flags argument wins. Without one, flags come from the document's cffs options
      // through bitx, and fall back to AccessFlags.None when those options are null.
      AccessFlags? nullable2 = !nullable1.HasValue ? new AccessFlags?(this.Page.bucn.cffs?.bitx() ?? AccessFlags.None) : nullable1;
      this.renderingFlags = nullable2.GetValueOrDefault();
      this.conformanceMode = PackedValueExtensions.HasValue(this.renderingFlags);
      this.textRenderingOption = PackedValueExtensions.IsMultipleA(this.renderingFlags);
      PdfVersion? nullable3 = this.Page.bucn.aube();
      PdfVersion minimumVersion = PdfVersion.PDF_1_4;
      // Transparency needs a document version of at least PDF 1.4 (an unset version counts as 1.4)
      // and IsOne false for the flags. A document at version 1.3 therefore never allows
      // transparency here.
      this.allowsTransparency = nullable3.GetValueOrDefault(minimumVersion) >= minimumVersion && !PackedValueExtensions.IsOne(this.renderingFlags);
    }
    this.fallbackColor = new ColorValue3?();
    this.cfkd = evu.awkq;
  }

  /// <summary>
  /// True once any brush drawn by this context kept its transparency. Close also reports the value
  /// to the parent.
  /// </summary>
  protected bool IsTransparencyPending() => this.transparencyUsed;

  /// <summary>
  /// Null when the page object is not an ImageContext. AddBookmark relies on that null to skip
  /// bookmarks.
  /// </summary>
  private protected virtual ImageContext GetPageObject() => this.pageObject as ImageContext;

  /// <summary>
  /// Returns the current transform with the transform of each enclosing group prepended, walking
  /// from the current collection's owner up through budw until it reaches null. The result is kept
  /// in cachedTotalTransform.
  /// </summary>
  private AffineTransform2 GetTotalTransform()
  {
    if (!this.cachedTotalTransform.bkcx())
    {
      AffineTransform2 total = this.currentTransform;
      ContentElementCollection collection = this.elements;
      while (collection != null)
      {
        // Prepending at each outer level means the outermost group's transform ends up applied
        // last, after the nested ones.
        total.PrependMatrix(in collection.Owner.Transform);
        collection = collection.Owner.budw;
      }
      this.cachedTotalTransform = (CachedValue<AffineTransform2>) total;
    }
    return this.cachedTotalTransform.bkcy();
  }

  /// <summary>
  /// Builds the image load options once per context and reuses them for every DecodeImage call.
  /// They take the document version, the transparency setting and false for cack.
  /// </summary>
  private ImageLoadOptions2 GetImageLoadOptions()
  {
    if (this.imageLoadOptions == null)
    {
      PageContext context = this;
      ImageLoadOptions2 options = new ImageLoadOptions2();
      options.caby(this.Page.bucn.aube());
      options.cace(this.allowsTransparency);
      options.cack(false);
      context.imageLoadOptions = options;
    }
    return this.imageLoadOptions;
  }

  /// <summary>
  /// Device point to page point through the inverse device transform. PathBuilder and every draw
  /// method convert coordinates this way before storing them.
  /// </summary>
  private Point4 ToPagePoint(Vector2 a) => this.inverseDeviceTransform.TransformPoint2(TypeConversionExtensions.ToPoint(a));

  /// <summary>
  /// Page point to device point through the device transform, the reverse direction of ToPagePoint.
  /// </summary>
  internal Vector2 ToDevicePoint(Point4 a) => this.deviceTransform.TransformPoint2(a).bslg();

  /// <summary>
  /// Rewrites a device-space matrix so that it acts on page-space points: the device transform is
  /// appended and the inverse prepended around it. An identity input returns a default transform
  /// straight away.
  /// </summary>
  private AffineTransform2 ToPageTransform(in Matrix3x2 a)
  {
    if (a.IsIdentity)
      return new AffineTransform2();
    AffineTransform2 transform = TypeConversionExtensions.ToMatrix(in a);
    transform.AppendMatrix(this.deviceTransform);
    transform.PrependMatrix(this.inverseDeviceTransform);
    return transform;
  }

  /// <summary>
  /// Maps the four corners of a device rectangle to page space and then through the total
  /// transform, so a rotated or skewed group yields a true quadrilateral rather than a box.
  /// EndHyperlink uses it for link areas.
  /// </summary>
  protected Bounds4 GetQuad(Bounds3 clipRectangle)
  {
    Bounds4 result = new Bounds4(this.ToPagePoint(clipRectangle.call()), this.ToPagePoint(clipRectangle.calm()), this.ToPagePoint(clipRectangle.calk()), this.ToPagePoint(clipRectangle.calj()));
    this.GetTotalTransform().TransformQuad(ref result);
    return result;
  }

  /// <summary>
  /// Loads the raw data for an image item. DrawImage stops drawing the image when this returns
  /// null.
  /// </summary>
  protected virtual are LoadImageData(ImageItem image) => RenderOptions2.bwgl(image, null, TextEncodings.aqox);

  /// <summary>
  /// Decodes image data into a page image. Any exception during loading or adjustment returns null,
  /// so DrawImage skips the image instead of failing the whole render.
  /// </summary>
  protected virtual PdfImage DecodeImage(are data)
  {
    try
    {
      PdfImage image = PdfImage.mhw();
      using (MemoryStream stream = new MemoryStream(data.uhq()))
        aup.vgl(image, stream, this.GetImageLoadOptions(), TextEncodings.aqox, null);
      // In conformance mode an ICC-based color space that IsUsable rejects is swapped for
      // GetIccColorSpace's result, or for the fallback color space when that is null.
      if (this.conformanceMode)
      {
        ColorSpace colorSpace = image.cfaf;
        if (colorSpace != null)
        {
          if (colorSpace.GetValue() == ColorSpaceKind.ICCBased)
          {
            IccBasedColorSpace iccColorSpace = colorSpace as IccBasedColorSpace;
            if (iccColorSpace != null && !iccColorSpace.IsUsable())
              image.cfaf = iccColorSpace.GetIccColorSpace() ?? iccColorSpace.GetFallbackColorSpace();
          }
        }
      }
      // Applies the values from uhr and uhs to the image in every mode. The mjh(true) step that
      // follows is left out in conformance mode.
      image.mjp(data.uhr(), data.uhs());
      if (!this.conformanceMode && data.uht())
        image.mjh(true);
      return image;
    }
    catch
    {
      return null;
    }
  }

  /// <summary>
  /// Page and line numbering are not tracked: both read as zero, and setting LineNumber does
  /// nothing.
  /// </summary>
  public override int PageNumber => 0;

  public override int LineNumber
  {
    get => 0;
    set
    {
    }
  }

  /// <summary>
  /// Only a child context that used transparency does anything here: it marks its parent, so the
  /// flag rises to the root one level per Close.
  /// </summary>
  public override void Close()
  {
    if (!this.transparencyUsed || this.parentContext == null)
      return;
    this.parentContext.transparencyUsed = true;
  }

  /// <summary>
  /// Fills the whole page bounds with the given brush and no stroke. The brush is prepared against
  /// the page rectangle mapped through the device transform.
  /// </summary>
  public override void Clear(BackgroundType constraintPath)
  {
    BoundingBox3 bounds = this.pageObject.__ne29a9029dfabf7f3b2cddd34();
    // A brush needs preparation only when zlc is false for it. The same test gates brush
    // preparation in every draw method.
    if (!constraintPath.zlc())
    {
      PageContext.BoundsProvider boundsProvider = new PageContext.BoundsProvider(bounds, in this.deviceTransform);
      this.PrepareBrush<PageContext.BoundsProvider>(ref constraintPath, ref boundsProvider, false, false, true);
    }
    // One rectangle segment taken from the bounds origin and size, filled with the nonzero rule.
    this.AddFigures(new List<PathSegment>()
    {
      new PathSegment(new Point4(bounds.bzhp(), bounds.bzhq()), bounds.Width(), bounds.Height(), false)
    }, constraintPath, new Bounds(), FillMode.NonzeroWindingNumber);
  }

  /// <summary>
  /// A line has no fill. Only the stroke is prepared, using bounds from the two endpoints and the
  /// stroke.
  /// </summary>
  public override void DrawLine(Bounds stroke, Vector2 a, Vector2 b)
  {
    if (!stroke.aegr())
    {
      yv lineBounds = new yv(a, b, in stroke);
      this.PrepareStroke<yv>(ref stroke, ref lineBounds, false);
    }
    // The path builder is shared by all draw calls. Reset has to come before adding shapes because
    // Build leaves the figure list null.
    this.pathBuilder.Reset();
    this.pathBuilder.asfq(a, b);
    FillMode fillRule;
    // zkv is passed as the fill so that only the stroke is painted.
    this.AddFigures(this.pathBuilder.Build(out fillRule), BackgroundType.zkv, stroke, fillRule);
  }

  /// <summary>
  /// Fill and stroke are prepared separately against the rectangle. Stroke bounds also take aegq
  /// from the stroke, likely so that thick outlines get room.
  /// </summary>
  public override void DrawRectangle(BackgroundType constraintPath, Bounds stroke, Bounds3 rectangle)
  {
    if (!constraintPath.zlc())
    {
      eln rectangleBounds = new eln(in rectangle);
      this.PrepareBrush<eln>(ref constraintPath, ref rectangleBounds, false, false, true);
    }
    // Stroke preparation may replace the stroke's brush, for example with a gradient resolved to a
    // paint, before the figures are added.
    if (!stroke.aegr())
    {
      cjf strokeBounds = new cjf(in rectangle, stroke.aegq());
      this.PrepareStroke<cjf>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    this.pathBuilder.AddRectangle(rectangle, true, true);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// Works like DrawRectangle, except the path adds rounded corners with the given radii.
  /// </summary>
  public override void DrawRoundedRectangle(
    BackgroundType constraintPath,
    Bounds stroke,
    Bounds3 rectangle,
    PageSize radii)
  {
    if (!constraintPath.zlc())
    {
      eln rectangleBounds = new eln(in rectangle);
      this.PrepareBrush<eln>(ref constraintPath, ref rectangleBounds, false, false, true);
    }
    if (!stroke.aegr())
    {
      cjf strokeBounds = new cjf(in rectangle, stroke.aegq());
      this.PrepareStroke<cjf>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    this.pathBuilder.asfr(rectangle, radii, true, true);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// The ellipse bounds object is built even when there is no fill, because its bckv value is
  /// passed on to the stroke bounds.
  /// </summary>
  public override void DrawEllipse(BackgroundType constraintPath, Bounds stroke, Vector2 center, PageSize radii)
  {
    fsv ellipseBounds = new fsv(center, radii);
    if (!constraintPath.zlc())
      this.PrepareBrush<fsv>(ref constraintPath, ref ellipseBounds, false, false, true);
    if (!stroke.aegr())
    {
      abx strokeBounds = new abx(center, radii, stroke.aegq(), ellipseBounds.bckv());
      this.PrepareStroke<abx>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    this.pathBuilder.asfs(center, radii, true, true);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// Stroke-only polygon: the points are added through asfu and the fill is zkv. Fill rule and
  /// closing are left to asfu.
  /// </summary>
  public override void DrawPolygon(Bounds stroke, Vector2[] points)
  {
    if (!stroke.aegr())
    {
      CachedPathFill strokeBounds = new CachedPathFill(points, in stroke);
      this.PrepareStroke<CachedPathFill>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    this.pathBuilder.asfu(points, points.Length);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), BackgroundType.zkv, stroke, fillRule);
  }

  /// <summary>
  /// Filled polygon. The caller's fill rule is set on the builder before the points are added, and
  /// Build turns it into the FillMode passed on.
  /// </summary>
  public override void DrawPolygon(
    BackgroundType constraintPath,
    Bounds stroke,
    Vector2[] points,
    PathFillRule polygonFillRule)
  {
    if (!constraintPath.zlc())
    {
      PointSetGeometry polygonBounds = new PointSetGeometry(points);
      this.PrepareBrush<PointSetGeometry>(ref constraintPath, ref polygonBounds, false, false, true);
    }
    if (!stroke.aegr())
    {
      CachedPathFill strokeBounds = new CachedPathFill(points, in stroke);
      this.PrepareStroke<CachedPathFill>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    this.pathBuilder.SetFillRule(polygonFillRule);
    this.pathBuilder.asfv(points, points.Length, true, true);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// Draws arbitrary geometry. Its bounds object is shared, so the stroke bounds can reuse the
  /// value returned by aqjs.
  /// </summary>
  public override void DrawPath(BackgroundType constraintPath, Bounds stroke, Geometry2 geometry)
  {
    dxw boundsProvider = new dxw(geometry);
    if (!constraintPath.zlc())
      this.PrepareBrush<dxw>(ref constraintPath, ref boundsProvider, false, false, true);
    if (!stroke.aegr())
    {
      LazyTransform strokeBounds = new LazyTransform(geometry, in stroke, boundsProvider.aqjs());
      this.PrepareStroke<LazyTransform>(ref stroke, ref strokeBounds, false);
    }
    this.pathBuilder.Reset();
    // Starts the builder with asbt from the geometry, takes its fill rule and replays the geometry
    // through asfy, which calls back into PathBuilder's MoveTo, LineTo and CurveTo.
    this.pathBuilder.asfo(geometry.asbt()).SetFillRule(geometry.asbv()).asfy(geometry);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// Same path building as DrawPath but without preparing fill or stroke brushes, so the brushes
  /// given are used as they stand.
  /// </summary>
  private protected override void DrawPathCore(BackgroundType constraintPath, Bounds stroke, Geometry2 geometry)
  {
    this.pathBuilder.Reset();
    this.pathBuilder.asfo(geometry.asbt()).SetFillRule(geometry.asbv()).asfy(geometry);
    FillMode fillRule;
    this.AddFigures(this.pathBuilder.Build(out fillRule), constraintPath, stroke, fillRule);
  }

  /// <summary>
  /// Draws glyph text at a baseline origin with the glyph run's own brush. The elements that bmxh
  /// adds are found afterward by walking from the updated afterLast back to the element that was
  /// last before the call.
  /// </summary>
  public override void DrawGlyphRun(GlyphPositions glyphRun, Vector2 baselineOrigin)
  {
    BackgroundType constraintPath1 = glyphRun.cfkc.bpmk();
    if (!constraintPath1.zlc())
    {
      // The last argument to PrepareBrush is true unless the glyph run's brush chain reports the
      // __n9fa6836ac2f94279a3718bd4 check as true.
      bool flag = !glyphRun.cfkc.bpmg().bdbm().kqb().__n9fa6836ac2f94279a3718bd4();
      GlyphRunStroke glyphBounds = new GlyphRunStroke(in glyphRun, baselineOrigin, this.cfkd);
      this.PrepareBrush<GlyphRunStroke>(ref constraintPath1, ref glyphBounds, false, false, flag);
    }
    // Remembers the last existing element (null when the collection is empty) as the end marker
    // for the walk over the newly added glyph elements.
    CloneResult last = this.elements.Last;
    CloneResult afterLast = last;
    // bmxh appends the glyph elements and moves afterLast by ref onto the newest one. When nothing
    // is added, afterLast stays equal to last and the loops below do nothing.
    this.Page.budc().bmxh(glyphRun, this.ToPagePoint(baselineOrigin).bslg(), constraintPath1, this.elements, ref afterLast, this.textRenderingOption);
    if (!this.currentTransform.IsIdentity())
    {
      // buec steps back through the collection, so this walks from the newest glyph element toward
      // last and stops before reaching it.
      for (CloneResult element = afterLast; element != last; element = element.buec())
      {
        if (element.__n68d2c34b10603f82823a4992())
          ((ShapeElement) element).Transform = this.currentTransform;
      }
    }
    // The first new element is the one after last, or the first element of the collection when it
    // was empty before the call.
    if (this.pendingClip != null)
      this.WrapInPendingClip(last != null ? last.bued() : this.elements.First, afterLast);
  }

  /// <summary>
  /// Glyph run with a full transform and an optional stroke. The translation part becomes the
  /// baseline origin, and the remaining linear part is converted to page space and prepended to the
  /// transform of each text object.
  /// </summary>
  public override void DrawGlyphRun(GlyphPositions glyphRun, Matrix3x2 transform, Bounds stroke)
  {
    BackgroundType constraintPath = glyphRun.cfkc.bpmk();
    Bounds3 boundsProvider = Bounds3.caki;
    if (!constraintPath.zlc())
    {
      bool flag = !glyphRun.cfkc.bpmg().bdbm().kqb().__n9fa6836ac2f94279a3718bd4();
      akt glyphBounds = new akt(in glyphRun, in transform, this.cfkd);
      this.PrepareBrush<akt>(ref constraintPath, ref glyphBounds, false, false, flag);
      boundsProvider = glyphBounds.ssr();
    }
    if (!stroke.aegr())
    {
      apz strokeBounds = new apz(in glyphRun, in transform, this.cfkd, stroke.aegq(), boundsProvider);
      this.PrepareStroke<apz>(ref stroke, ref strokeBounds, false);
    }
    // Removing the translation leaves only rotation, scale and skew. A pure translation therefore
    // leaves flag1 false and changes no text object.
    Matrix3x2 matrix3x2 = transform;
    Vector2 translation = transform.Translation;
    matrix3x2.Translation = new Vector2();
    CloneResult last = this.elements.Last;
    CloneResult afterLast = last;
    this.Page.budc().bmxh(glyphRun, this.ToPagePoint(translation).bslg(), constraintPath, this.elements, ref afterLast, this.textRenderingOption);
    bool applyTransform = !this.currentTransform.IsIdentity();
    bool flag1 = !matrix3x2.IsIdentity;
    if (applyTransform || flag1)
    {
      AffineTransform2 b = flag1 ? this.ToPageTransform(in matrix3x2) : new AffineTransform2();
      for (CloneResult element = afterLast; element != last; element = element.buec())
      {
        // Only elements whose __nb53b0d83d95d8fd8226d6141 kind value is zero are treated as text
        // objects and transformed.
        if ((int) element.__nb53b0d83d95d8fd8226d6141() == 0)
        {
          TextObject textObject = (TextObject) element;
          if (applyTransform)
            textObject.Transform = this.currentTransform;
          if (flag1)
            textObject.ajky.PrependMatrix(in b);
        }
      }
    }
    // Without a stroke the only step left is wrapping the new glyphs in a pending clip, if one
    // exists.
    if (stroke.aegr())
    {
      if (this.pendingClip != null)
        this.WrapInPendingClip(last != null ? last.bued() : this.elements.First, afterLast);
      return;
    }
    // Resolves the stroke into a paint and a soft mask for the stroked text.
    ghy overlappingBrush = this.Page.budc().bmxi(stroke, out PdfValue softMask);
    // Three cases when no clip is pending. With no fill (zlc true) the new glyph shapes are
    // switched to stroke only. With a fill, a stroke paint whose bfzs is exactly 1.0, and the same
    // soft mask as the first glyph, they use fill-and-stroke. Otherwise a stroke-only element is
    // added after each glyph element, so the fill keeps its own mask.
    if (this.pendingClip == null)
    {
      if (constraintPath.zlc())
      {
        for (CloneResult element = afterLast; element != last; element = element.buec())
        {
          if (element.__n68d2c34b10603f82823a4992())
          {
            ShapeElement shape = (ShapeElement) element;
            GraphicsStateExtensions.SetTextRenderingMode(shape, PaintMode.Stroke, false);
            GraphicsStateExtensions.SetStroke(shape, overlappingBrush);
            GraphicsStateExtensions.SetSoftMask(shape, softMask, false);
          }
        }
      }
      else if (overlappingBrush.bfzs() == 1.0 && object.ReferenceEquals(softMask, PageContext.GetFirstSoftMask(afterLast, last)))
      {
        for (CloneResult element = afterLast; element != last; element = element.buec())
        {
          if (element.__n68d2c34b10603f82823a4992())
          {
            ShapeElement shape = (ShapeElement) element;
            GraphicsStateExtensions.SetTextRenderingMode(shape, PaintMode.FillStroke, false);
            GraphicsStateExtensions.SetStroke(shape, overlappingBrush);
          }
        }
      }
      else
      {
        // Each stroke element is added just before the element that follows its glyph element,
        // next to the glyph it outlines.
        for (CloneResult element = afterLast; element != last; element = element.buec())
        {
          if (element.__n68d2c34b10603f82823a4992())
          {
            ShapeElement shape = (ShapeElement) this.elements.AddElement(element, element.bued());
            GraphicsStateExtensions.SetTextRenderingMode(shape, PaintMode.Stroke, false);
            GraphicsStateExtensions.SetStroke(shape, overlappingBrush);
            GraphicsStateExtensions.SetSoftMask(shape, softMask, false);
          }
        }
      }
    }
    else
    {
      // With a pending clip the fills go inside the clip group, and stroke-only elements built
      // from that group's shape elements are added to the end of the outer collection, so the clip
      // does not cut off the outlines.
      ContentElementCollection group = this.WrapInPendingClip(last != null ? last.bued() : this.elements.First, afterLast);
      CloneResult end = group.Last;
      for (CloneResult element = group.First; element != end; element = element.bued())
      {
        if (element.__n68d2c34b10603f82823a4992())
        {
          ShapeElement shape = (ShapeElement) this.elements.AddElement(element, (CloneResult) null);
          GraphicsStateExtensions.SetTextRenderingMode(shape, PaintMode.Stroke, false);
          GraphicsStateExtensions.SetStroke(shape, overlappingBrush);
          GraphicsStateExtensions.SetSoftMask(shape, softMask, false);
        }
      }
    }
  }

  /// <summary>
  /// Places a form or an image so that it fills the destination rectangle. Its transform is the
  /// scale to that rectangle plus the origin in page space, with the current transform prepended.
  /// </summary>
  public override void DrawImage(IContentBox image, Bounds3 destinationRectangle)
  {
    Point4 origin = this.ToPagePoint(destinationRectangle.call());
    // Image sources that are neither a form field nor an image item are ignored with no output.
    if (!(image is FormField field))
    {
      if (!(image is ImageItem imageItem))
        return;
    }
    else
    {
      // When the collection already has elements, the form goes into a new group of its own. An
      // empty collection takes it directly.
      ContentElementCollection target = this.elements.Count <= 0 ? this.elements : this.elements.AddGroup(ColorSpace3.bdab).Children();
      Size3 bounds = field.GetBounds();
      // Scale factors are destination size divided by form size. A 200-wide destination showing a
      // 100-wide form gives 2.
      double num1 = destinationRectangle.caks() / bounds.bzcg();
      double num2 = destinationRectangle.caku() / bounds.bzch();
      double num3 = origin.bslh();
      double num4 = origin.bsli();
      FormInstance form = target.AddForm((ContentObject2) field, ColorSpace3.bdab);
      form.Transform = new AffineTransform2(num1, 0.0, 0.0, num2, num3, num4);
      form.Transform.PrependMatrix(in this.currentTransform);
      return;
    }
    // The image is dropped with no output when loading or decoding returns null.
    are data = this.LoadImageData(imageItem);
    if (data == null)
      return;
    PdfImage pdfImage = this.DecodeImage(data);
    if (pdfImage == null)
      return;
    ImageElement imageElement = (this.elements.Count <= 0 ? this.elements : this.elements.AddGroup(ColorSpace3.bdab).Children()).AddImage(pdfImage, ColorSpace3.bdab, false, false);
    // The image is scaled by the destination width and height alone, which points to an image
    // space of one unit by one unit.
    imageElement.Transform = new AffineTransform2(destinationRectangle.caks(), 0.0, 0.0, destinationRectangle.caku(), origin.bslh(), origin.bsli());
    imageElement.Transform.PrependMatrix(in this.currentTransform);
  }

  /// <summary>
  /// Adds one built path with its fill and stroke, ending any pending clip by using the path as the
  /// clip shape.
  /// </summary>
  private void AddFigures(List<PathSegment> figures, BackgroundType constraintPath, Bounds stroke, FillMode fillRule)
  {
    // ResolvePaint gives the fill and stroke paint spaces and the paint rule, such as fill, stroke
    // or both, for this fill and stroke pair.
    ColorSpace3 fillSpace = this.shapeRenderer.ResolvePaint(constraintPath, stroke, out ColorSpace3 strokeSpace, out FillRule2 paintRule);
    if (paintRule == FillRule2.FillStroke)
    {
      // Fill and stroke are split into two paths when zlg is true for the stroke's brush, when the
      // stroke paint differs from the fill paint, or when a clip is pending. In each of these
      // cases one combined path cannot carry both paints.
      if (stroke.aegp().zlg() || !object.ReferenceEquals(strokeSpace, fillSpace) || this.pendingClip != null)
      {
        if (this.pendingClip == null)
        {
          this.elements.AddPath(figures, fillSpace, FillRule2.Fill, fillRule, FillMode.NonzeroWindingNumber).Transform = this.currentTransform;
        }
        else
        {
          // The fill path becomes a clip and the pending content is placed after it in the same
          // group, so the gradient or pattern shows only inside the shape.
          ContentElementCollection group = this.elements.AddGroup().Children();
          group.AddPath(figures, fillSpace, FillRule2.Clip, FillMode.NonzeroWindingNumber, fillRule).Transform = this.currentTransform;
          group.Append(this.pendingClip);
          this.pendingClip = null;
        }
        // The stroke is always a separate path outside any clip group. Each segment passes through
        // anap and the stroke keeps the same transform.
        this.elements.AddPath(figures.ConvertAll(segment => segment.anap()), strokeSpace, FillRule2.Stroke, fillRule, FillMode.NonzeroWindingNumber).Transform = this.currentTransform;
        return;
      }
    }
    // Single path for plain fill, plain stroke or a matching fill-and-stroke.
    if (this.pendingClip == null)
    {
      this.elements.AddPath(figures, fillSpace, paintRule, fillRule, FillMode.NonzeroWindingNumber).Transform = this.currentTransform;
      return;
    }
    // Same clip group as above for a path without a separate stroke. The pending clip is used up
    // here.
    ContentElementCollection clipGroup = this.elements.AddGroup().Children();
    clipGroup.AddPath(figures, fillSpace, FillRule2.Clip, FillMode.NonzeroWindingNumber, fillRule).Transform = this.currentTransform;
    clipGroup.Append(this.pendingClip);
    this.pendingClip = null;
  }

  /// <summary>
  /// Moves the given range of glyph elements into a new group, switches their text to clip mode and
  /// appends the pending content after them. The group's children are returned so that strokes can
  /// be added from them.
  /// </summary>
  private ContentElementCollection WrapInPendingClip(CloneResult firstGlyph, CloneResult afterLastGlyph)
  {
    // WrapRange takes the first new glyph and the last one (afterLastGlyph) as the range to move.
    ContentElementCollection group = this.elements.WrapRange(firstGlyph, afterLastGlyph).Children();
    using (ContentElementCollection.ElementCursor cursor = group.GetCursor())
    {
      while (cursor.MoveNext())
      {
        CloneResult current = cursor.Current;
        if ((int) current.__nb53b0d83d95d8fd8226d6141() == 0)
          GraphicsStateExtensions.SetTextRenderingMode((TextObject) current, PaintMode.Clip, false);
      }
    }
    // The pending element is used once, and clearing it keeps later draws from reusing it.
    group.Append(this.pendingClip);
    this.pendingClip = null;
    return group;
  }

  /// <summary>
  /// Prepares a brush for drawing against the given bounds. It returns true when the brush changed,
  /// which tells PrepareStroke to write it back into the stroke.
  /// </summary>
  private bool PrepareBrush<TBoundsProvider>(
    ref BackgroundType constraintPath,
    ref TBoundsProvider boundsProvider,
    bool omitStrokableProperty,
    bool applyChainedTransform,
    bool chainedTransformCanContract)
    where TBoundsProvider : ITransformProvider
  {
    // Replaces the brush first if zlg is true for it and transparency is not allowed, and reports
    // whether the brush still needs zlg-style handling.
    bool changed = this.ResolveMonochrome(ref constraintPath, out bool isMonochrome);
    // Gradients are first simplified with the brush's zle value. If that gives another brush the
    // result counts as changed, and the switch below sees the simplified brush.
    if (constraintPath.zld().__n78f622776a7ea86342465fa0() == ColorModel.Gradient)
    {
      GradientBrush gradient = (GradientBrush) constraintPath.zld();
      constraintPath = gradient.Simplify(constraintPath.zle());
      if (constraintPath.zld() != (Brush7) gradient)
        changed = true;
    }
    // Lets jcu.bypb adjust the brush against the bounds in absolute context before dispatch.
    jcu.bypb<TBoundsProvider>(ref constraintPath, ref boundsProvider, BoundsContext.Absolute);
    Brush7 brush = constraintPath.zld();
    switch (brush.__n78f622776a7ea86342465fa0())
    {
      case ColorModel.Gradient:
        this.PrepareGradient<TBoundsProvider>(ref constraintPath, (GradientBrush) brush, ref boundsProvider, isMonochrome, omitStrokableProperty, applyChainedTransform);
        break;
      case ColorModel.Pattern:
        this.PreparePattern<TBoundsProvider>(ref constraintPath, (ImageKey) brush, ref boundsProvider, chainedTransformCanContract);
        break;
      default:
        // Brushes that are neither gradients nor patterns need no further work, and only the
        // earlier replacements count as a change.
        return changed;
    }
    return true;
  }

  /// <summary>
  /// When zlg is true for the brush and transparency is allowed, the context notes transparency use
  /// and leaves the brush as it is. When transparency is not allowed, the brush becomes zlm with
  /// the fallback color and an opacity of 1.0 and stops counting as zlg.
  /// </summary>
  private bool ResolveMonochrome(ref BackgroundType constraintPath, out bool isMonochromeConstraintPath)
  {
    if (isMonochromeConstraintPath = constraintPath.zlg())
    {
      if (this.allowsTransparency)
      {
        this.transparencyUsed = true;
      }
      else
      {
        constraintPath = constraintPath.zlm(this.fallbackColor, 1.0);
        isMonochromeConstraintPath = false;
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Prepares the stroke's brush the same way as a fill, and on a change rebuilds the stroke with
  /// the new brush through aegx. Its flag goes into PrepareBrush's omitStrokableProperty slot, with
  /// false for the other two flags.
  /// </summary>
  private void PrepareStroke<TRenderBoundsProvider>(ref Bounds stroke, ref TRenderBoundsProvider boundsProvider, bool chainedTransformCanContract) where TRenderBoundsProvider : ITransformProvider
  {
    BackgroundType monochromeStroke = stroke.aegp();
    if (!this.PrepareBrush<TRenderBoundsProvider>(ref monochromeStroke, ref boundsProvider, chainedTransformCanContract, false, false))
      return;
    stroke = stroke.aegx(monochromeStroke);
  }

  /// <summary>
  /// Resolves a gradient brush into page-space paint. For a brush that needs zlg handling it splits
  /// the gradient into a fill part and a mask part built from the brush's zle value, then yields
  /// either a fill color, a pending clip, or an effect layer with an optional soft mask.
  /// </summary>
  private void PrepareGradient<TBoundsProvider>(
    ref BackgroundType constraintPath,
    GradientBrush gradientBrush,
    ref TBoundsProvider boundsProvider,
    bool monochromeConstraintPath,
    bool omitStrokableProperty,
    bool applyChainedTransform)
    where TBoundsProvider : ITransformProvider
  {
    Bounds3 rectangle = Bounds3.caki;
    // A gradient whose spread mode is not None is fitted to the drawn bounds. Empty bounds turn
    // the brush into zkv and nothing is drawn.
    if (gradientBrush.GetSpreadMode() != ebz.None)
    {
      rectangle = boundsProvider.__ndefb53d45c90311eca0c3602();
      if (rectangle.cakx())
      {
        constraintPath = BackgroundType.zkv;
        return;
      }
      gradientBrush = gradientBrush.ApplyBounds(in rectangle);
    }
    BackgroundType fillBrush;
    BackgroundType maskBrush;
    // The mask part shifts the stops by the brush's zle value, while the fill part is built from
    // the gradient through __nddced04bd4f2b87aead5ccc2.
    if (monochromeConstraintPath)
    {
      fillBrush = gradientBrush.__nddced04bd4f2b87aead5ccc2(new ColorValue3?(), 1.0);
      maskBrush = gradientBrush.ShiftStops(constraintPath.zle());
    }
    else
    {
      fillBrush = new BackgroundType((Brush7) gradientBrush);
      maskBrush = new BackgroundType();
    }
    ShapeData2 shape = (ShapeData2) gradientBrush.GetTransform();
    // The gradient's geometry is moved into page space only when the fill, or the mask when zlg
    // handling applies, fails the __n8f801297baa22cf4232f1d9f check. Only linear and radial
    // gradients are supported.
    if (!fillBrush.zld().__n8f801297baa22cf4232f1d9f() || monochromeConstraintPath && !maskBrush.zld().__n8f801297baa22cf4232f1d9f())
    {
      switch (shape.__n90f360ed6696bbcb17b6e7d3())
      {
        case GradientKind2.LinearVector:
          shape = this.ToPageLinear((LinearGradientSource) shape);
          break;
        case GradientKind2.Radial:
          shape = this.ToPageRadial((RadialGradientSource) shape);
          break;
        default:
          throw new NotSupportedException();
      }
    }
    SoftMask softMask = null;
    double opacity = 1.0;
    bool maskResolved = false;
    Color3 color;
    // A fill that passes that check becomes a plain color, and no gradient drawing is needed.
    if (fillBrush.zld().__n8f801297baa22cf4232f1d9f())
    {
      color = TypeConversionExtensions.ToColor(fillBrush);
    }
    else if (applyChainedTransform)
    {
      // Chained mode draws the gradient as a separate clip element with the gradient's own
      // transform plus the current one. It is removed from the tree straight away and added back
      // when the next shape uses it as a clip.
      this.pendingClip = this.elements.AddClip(this.shapeRenderer.GetGradient(new GradientBrush((GradientBrush) fillBrush.zld(), (Transform2) shape).Canonicalize()), (CloneResult) null);
      this.pendingClip.Transform = TypeConversionExtensions.ToMatrix(in shape.Transform);
      this.pendingClip.Transform.PrependMatrix(in this.currentTransform);
      // The brush left behind is an empty fill with color ammk, since the gradient is now drawn by
      // the pending element.
      this.elements.Remove(this.pendingClip);
      color = ColorDefaults.ammk;
      fillBrush = new BackgroundType();
    }
    else
    {
      GradientBrush maskGradient = null;
      BoundsRect maskBounds = new BoundsRect();
      // The mask is built into the effect layer only when zlg handling applies and
      // omitStrokableProperty is set. A mask that passes the check reduces to a single opacity
      // taken from its first value.
      if (monochromeConstraintPath && omitStrokableProperty)
      {
        if (maskBrush.zld().__n8f801297baa22cf4232f1d9f())
        {
          opacity = maskBrush[0];
        }
        else
        {
          // The bounds are fetched here only if the spread step above did not already load them.
          // Empty bounds again cancel the brush.
          if (rectangle.cakw())
          {
            rectangle = boundsProvider.__ndefb53d45c90311eca0c3602();
            if (rectangle.cakx())
            {
              constraintPath = BackgroundType.zkv;
              return;
            }
          }
          Matrix3x2 maskMatrix = shape.Transform * this.currentTransform.ToMatrix3x2();
          maskGradient = new GradientBrush((GradientBrush) maskBrush.zld(), shape.__ne2718c0b56e579a0f193c4dd(in maskMatrix));
          Point4 maskOrigin = this.ToPagePoint(rectangle.call());
          maskBounds = new BoundsRect(maskOrigin.bslh(), maskOrigin.bsli(), rectangle.caks(), rectangle.caku());
          Matrix3x2 providerMatrix = boundsProvider.GetTransform();
          AffineTransform2 boundsTransform = this.ToPageTransform(in providerMatrix);
          boundsTransform.PrependMatrix(in this.currentTransform);
          boundsTransform.TransformRect(ref maskBounds);
        }
        maskResolved = true;
      }
      // The fill gradient is placed with the total transform, so nested group transforms are
      // included in the effect layer.
      Matrix3x2 fillMatrix = shape.Transform * this.GetTotalTransform().ToMatrix3x2();
      color = new NaNSequence(this.shapeRenderer.GetEffectLayer(new GradientBrush((GradientBrush) fillBrush.zld(), shape.__ne2718c0b56e579a0f193c4dd(in fillMatrix)), maskGradient, maskBounds, opacity));
    }
    // Handles a mask part not already built into the effect layer: a single opacity, a pattern
    // soft mask inside a pending clip, or a pattern soft mask over the mapped bounds.
    if (monochromeConstraintPath && !maskResolved)
    {
      if (maskBrush.zld().__n8f801297baa22cf4232f1d9f())
      {
        opacity = maskBrush[0];
      }
      else if (applyChainedTransform && this.pendingClip != null)
      {
        // In the pending clip case the mask rectangle goes through the gradient transform followed
        // by the bounds transform. When the gradient transform is not invertible, no soft mask is
        // made.
        if (rectangle.cakw())
        {
          rectangle = boundsProvider.__ndefb53d45c90311eca0c3602();
          if (rectangle.cakx())
          {
            constraintPath = BackgroundType.zkv;
            return;
          }
        }
        Point4 clipOrigin = this.ToPagePoint(rectangle.call());
        BoundsRect destinationRectangle = new BoundsRect(clipOrigin.bslh(), clipOrigin.bsli(), rectangle.caks(), rectangle.caku());
        AffineTransform2 shapeTransform = TypeConversionExtensions.ToMatrix(in shape.Transform);
        // IsInvertible is checked before the matrix is composed. Only when it is true is a soft
        // mask built from the mapped rectangle.
        if (shapeTransform.IsInvertible())
        {
          Matrix3x2 providerMatrix = boundsProvider.GetTransform();
          AffineTransform2 boundsTransform = this.ToPageTransform(in providerMatrix);
          shapeTransform.AppendMatrix(in boundsTransform);
          shapeTransform.TransformRect(ref destinationRectangle);
          softMask = this.shapeRenderer.GetPattern(destinationRectangle, new GradientBrush((GradientBrush) maskBrush.zld(), shape.bnrb()));
        }
      }
      else
      {
        if (rectangle.cakw())
        {
          rectangle = boundsProvider.__ndefb53d45c90311eca0c3602();
          if (rectangle.cakx())
          {
            constraintPath = BackgroundType.zkv;
            return;
          }
        }
        Point4 maskOrigin = this.ToPagePoint(rectangle.call());
        BoundsRect destinationRectangle = new BoundsRect(maskOrigin.bslh(), maskOrigin.bsli(), rectangle.caks(), rectangle.caku());
        Matrix3x2 providerMatrix = boundsProvider.GetTransform();
        AffineTransform2 boundsTransform = this.ToPageTransform(in providerMatrix);
        boundsTransform.TransformRect(ref destinationRectangle);
        softMask = this.shapeRenderer.GetPattern(destinationRectangle, new GradientBrush((GradientBrush) maskBrush.zld(), (Transform2) shape));
      }
      // For a pending clip the opacity and soft mask go onto the clip element's properties, and
      // the brush itself is left fully opaque with no mask.
      if (applyChainedTransform && this.pendingClip != null)
      {
        this.pendingClip.Properties = this.shapeRenderer.ApplyOpacity(opacity, softMask?.GetDictionary() ?? SoftMask.TypeName);
        opacity = 1.0;
        softMask = null;
      }
    }
    // Final brush: the fill brush with opacity and a color, or a wrapper of the color and soft
    // mask when a mask was made.
    constraintPath = new BackgroundType(fillBrush.zld(), opacity, softMask != null ? (IList<double>) new WrappedGeometry(color, softMask) : (IList<double>) color);
  }

  /// <summary>
  /// Converts a linear gradient's endpoints to page points and its matrix to page space. When the
  /// matrix splits into a uniform scale plus offset, the endpoints are moved by it directly.
  /// </summary>
  private LinearGradientSource ToPageLinear(LinearGradientSource gradient)
  {
    Point4 start = this.ToPagePoint(gradient.bmbq());
    Point4 end = this.ToPagePoint(gradient.bmbr());
    AffineTransform2 transform = this.ToPageTransform(in gradient.Transform);
    double scale;
    Point4 offset;
    // With scale 2 and offset (10, 0), a start point at (1, 1) becomes (12, 2). The full matrix is
    // still passed to the new gradient unchanged.
    if (transform.TryGetRotationOffset(out scale, out offset))
    {
      start = new Point4(start.bslh() * scale + offset.bslh(), start.bsli() * scale + offset.bsli());
      end = new Point4(end.bslh() * scale + offset.bslh(), end.bsli() * scale + offset.bsli());
    }
    Vector2 startPoint = start.bslg();
    Vector2 endPoint = end.bslg();
    Matrix3x2 matrix3x2 = transform.ToMatrix3x2();
    return new LinearGradientSource(startPoint, endPoint, default(BoundsContext), in matrix3x2);
  }

  /// <summary>
  /// Radial version of ToPageLinear. Both centers are converted, and the radius is multiplied by
  /// the same uniform scale.
  /// </summary>
  private RadialGradientSource ToPageRadial(RadialGradientSource gradient)
  {
    Point4 start = this.ToPagePoint(gradient.acte());
    Point4 end = this.ToPagePoint(gradient.actf());
    double radius = gradient.actg();
    AffineTransform2 transform = this.ToPageTransform(in gradient.Transform);
    double scale;
    Point4 offset;
    if (transform.TryGetRotationOffset(out scale, out offset))
    {
      start = new Point4(start.bslh() * scale + offset.bslh(), start.bsli() * scale + offset.bsli());
      end = new Point4(end.bslh() * scale + offset.bslh(), end.bsli() * scale + offset.bsli());
      radius *= scale;
    }
    Vector2 startPoint = start.bslg();
    Vector2 endPoint = end.bslg();
    double scaledRadius = radius;
    bool flag = gradient.acth();
    Matrix3x2 matrix3x2 = transform.ToMatrix3x2();
    return new RadialGradientSource(startPoint, endPoint, scaledRadius, flag, default(BoundsContext), in matrix3x2);
  }

  /// <summary>
  /// Renders a pattern tile into page space. In chained mode the tile becomes a form held as the
  /// pending clip. Otherwise it is rendered to an image with the total transform and used as a
  /// pattern brush.
  /// </summary>
  private void PreparePattern<TBoundsProvider>(
    ref BackgroundType constraintPath,
    ImageKey pattern,
    ref TBoundsProvider boundsProvider,
    bool chainedTransformCanContract)
    where TBoundsProvider : ITransformProvider
  {
    gbt tile = (gbt) pattern.acqv();
    Bounds3 childBounds = tile.bekt();
    Bounds3 viewport = tile.bekv();
    Point4 origin = this.ToPagePoint(viewport.call());
    viewport = new Bounds3(origin.bslh(), origin.bsli(), viewport.caks(), viewport.caku());
    AffineTransform2 transform = this.ToPageTransform(in tile.bekq);
    Matrix3x2 matrix3x2 = transform.ToMatrix3x2();
    // The form path is taken only when chained mode is on and the tile's bekr value is unset.
    if (chainedTransformCanContract && !tile.bekr().HasValue)
    {
      ImageSurface surface = this.shapeRenderer.RenderImage(pattern.acqx(new gbt(tile.bekr(), in childBounds, in viewport, tile.bekx(), in matrix3x2)), this);
      FormInstance form = this.elements.AddForm(surface.bqtx(this.Page.bucn, false), (CloneResult) null);
      double num = constraintPath.zle();
      // A brush opacity other than 1 is passed to the form through StrokeWidth and X.
      if (num != 1.0)
      {
        form.StrokeWidth(num);
        form.X(num);
      }
      this.pendingClip = form;
      this.pendingClip.Transform = surface.__n591a572a6c7e81ffa37c42d6();
      this.pendingClip.Transform.PrependMatrix(in this.currentTransform);
      // Held outside the tree, like the gradient clip, until the next shape or glyph wrap adds it
      // back.
      this.elements.Remove(this.pendingClip);
      // The brush left behind is ayli with color ammk and opacity 1, because the pattern content
      // is drawn by the pending element.
      constraintPath = new BackgroundType(Brush7.ayli, 1.0, (IList<double>) ColorDefaults.ammk);
      return;
    }
    // Outside chained mode the tile matrix is combined with the total transform through bvjg, so
    // the rendered tile follows nested group transforms.
    transform = this.GetTotalTransform();
    Matrix3x2 totalMatrix = transform.ToMatrix3x2();
    MatrixHelper.bvjg(ref matrix3x2, in totalMatrix);
    ImageSurface image = this.shapeRenderer.RenderImage(pattern.acqx(new gbt(tile.bekr(), in childBounds, in viewport, tile.bekx(), in matrix3x2)), this);
    constraintPath = new BackgroundType((Brush7) pattern, constraintPath.zle(), (IList<double>) new NaNSequence(image));
  }

  /// <summary>
  /// Walks back from the newest glyph element toward the end marker and returns the soft mask of
  /// the first shape element it finds. When there is none it returns SoftMask.TypeName, the value
  /// the stroke comparison is made against.
  /// </summary>
  private static PdfValue GetFirstSoftMask(CloneResult afterFirstGlyph, CloneResult lastGlyph)
  {
    for (CloneResult element = afterFirstGlyph; element != lastGlyph; element = element.buec())
    {
      if (element.__n68d2c34b10603f82823a4992())
        return ((ShapeElement) element).Properties.bdan().bqhj();
    }
    return SoftMask.TypeName;
  }

  /// <summary>
  /// Child contexts draw into another group while inheriting this context's flags, and they report
  /// transparency here when closed.
  /// </summary>
  public virtual RenderTarget CreateChildContext(ChildGroup paintingTarget1) => new PageContext(paintingTarget1, this);

  /// <summary>
  /// Layers are not turned into content here. PushLayer and PopLayer do nothing.
  /// </summary>
  public override void PushLayer(BlendMode4 blendMode = BlendMode4.Normal, LayerMask backdropEffect = null)
  {
  }

  public override void PopLayer()
  {
  }

  /// <summary>
  /// Opens a nested group carrying the current transform. New elements go into it with a fresh
  /// transform, so each Push needs a matching Pop.
  /// </summary>
  public override void Push()
  {
    ElementGroup group = this.elements.AddGroup(ColorSpace3.bdab);
    group.Transform = this.currentTransform;
    this.elements = group.Children();
    // The saved transform now lives on the group itself, and GetTotalTransform picks it up from
    // there.
    this.currentTransform = AffineTransform2.GetEmpty();
  }

  /// <summary>
  /// Returns to the enclosing collection and restores the transform that Push stored on the group,
  /// then resets the cached total transform.
  /// </summary>
  public override void Pop()
  {
    ElementGroup owner = this.elements.Owner;
    // If the group's last child is a group with an identity transform, it is detached before
    // leaving.
    if (owner.Children().Last is ElementGroup last && last.Transform.IsIdentity())
      last.Detach();
    this.elements = owner.budw;
    this.currentTransform = owner.Transform;
    this.cachedTotalTransform = new CachedValue<AffineTransform2>();
  }

  /// <summary>
  /// Converts the matrix to page space and appends it to the current transform, then resets the
  /// total-transform cache. Elements added earlier keep the transform they were given.
  /// </summary>
  public override void PrependTransform(Matrix3x2 transform)
  {
    AffineTransform2 pageTransform = this.ToPageTransform(in transform);
    this.currentTransform.AppendMatrix(in pageTransform);
    this.cachedTotalTransform = new CachedValue<AffineTransform2>();
  }

  /// <summary>
  /// Adds the rectangle as a clip path at the current transform. The clip covers the elements that
  /// follow it in the same group.
  /// </summary>
  public override void IntersectClip(Bounds3 rectangle)
  {
    this.pathBuilder.Reset();
    this.pathBuilder.AddRectangle(rectangle, true, true);
    FillMode fillRule;
    this.elements.AddPath(this.pathBuilder.Build(out fillRule), ColorSpace3.bdab, FillRule2.Clip, FillMode.NonzeroWindingNumber, fillRule).Transform = this.currentTransform;
  }

  public override void IntersectClip(Geometry2 geometry)
  {
    this.pathBuilder.Reset();
    this.pathBuilder.asfo(geometry.asbt()).SetFillRule(geometry.asbv()).asfy(geometry);
    FillMode fillRule;
    this.elements.AddPath(this.pathBuilder.Build(out fillRule), ColorSpace3.bdab, FillRule2.Clip, FillMode.NonzeroWindingNumber, fillRule).Transform = this.currentTransform;
  }

  /// <summary>
  /// Makes each glyph run a text clip. Like DrawGlyphRun, the translation becomes the origin and
  /// the linear part is prepended to each new text object, and every such object is set to clip
  /// mode.
  /// </summary>
  public override void IntersectClip(IEnumerable<(GlyphPositions, Matrix3x2)> glyphRuns)
  {
    bool flag1 = !this.currentTransform.IsIdentity();
    foreach ((GlyphPositions, Matrix3x2) tuple in glyphRuns)
    {
      GlyphPositions monochromeGlyphRun = tuple.Item1;
      Matrix3x2 transform = tuple.Item2;
      CloneResult last = this.elements.Last;
      CloneResult afterLast = last;
      Matrix3x2 matrix3x2 = transform;
      Vector2 vector2 = transform.Translation;
      matrix3x2.Translation = new Vector2();
      this.Page.budc().bmxh(monochromeGlyphRun, this.ToPagePoint(vector2).bslg(), BackgroundType.zkv, this.elements, ref afterLast, this.textRenderingOption);
      bool flag2 = !matrix3x2.IsIdentity;
      AffineTransform2 b = flag2 ? this.ToPageTransform(in matrix3x2) : new AffineTransform2();
      for (CloneResult element = afterLast; element != last; element = element.buec())
      {
        if ((int) element.__nb53b0d83d95d8fd8226d6141() == 0)
        {
          TextObject textObject = (TextObject) element;
          if (flag1)
            textObject.Transform = this.currentTransform;
          if (flag2)
            textObject.ajky.PrependMatrix(in b);
          GraphicsStateExtensions.SetTextRenderingMode(textObject, PaintMode.Clip, false);
        }
      }
    }
  }

  /// <summary>
  /// Starts a link annotation with a zero-size rectangle that EndHyperlink fills in. Without an
  /// annotation collection, or when pageIndex is not less than the page count, no link is created
  /// and activeHyperlink keeps its previous value.
  /// </summary>
  public override void BeginHyperlink(string uri, bool isDocumentUri, int pageIndex, string title)
  {
    AnnotationCollection3 annotations = this.pageObject.__n227b1518adb6fb578aa6f8a2();
    if (annotations == null || pageIndex >= 0 && pageIndex >= this.Page.bucn.aubh().Count)
      return;
    // A non-negative pageIndex links to that page at left, top and zoom. Otherwise the link is a
    // URI, normalized through Uri.TryCreate only when isDocumentUri is set.
    this.activeHyperlink = annotations.AddFreeText(0.0, 0.0, 0.0, 0.0);
    if (pageIndex >= 0)
    {
      this.activeHyperlink.awrw(this.Page.bucn.aubh()[pageIndex], zf.LeftTopZoom, new double?[] { null, null, 0.0 });
    }
    else if (isDocumentUri)
    {
      if (Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out Uri parsedUri))
        uri = parsedUri.ToString();
      this.activeHyperlink.__na931ea0700cc570aaa1928ad().apcb(uri);
    }
    else
      this.activeHyperlink.__na931ea0700cc570aaa1928ad().apcb(uri);
    // A non-empty title is stored in the annotation's dictionary under a key from the string
    // table.
    if (!string.IsNullOrEmpty(title))
      PdfObjectHelper.aolt(this.activeHyperlink)[BinarySequence.Parse(StringTable.bvwc(-1060936702))] = PdfString.brfa(title);
    // In conformance mode the annotation also gets the Print flag.
    if (!this.conformanceMode)
      return;
    this.activeHyperlink.bngd(FlagSet.Print);
  }

  /// <summary>
  /// Completes the link started by BeginHyperlink. Without one, the call does nothing.
  /// </summary>
  public override void EndHyperlink(Bounds3 clipRectangle)
  {
    if (this.activeHyperlink == null)
      return;
    // The area is the device rectangle mapped through the total transform. Its four values set the
    // annotation rectangle.
    Bounds4 monochromaticClipRectangle = this.GetQuad(clipRectangle);
    this.activeHyperlink.bnfk(monochromaticClipRectangle.mma(), monochromaticClipRectangle.mmb(), monochromaticClipRectangle.mmc(), monochromaticClipRectangle.mmd());
    // The quad is also added to the annotation's awrz list unless mmf is true for it.
    if (!monochromaticClipRectangle.mmf())
      this.activeHyperlink.awrz().Add(monochromaticClipRectangle);
    // Clearing the link means a second EndHyperlink without a new Begin is ignored.
    this.activeHyperlink = null;
  }

  public override bool IsSignatureAnnotation(object id) => false;

  public override RenderTarget CreateSignatureDrawingContext(Bounds3 rectangle) => null;

  public override object SignatureDetached => null;

  public override bool CreateBookmarksUsingHeadings => false;

  public override bool CreateBookmarksUsingBookmarks => false;

  /// <summary>
  /// Adds an outline item at a one-based level, pointing to this page at left, top and zoom. Levels
  /// below 1, or a page that is not an ImageContext, are ignored.
  /// </summary>
  public override void AddBookmark(int level, string text)
  {
    ImageContext context = this.GetPageObject();
    if (level < 1 || context == null)
      return;
    PdfItemList items = this.Page.bucn.aubt();
    // Steps down level minus one times, each time into the children of the last item. For level 3
    // on an empty outline, two closed placeholder items are created and the new item goes under
    // the second.
    while (--level > 0)
    {
      if (items.Count == 0)
      {
        OutlineItem placeholder = items.AddLast(StringTable.bvwc(-1060707010));
        placeholder.CreateDestination(context, zf.LeftTopZoom, new double?[] { null, null, 0.0 });
        placeholder.SetOpen(false);
        items = placeholder.Children();
      }
      else
        items = items.Last.Children();
    }
    OutlineItem item = items.AddLast(text);
    item.CreateDestination(context, zf.LeftTopZoom, new double?[] { null, null, 0.0 });
    item.SetOpen(false);
  }

  public override IContentBox GetImageSource(object id) => null;

  /// <summary>
  /// Creates a form field of the requested size as the image source, and a child context that draws
  /// into the field's widget.
  /// </summary>
  protected override RenderTarget CreateImageSourceCore(object id, PageSize size, out IContentBox imageSource)
  {
    FormField from = new FormField(this.Page.bucn, new Size3(size.arej(), size.arel()));
    imageSource = from;
    return new PageContext(from.FieldWidget, this);
  }

  /// <summary>
  /// Comments are not written into the content.
  /// </summary>
  public override void WriteComment(string comment)
  {
  }

  /// <summary>
  /// Gives Clear the page bounds, with the origin mapped through the transform and the width and
  /// height unchanged. The bounds are worked out on first request, and the transform reported is
  /// identity.
  /// </summary>
  private struct BoundsProvider : ITransformProvider
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BoundingBox3 rectangle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AffineTransform2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds3 bounds;

    public BoundsProvider(BoundingBox3 rectangle, in AffineTransform2 transform)
    {
      this.bounds = new Bounds3();
      this.rectangle = rectangle;
      this.transform = transform;
    }

    public void SetDirty(bool initBounds)
    {
    }

    public Bounds3 __ndefb53d45c90311eca0c3602()
    {
      // Bounds are recomputed on each call while cakw is true for them, and reused after that.
      if (this.bounds.cakw())
      {
        Point4 origin = this.transform.TransformPoint2(new Point4(this.rectangle.bzhp(), this.rectangle.bzhs()));
        this.bounds = new Bounds3(origin.bslh(), origin.bsli(), this.rectangle.Width(), this.rectangle.Height());
      }
      return this.bounds;
    }

    public Matrix3x2 GetTransform() => Matrix3x2.Identity;
  }

  /// <summary>
  /// Collects figures from geometry calls and converts each point to page space as it arrives.
  /// Reset starts a new figure list and Build hands it over.
  /// </summary>
  private sealed class PathBuilder : Geometry2.eft
  {
    private readonly PageContext owner;
    private PathFillRule fillRule;
    private PathSegment currentFigure;
    private List<PathSegment> figures;

    public PathBuilder(PageContext parent) => this.owner = parent;

    public override Geometry2.GeometrySink SetFillRule(PathFillRule fillRule)
    {
      this.fillRule = fillRule;
      return this;
    }

    public override Geometry2.GeometrySink MoveTo(
      Vector2 start,
      bool startIsStrokableSegmentStart = true,
      bool startIsIsolated = false)
    {
      // Each MoveTo starts a new figure, and later LineTo and CurveTo calls add to it. Drawing
      // with no MoveTo first would fail because currentFigure is null.
      this.figures.Add(this.currentFigure = new PathSegment(this.owner.ToPagePoint(start), startIsIsolated));
      // ashl keeps the last device point, not the page point, and Build resets it.
      this.ashl = start;
      return this;
    }

    public override Geometry2.GeometrySink CloseFigure()
    {
      this.currentFigure.anao(true);
      return this;
    }

    public override Geometry2.GeometrySink LineTo(
      Vector2 a,
      bool startIsStrokableSegmentStart = true,
      bool startIsIsolated = false)
    {
      this.currentFigure.anak().Add(new CurveSegment(this.owner.ToPagePoint(a)));
      this.ashl = a;
      return this;
    }

    public override Geometry2.GeometrySink CurveTo(
      Vector2 a,
      Vector2 b,
      Vector2 c,
      bool startIsStrokableSegmentStart = true,
      bool startIsIsolated = false)
    {
      this.currentFigure.anak().Add(new CurveSegment(this.owner.ToPagePoint(a), this.owner.ToPagePoint(b), this.owner.ToPagePoint(c)));
      this.ashl = c;
      return this;
    }

    /// <summary>
    /// Adds the rectangle as a four-corner figure: (calc, calf), (cale, calf), (cale, cald), (calc,
    /// cald). Closing it is left to the next figure or to the drawing mode.
    /// </summary>
    public override Geometry2.GeometrySink AddRectangle(
      Bounds3 rectangle,
      bool clockwise = true,
      bool startIsStrokableSegmentStart = true)
    {
      double num1 = rectangle.calc();
      double num2 = rectangle.cald();
      double num3 = rectangle.cale();
      double num4 = rectangle.calf();
      return this.MoveTo(Matrix3x2Factory.avnt(num1, num4), true, startIsStrokableSegmentStart).LineTo(Matrix3x2Factory.avnt(num3, num4), true, false).LineTo(Matrix3x2Factory.avnt(num3, num2), true, false).LineTo(Matrix3x2Factory.avnt(num1, num2), true, false);
    }

    /// <summary>
    /// Must be called before any figure is added, since Build leaves the list null.
    /// </summary>
    public void Reset() => this.figures = new List<PathSegment>();

    /// <summary>
    /// Maps Nonzero to nonzero winding and every other rule to even-odd, then resets the state: the
    /// next build defaults to even-odd unless SetFillRule is called again.
    /// </summary>
    public List<PathSegment> Build(out FillMode fillRule)
    {
      fillRule = this.fillRule == PathFillRule.Nonzero ? FillMode.NonzeroWindingNumber : FillMode.EvenOdd;
      List<PathSegment> result = this.figures;
      this.fillRule = PathFillRule.EvenOdd;
      this.ashl = new Vector2();
      this.currentFigure = null;
      this.figures = null;
      return result;
    }
  }
}
