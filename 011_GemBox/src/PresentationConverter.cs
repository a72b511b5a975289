/*
 * Translates GemBox.Presentation formatting objects into the renderer's layout and paint types:
 * slide size into a page setup, paragraph and text-box formats into layout settings, and fills,
 * lines and arrows into paints and strokes. Lengths are converted to points throughout, and enum
 * values are either mapped one to one or folded onto the nearest renderer value, with a default
 * for unmatched cases. Fill conversion is the central path: solid, gradient, pattern and picture
 * fills each become a BackgroundType, and line conversion reuses it for the stroke paint. Picture
 * fills register their encoded image sources in the ConversionContext's picture store, and kerning
 * feature sets are cached in the context per flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using GemBox.Presentation;

internal static partial class PresentationConverter
{
	/// <summary>
	/// Builds the page setup for a slide; ConvertFillWithBounds later reads ScaleX and ScaleY back
	/// as the page rectangle, so both hold the slide size in points.
	/// </summary>
	public static RenderState CreatePageSetup(SlideSize slideSize)
	{
	    var sectionProperties = new RenderState();
	    sectionProperties.SetScaleX(slideSize.Width.To(LengthUnit.Point));
	    sectionProperties.SetScaleY(slideSize.Height.To(LengthUnit.Point));
	    // IsFrozen is true only for landscape slides.
	    sectionProperties.SetIsFrozen(slideSize.Orientation == Orientation.Landscape);
	    sectionProperties.SetBrush(
	        SectionStartType.BreakNextPage);

	    return sectionProperties;
	}

	/// <summary>
	/// Builds paragraph layout properties in points; scaleX lowers percentage line spacing and
	/// scaleY is passed on to the character conversion.
	/// </summary>
	public static FontFace ConvertParagraph(
	    TextParagraphFormat paragraphFormat,
	    FontFallbackResolver fontResolver, IDictionary<Paint2, Paint2> fontNameMap, ConversionContext context,
	    double scaleX, double scaleY)
	{
	    var paraTextFormat = paragraphFormat.Character;

	    // IndentationSpecial is the first-line offset relative to IndentationBeforeText; a
	    // negative value is a hanging indent.
	    double indent = paragraphFormat.IndentationSpecial.To(LengthUnit.Point);
	    double indentBeforeText = paragraphFormat.IndentationBeforeText.To(LengthUnit.Point);

	    // Check whether indentation results in negative margin.
	    if (indent < 0)
	    {
	        // Calculate the indentation of the first line from the left page edge.
	        var indentFirst = indentBeforeText + indent;

	        // PowerPoint lets you define such indentation,
	        if (indentFirst < 0)
	        {
	            // calculate the maximum indentation of the first line,
	            indent = -indentBeforeText;
	            // Example: before-text 10 and special -20 give a first line at -10, so the special
	            // indent becomes -10 and the left indent becomes 0, putting the first line at the
	            // left edge.
	            indentBeforeText = 0;
	        }
	        else
	        {
	            // calculate the maximum indentation of other lines.
	            indentBeforeText = indentFirst;
	        }
	    }

	    var paragraphProperties = new FontFace();
	    // Alignments other than left, center and right become Justify.
	    paragraphProperties.SetAlignment(ConvertAlignment(paragraphFormat.Alignment));
	    paragraphProperties.SetCharacterFormat(ConvertCharacter(paraTextFormat,
	        fontResolver, fontNameMap, context, scaleY));
	    paragraphProperties.SetFirstLineIndent(indent);
	    paragraphProperties.SetLeftIndent(indentBeforeText);
	    paragraphProperties.SetRightIndent(
	        paragraphFormat.GetIndentationAfterText().To(LengthUnit.Point));
	    paragraphProperties.SetLineSpacingRule(
	        paragraphFormat.SpacingLine.IsPercent ? CountConstraint.Percentual : CountConstraint.Points);
	    // Percentage spacing is reduced by scaleX, with NaN treated as no reduction; for example,
	    // a percent of 1.2 with scaleX 0.1 gives 1.2 × 0.9 = 1.08. Absolute spacing is converted
	    // to points.
	    paragraphProperties.SetLineSpacing(
	        paragraphFormat.SpacingLine.IsPercent
	            ? paragraphFormat.SpacingLine.Percent * (1 - (Double.IsNaN(scaleX) ? 0 : scaleX))
	            : paragraphFormat.SpacingLine.Value.To(LengthUnit.Point));
	    // Ignore paragraphFormat.SpacingBefore.IsPercent, paragraphFormat.SpacingAfter.IsPercent.
	    paragraphProperties.SetSpaceBefore(
	        paragraphFormat.SpacingBefore.IsPercent ? 0 : paragraphFormat.SpacingBefore.Value.To(LengthUnit.Point));
	    paragraphProperties.SetSpaceAfter(
	        paragraphFormat.SpacingAfter.IsPercent ? 0 : paragraphFormat.SpacingAfter.Value.To(LengthUnit.Point));
	    // Null is passed when the paragraph has no tab stops.
	    paragraphProperties.SetTabStops(
	        ConvertTabStops(paragraphFormat.Tabs));
	    paragraphProperties.SetRightToLeft(paragraphFormat.RightToLeft);

	    return paragraphProperties;
	}

	/// <summary>
	/// Returns the OpenType feature set for the kerning flag and caches it in the context, so each
	/// flag value builds its set once per context.
	/// </summary>
	private static FontFeatureSet GetFontFeatures(bool kerning, ConversionContext context)
	{
	    // No kerning means no features, so the empty set is returned without touching the cache.
	    if (!kerning)
	        return FontFeatureSet.Empty;

	    if (!context.GetLayoutsByFlag().TryGetValue(kerning, out var textFeature))
	    {
	        // The list comes from the context and is shared, so its contents are copied into the
	        // array before it is cleared for the next caller.
	        var openTypeFeatures = context.GetPendingFrames();
	        if (kerning)
	            openTypeFeatures.Add(new FontFeature(OpenTypeFeature.Kerning));

	        textFeature = new FontFeatureSet(openTypeFeatures.ToArray());
	        context.GetLayoutsByFlag().Add(kerning, textFeature);
	        // Clearing after the copy leaves the shared list empty; otherwise the next cache miss
	        // would inherit these features.
	        openTypeFeatures.Clear();
	    }
	    return textFeature;
	}

	/// <summary>
	/// Converts character formatting for a given script and character; color, size and font set are
	/// passed as defaults, leaving ConvertCharacterCore to take them from textFormat.
	/// </summary>
	public static Paint2 ConvertCharacterWithScript(
	    TextCharacterFormat textFormat, ScriptCategory script, char character,
	    FontFallbackResolver fontResolver, IDictionary<Paint2, Paint2> fontNameMap,
	    ConversionContext context, double scale)
	{
	    return ConvertCharacterCore(textFormat, default(Color), default(Length), default(FontSet),
	        script, character, fontResolver, fontNameMap, context, scale);
	}

	/// <summary>
	/// Uses Latin script and a space character when no actual character is known, as at paragraph
	/// level.
	/// </summary>
	public static Paint2 ConvertCharacter(
	    TextCharacterFormat textFormat, FontFallbackResolver fontResolver,
	    IDictionary<Paint2, Paint2> fontNameMap, ConversionContext context, double scale)
	{
	    return ConvertCharacterWithScript(textFormat, ScriptCategory.Latin,
	        ' ', fontResolver, fontNameMap, context, scale);
	}

	/// <summary>
	/// Maps a text box's autofit, margins, direction, wrapping, vertical anchor and columns onto
	/// render options.
	/// </summary>
	public static RenderOptions ConvertTextBox(TextBoxFormat textBoxFormat)
	{
	    var textLayoutMode = new RenderOptions();
	    // IsVisible is set only for resize-shape-to-fit-text autofit.
	    textLayoutMode.SetIsVisible(
	        textBoxFormat.AutoFit == TextAutoFit.ResizeShapeToFitText);
	    // IsHighlighted is set for shrink-on-overflow only when the format has no font scale.
	    textLayoutMode.SetIsHighlighted(textBoxFormat.AutoFit ==
	                                    TextAutoFit.ShrinkTextOnOverflow &&
	                                    !textBoxFormat.HasFontScale());
	    textLayoutMode.SetOffset(
	        new GridMetrics(textBoxFormat.InternalMarginLeft.To(LengthUnit.Point),
	        textBoxFormat.InternalMarginTop.To(LengthUnit.Point),
	        textBoxFormat.InternalMarginRight.To(LengthUnit.Point),
	        textBoxFormat.InternalMarginBottom.To(LengthUnit.Point)));
	    textLayoutMode.SetFillBrush(
	        ConvertTextDirection(textBoxFormat.TextDirection));
	    // HasShadow follows the wrap flag and IsCollapsed is its inverse, so exactly one of the
	    // two is true.
	    textLayoutMode.SetHasShadow(textBoxFormat.WrapText);
	    textLayoutMode.SetIsCollapsed(
	        !textBoxFormat.WrapText);
	    textLayoutMode.SetTransform(
	        ConvertVerticalAlignment(textBoxFormat.VerticalAlignment));

	    // IsEnabled is always false and IsRotated always true here, whatever the text box format
	    // says.
	    textLayoutMode.SetIsEnabled(
	        false);
	    textLayoutMode.SetLineWidth(
	        textBoxFormat.ColumnNumber);
	    textLayoutMode.SetScale(
	        (double) textBoxFormat.ColumnSpacing);

	    textLayoutMode.SetIsRotated(true);

	    return textLayoutMode;
	}

	/// <summary>
	/// Returns null instead of an empty list when there are no tab stops; callers must allow null.
	/// </summary>
	private static DecimalItemList ConvertTabStops(TabStopCollection tabStops)
	{
	    if (tabStops.Count == 0)
	        return null;

	    var layoutTabStops = new DecimalItemList();
	    foreach (var tabStop in tabStops)
	    {
	        layoutTabStops.Add(
	            ConvertTabStop(tabStop));
	    }

	    return layoutTabStops;
	}

	/// <summary>
	/// The position is converted to points, and every stop gets the Spaces leader style.
	/// </summary>
	private static TabStopItem ConvertTabStop(TabStop tabStop)
	{
	    return new TabStopItem(
	        tabStop.Position.To(LengthUnit.Point),
	        ConvertTabAlignment(tabStop.Alignment),
	        DashStyle2.Spaces);
	}

	/// <summary>
	/// Converts a fill into a paint; autoColor is used only when the fill type is not one of those
	/// listed, and a default Color there gives an empty paint.
	/// </summary>
	private static BackgroundType ConvertFill(FillFormat fillFormat, Color autoColor,
	                                          ConversionContext context)
	{
	    switch (fillFormat.FillType)
	    {
	        case FillFormatType.Solid:
	            return ConvertColor(
	                ((SolidFillFormat) fillFormat).Color);

	        case FillFormatType.None:
	            return BackgroundType.Empty;

	        case FillFormatType.Gradient:
	        {
	            // A gradient without format data, with fewer than two stops, or with an unlisted
	            // gradient type yields an empty paint.
	            var gradientFillFormatData = fillFormat.GetFormatData() as GemBox.DrawingML.GradientFillFormatData;
	            if (gradientFillFormatData is null)
	                return BackgroundType.Empty;

	            var gradientStops = gradientFillFormatData.Stops;
	            if (gradientStops is null || gradientStops.Count < 2)
	                return BackgroundType.Empty;

	            Transform2 gradient = null;
	            switch (gradientFillFormatData.GradientType)
	            {
	                case GradientType.Linear:
	                    // Angle is read as a fraction of a full turn and multiplied by 2π; when it
	                    // is missing, 1/8 gives π/4 radians. Scaled defaults to false and
	                    // RotateWithShape to true.
	                    var angle = (gradientFillFormatData.Angle ?? 1 / 8d) * 2 * Math.PI;
	                    var scaled = gradientFillFormatData.Scaled ?? false;
	                    var rotateWithShape = gradientFillFormatData.RotateWithShape ?? true;

	                    gradient = new RotationTransform(angle, scaled, rotateWithShape);
	                    break;

	                case GradientType.Rectangular:
	                case GradientType.Circular:
	                case GradientType.Shape:
	                    // Missing fill or tile rectangles fall back to their default value before
	                    // they are turned into paddings.
	                    var fillRectangle = gradientFillFormatData.FillRectangle.GetValueOrDefault().ToPadding();
	                    var tileRectangle = gradientFillFormatData.TileRectangle.GetValueOrDefault().ToPadding();
	                    rotateWithShape = gradientFillFormatData.RotateWithShape ?? true;

	                    gradient = new PathGradientShading(fillRectangle, tileRectangle, rotateWithShape);
	                    break;
	            }

	            if (gradient is null)
	                return BackgroundType.Empty;

	            // Each stop keeps its position, and its color is combined with the fill's overall
	            // transparency.
	            var gradientPaintStops = new ColorStop[gradientStops.Count];
	            for (var i = 0; i < gradientPaintStops.Length; i++)
	            {
	                var gradientStop = gradientStops[i];

	                gradientPaintStops[i] = new ColorStop(
	                    ConvertColor(new Color(gradientStop.GetColor(), fillFormat.FillTransparency)),
	                    gradientStop.GetPosition());
	            }

	            return new BackgroundType(new GradientBrush(gradientPaintStops,
	                gradient, SpreadMode2.Pad, true));
	        }

	        case FillFormatType.Pattern:
	        {
	            var patternFormat = (PatternFillFormat) fillFormat;
	            var bgColor = ConvertColor(patternFormat.BackgroundColor);
	            var fgColor = ConvertColor(patternFormat.ForegroundColor);

	            switch (patternFormat.PatternType)
	            {
	                // Nil gives transparent, Clear gives the background color only, and Solid
	                // gives the foreground color only; other pattern types draw the mask bitmap.
	                case PatternFillType.Nil:
	                    return NamedColors.Transparent;

	                case PatternFillType.Clear:
	                    return bgColor;

	                case PatternFillType.Solid:
	                    return fgColor;

	                default:
	                    var pattern = patternFormat.PatternMask;
	                    // Without a mask, only the background color is used.
	                    if (pattern is null)
	                        return bgColor;

	                    // The numeric pattern type is passed twice to the PatternBitmap
	                    // constructor along with the mask and both colors.
	                    var patternKey = (int) patternFormat.PatternType;
	                    var patternPaintPattern = new PatternBitmap(
	                        patternKey,
	                        patternKey, pattern, fgColor, bgColor);

	                    // The bitmap is placed with an identity matrix and bounds equal to its own
	                    // pixel size.
	                    return new BackgroundType(new ImageKey(patternPaintPattern,
	                        new PatternTransform(AxisDirection.None, Bounds3.Empty,
	                            new Bounds3(0, 0, patternPaintPattern.GetWidth(), patternPaintPattern.GetHeight()),
	                            default(BoundsContext), Matrix3x2.Identity)));
	            }
	        }

	        case FillFormatType.Picture:
	        {
	            // Picture fills without format data or picture content become an empty paint.
	            if (!(fillFormat.GetFormatData() is GemBox.DrawingML.PictureFillFormatData pictureFillFormatData) ||
	                pictureFillFormatData.PictureContent is null)
	                return BackgroundType.Empty;

	            // SVG is not allowed here, and the PNG alternate stream is Stream.Null.
	            var imageSource = CreateImageSource(
	                pictureFillFormatData, false, Stream.Null, context, null, out var usesPng);
	            // If the image source reports a PNG fallback, the fill is dropped.
	            if (usesPng)
	                return BackgroundType.Empty;

	            SeriesValueBase fillSource;
	            // Because the lifted ! keeps null, a missing TileAsTexture becomes null and then
	            // true, so stretch is chosen when tiling is false or not set.
	            if (!pictureFillFormatData.TileAsTexture ?? true)
	            {
	                // Missing stretch insets default to 0, filling the whole shape.
	                var croppingRectangle = new Padding(
	                    pictureFillFormatData.StretchLeft ?? 0,
	                    pictureFillFormatData.StretchTop ?? 0,
	                    pictureFillFormatData.StretchRight ?? 0,
	                    pictureFillFormatData.StretchBottom ?? 0);

	                var rotateWithShape = pictureFillFormatData.RotateWithShape ?? true;
	                fillSource = new StretchedFill(
	                    croppingRectangle, rotateWithShape);
	            }
	            else
	            {
	                // Tiling defaults: no mirroring, scale 1 on both axes, top-left alignment and
	                // zero offset.
	                var mirrorType = pictureFillFormatData.TilingMirrorType ?? OverflowDirection.None;
	                var scaleFactor = Matrix3x2Factory.CreateVector(
	                    pictureFillFormatData.TilingScaleX ?? 1,
	                    pictureFillFormatData.TilingScaleY ?? 1);
	                Vector2 conditionalDirection;
	                // If the alignment cannot be resolved, the direction vector stays zero.
	                if (!ImageFormats.TryGetAlignment(
	                    pictureFillFormatData.TilingAlignment ?? AnchorPosition.TopLeft,
	                    out var direction0, out var direction1))
	                {
	                    conditionalDirection = default(Vector2);
	                }
	                else
	                {
	                    conditionalDirection = new Vector2(direction0, direction1);
	                }

	                var offset = Matrix3x2Factory.CreateVector(
	                    pictureFillFormatData.TilingOffsetX ?? 0,
	                    pictureFillFormatData.TilingOffsetY ?? 0);
	                var rotateWithShape = pictureFillFormatData.RotateWithShape ?? true;

	                fillSource = new TiledFill(
	                    (AxisDirection) mirrorType, scaleFactor, conditionalDirection, offset, rotateWithShape);
	            }

	            // The picture's alpha is applied to the whole paint, defaulting to 1 (opaque) when
	            // absent.
	            return new BackgroundType(new ImageKey(
	                imageSource, fillSource)).WithAlpha(
	                    pictureFillFormatData.PictureContent.GetAlpha() ??
	                    1);
	        }

	        default:
	            return ConvertColor(autoColor);
	    }
	}

	/// <summary>
	/// Opens the picture part as a stream and builds an image source for it. With allowSvg set, it
	/// converts SVG content or switches to the alternate PNG stream. Only the encoded-image path
	/// registers its result in the context's picture store.
	/// </summary>
	private static DrawableSource CreateImageSource(
	    GemBox.DrawingML.PictureFillFormatData pictureFillFormatData,
	    bool allowSvg, Stream alternateStream, ConversionContext context,
	    ContentSource contentSource, out bool usesPngFallback)
	{
	    usesPngFallback = false;

	    var imageStream = ImageFormats.OpenStreamWithFormat(
	        pictureFillFormatData.PictureContent.GetContentPart(),
	        out var imageFormat);

	    if (allowSvg)
	    {
	        // When conversion succeeds with a fallback, the stream now holds PNG data and is
	        // rewound so decoding starts at its first byte.
	        if (Blitter.TryConvertSvg(imageStream, ref imageStream, imageFormat, out var svgFallback))
	        {
	            if (svgFallback)
	            {
	                imageFormat = ImageFormat3.Png;
	                imageStream.Seek(0, SeekOrigin.Begin);
	            }
	        }
	        else
	        {
	            // When conversion fails, the alternate stream is used as PNG and the caller is
	            // told through usesPngFallback.
	            usesPngFallback = true;
	            imageFormat = ImageFormat3.Png;
	            imageStream = alternateStream;
	        }
	    }

	    // A stream still in SVG format is wrapped as an SVG 1.1 pattern source, cropped by the
	    // source rectangle, and is not registered in the picture store.
	    if (imageFormat == ImageFormat3.Svg)
	        return new External.Svg.SvgPatternSource(pictureFillFormatData, imageStream, pictureFillFormatData.SourceRectangle.GetValueOrDefault().ToPadding(), contentSource, External.Svg.SvgVersion.Svg11);

	    // The content part is read a second time here; the stream and format come from the steps
	    // above, and the source rectangle crops the image.
	    var patternSource = new EncodedImageSource(pictureFillFormatData,
	        pictureFillFormatData.PictureContent.GetContentPart(), imageFormat, imageStream,
	        pictureFillFormatData.SourceRectangle.GetValueOrDefault().ToPadding(),
	        0);

	    context.GetPictureStore().Register(patternSource);

	    return patternSource;
	}

	/// <summary>
	/// Converts a fill with no auto color, so unlisted fill types give an empty paint.
	/// </summary>
	public static BackgroundType ConvertFill(FillFormat fillFormat, ConversionContext context)
	{
	    return ConvertFill(fillFormat, default(Color), context);
	}

	/// <summary>
	/// Converts a fill and maps it onto the full page rectangle, from (0,0) to the slide width and
	/// height in points stored by CreatePageSetup.
	/// </summary>
	public static BackgroundType ConvertFillWithBounds(FillFormat fillFormat,
	    RenderState pageSetup, ConversionContext context)
	{
	    var fill = ConvertFill(fillFormat, context);
	    // Empty fills skip the transform, since there is nothing to place.
	    if (!fill.IsEmpty())
	    {
	        var bounds = new Bounds3(0, 0,
	            pageSetup.GetScaleX(),
	            pageSetup.GetScaleY());
	        var transformPaintShader = new ClipRect(in bounds);
	        PaintMapper.ApplyTransform(ref fill, ref transformPaintShader,
	            BoundsContext.Absolute);
	    }

	    return fill;
	}

	/// <summary>
	/// A color with no definition means no color and gives an empty paint; otherwise its ARGB
	/// channels are copied.
	/// </summary>
	private static BackgroundType ConvertColor(Color color)
	{
	    if (color.Definition is null)
	        return BackgroundType.Empty;

	    return new BackgroundType(color.A, color.R, color.G, color.B);
	}

	/// <summary>
	/// Builds a stroke from a line format; a zero width or a None fill gives the default Bounds,
	/// meaning no stroke.
	/// </summary>
	public static Bounds ConvertLine(LineFormat lineFormat, ConversionContext context)
	{
	    if (lineFormat.Width == (Length) 0d || lineFormat.Fill.FillType == FillFormatType.None)
	        return default(Bounds);

	    var cap = ConvertLineCap(lineFormat.CapType);
	    var join = lineFormat.JoinType;
	    var miterLimit = lineFormat.GetMiterLimit();
	    var dashType = lineFormat.DashType;

	    // The miter limit is used only for miter joins and when it is a number; in all other cases
	    // 10 is used. The dash vector is looked up by dash type, and a custom pattern is supplied
	    // only for Custom dashes.
	    return new Bounds(
	        ConvertFill(lineFormat.Fill, context),
	        lineFormat.Width.To(LengthUnit.Point),
	        cap,
	        ConvertLineJoin(join),
	        join == LineJoinType.Miter && !Double.IsNaN(miterLimit) ? miterLimit : 10,
	        TableLookup.GetVector(
	            (int) dashType,
	            dashType == LineDashType.Custom ? GetDashPattern(lineFormat.GetCustomDash()) : null, cap));
	}

	/// <summary>
	/// Interleaves dash and gap lengths: two stops (d0, s0) and (d1, s1) give [d0, s0, d1, s1].
	/// </summary>
	private static double[] GetDashPattern(CustomDashSource customDash)
	{
	    var dashStops = customDash.GetStops();
	    var dashes = new double[dashStops.Count * 2];

	    for (var i = 0; i < dashStops.Count; i++)
	    {
	        var dashStop = dashStops[i];
	        var index = i * 2;

	        dashes[index] = dashStop.GetDashLength();
	        dashes[index + 1] = dashStop.GetSpaceLength();
	    }

	    return dashes;
	}

	private static TextAlignment2 ConvertAlignment(HorizontalAlignment a)
	{
	    switch (a)
	    {
	        case HorizontalAlignment.Left:
	            return TextAlignment2.Left;

	        case HorizontalAlignment.Center:
	            return TextAlignment2.Center;

	        case HorizontalAlignment.Right:
	            return TextAlignment2.Right;

	        default:
	            return TextAlignment2.Justify;
	    }
	}

	private static TabAlignment ConvertTabAlignment(TabStopAlignment a)
	{
	    switch (a)
	    {
	        case TabStopAlignment.Center:
	            return TabAlignment.Center;

	        case TabStopAlignment.Decimal:
	            return TabAlignment.Decimal;

	        case TabStopAlignment.Right:
	            return TabAlignment.Right;

	        default: // case TabStopAlignment.Left:
	            return TabAlignment.Left;
	    }
	}

	/// <summary>
	/// Heavy, wavy and long variants are folded onto the base renderer style, since they have no
	/// renderer equivalent; unlisted values give None.
	/// </summary>
	private static UnderlineStyle2 ConvertUnderline(UnderlineStyle underlineStyle)
	{
	    switch (underlineStyle)
	    {
	        case UnderlineStyle.Single:
	        case UnderlineStyle.Heavy:
	        case UnderlineStyle.Wavy:
	        case UnderlineStyle.WavyHeavy:
	            return UnderlineStyle2.Single;

	        case UnderlineStyle.Double:
	        case UnderlineStyle.WavyDouble:
	            return UnderlineStyle2.Double;

	        case UnderlineStyle.Dash:
	        case UnderlineStyle.DashHeavy:
	        case UnderlineStyle.DashLong:
	        case UnderlineStyle.DashLongHeavy:
	            return UnderlineStyle2.Dash;

	        case UnderlineStyle.Dotted:
	        case UnderlineStyle.DottedHeavy:
	            return UnderlineStyle2.Dotted;

	        case UnderlineStyle.DotDash:
	        case UnderlineStyle.DotDashHeavy:
	            return UnderlineStyle2.DotDash;

	        case UnderlineStyle.DotDotDash:
	        case UnderlineStyle.DotDotDashHeavy:
	            return UnderlineStyle2.DotDotDash;

	        case UnderlineStyle.Words:
	            return UnderlineStyle2.Words;

	        case UnderlineStyle.None:
	        default:
	            return UnderlineStyle2.None;
	    }
	}

	/// <summary>
	/// Join types other than the three listed throw InvalidOperationException.
	/// </summary>
	private static LineJoin ConvertLineJoin(LineJoinType a)
	{
	    switch (a)
	    {
	        case LineJoinType.Bevel:
	            return LineJoin.Bevel;

	        case LineJoinType.Miter:
	            return LineJoin.Miter;

	        case LineJoinType.Round:
	            return LineJoin.Round;
	    }

	    throw new InvalidOperationException();
	}

	/// <summary>
	/// Cap types other than the three listed throw InvalidOperationException.
	/// </summary>
	private static LineCap ConvertLineCap(LineCapType a)
	{
	    switch (a)
	    {
	        case LineCapType.Flat:
	            return LineCap.Flat;

	        case LineCapType.Round:
	            return LineCap.Round;

	        case LineCapType.Square:
	            return LineCap.Square;
	    }

	    throw new InvalidOperationException();
	}

	/// <summary>
	/// Horizontal maps to left-to-right and Rotate270 to bottom-to-top; every other direction
	/// becomes top-to-bottom.
	/// </summary>
	public static Brush4 ConvertTextDirection(TextDirection d)
	{
	    switch (d)
	    {
	        case TextDirection.Horizontal:
	            return Brush4.LeftToRight;

	        case TextDirection.Rotate270:
	            return Brush4.BottomToTop;
	    }

	    return Brush4.TopToBottom;
	}

	/// <summary>
	/// Alignments other than top and bottom become Center.
	/// </summary>
	public static VerticalAlignment2 ConvertVerticalAlignment(VerticalAlignment a)
	{
	    switch (a)
	    {
	        case VerticalAlignment.Top:
	            return VerticalAlignment2.Top;

	        case VerticalAlignment.Bottom:
	            return VerticalAlignment2.Bottom;

	        default:
	            return VerticalAlignment2.Center;
	    }
	}

	/// <summary>
	/// Picks the font for the script, falling back to the Latin font and then to a FontSet built
	/// from a string-table entry, so the result is never null.
	/// </summary>
	private static FontSet GetFont(TextCharacterFormat textFormat, ScriptCategory script)
	{
	    switch (script)
	    {
	        case ScriptCategory.EastAsian:
	            return textFormat.GetEastAsianFont() ?? textFormat.GetLatinFont() ??
	                   new FontSet(StringTable.GetString(-1060876420));

	        case ScriptCategory.ComplexScript:
	            return textFormat.GetComplexScriptFont() ?? textFormat.GetLatinFont() ??
	                   new FontSet(StringTable.GetString(-1060876420));

	        case ScriptCategory.Symbol:
	            return textFormat.GetSymbolFont() ?? textFormat.GetLatinFont() ??
	                   new FontSet(StringTable.GetString(-1060876420));

	        default:
	            return textFormat.GetLatinFont() ??
	                   new FontSet(StringTable.GetString(-1060876420));
	    }
	}

	/// <summary>
	/// East Asian is checked first, then private-use characters count as Symbol; all others are
	/// Latin, so ComplexScript is never returned here.
	/// </summary>
	public static ScriptCategory GetCharacterScript(char character)
	{
	    if (TextRun2.IsEastAsian(character.ToString(), 0))
	        return ScriptCategory.EastAsian;

	    if (Char.GetUnicodeCategory(character) == UnicodeCategory.PrivateUse)
	        return ScriptCategory.Symbol;

	    return ScriptCategory.Latin;
	}

	/// <summary>
	/// Formats the message with the invariant culture, using the value's text and its type name.
	/// </summary>
	private static NotSupportedException CreateNotSupportedException(object o)
	{
	    return new NotSupportedException(
	        String.Format(CultureInfo.InvariantCulture, StringTable.GetString(-1061151041),
	            o.ToString(), o.GetType().Name));
	}

	/// <summary>
	/// Returns null when there is no arrowhead. Both sides scale with the outline width, counted as
	/// at least 2; for example, width 1 with Size5 gives 2 × 3 = 6 for both, and Size3 gives width
	/// 2 × 5 = 10 and length 2 × 2 = 4.
	/// </summary>
	public static LineEnding ConvertArrow(GeometryShape shapeData, LineArrow arrow)
	{
	    if (arrow.ArrowType == LineArrowType.None)
	        return null;

	    var headEnd = new LineEnding();
	    headEnd.SetWidth(
	        Math.Max((double) shapeData.Format.Outline.Width, 2) * GetArrowWidthFactor(arrow.Size));
	    headEnd.SetLength(
	        Math.Max((double) shapeData.Format.Outline.Width, 2) * GetArrowLengthFactor(arrow.Size));
	    headEnd.SetShape(
	        ConvertArrowType(arrow.ArrowType));

	    return headEnd;
	}

	/// <summary>
	/// The width factor depends on the position within each group of three sizes (2, 3 or 5), and
	/// unknown sizes give 0.
	/// </summary>
	private static double GetArrowWidthFactor(LineArrowSize size)
	{
	    switch (size)
	    {
	        case LineArrowSize.Size1:
	        case LineArrowSize.Size4:
	        case LineArrowSize.Size7:
	            return 2;

	        case LineArrowSize.Size2:
	        case LineArrowSize.Size5:
	        case LineArrowSize.Size8:
	            return 3;

	        case LineArrowSize.Size3:
	        case LineArrowSize.Size6:
	        case LineArrowSize.Size9:
	            return 5;

	        default:
	            return 0;
	    }
	}

	/// <summary>
	/// The length factor depends on which group of three the size falls in (2, 3 or 5), and unknown
	/// sizes give 0.
	/// </summary>
	private static double GetArrowLengthFactor(LineArrowSize size)
	{
	    switch (size)
	    {
	        case LineArrowSize.Size1:
	        case LineArrowSize.Size2:
	        case LineArrowSize.Size3:
	            return 2;

	        case LineArrowSize.Size4:
	        case LineArrowSize.Size5:
	        case LineArrowSize.Size6:
	            return 3;

	        case LineArrowSize.Size7:
	        case LineArrowSize.Size8:
	        case LineArrowSize.Size9:
	            return 5;

	        default:
	            return 0;
	    }
	}

	/// <summary>
	/// Arrow types not listed, including None, throw NotSupportedException; ConvertArrow returns
	/// before None reaches this point.
	/// </summary>
	private static ArrowShape ConvertArrowType(LineArrowType type)
	{
	    switch (type)
	    {
	        case LineArrowType.OpenArrow:
	            return ArrowShape.Arrow;

	        case LineArrowType.Arrow:
	            return ArrowShape.Triangle;

	        case LineArrowType.DiamondArrow:
	            return ArrowShape.Diamond;

	        case LineArrowType.OvalArrow:
	            return ArrowShape.Oval;

	        case LineArrowType.StealthArrow:
	            return ArrowShape.Stealth;

	        default:
	            throw CreateNotSupportedException(type);
	    }
	}
}
