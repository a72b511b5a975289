/*
 * Parses XML elements into presentation model objects: color, font and format schemes, fills, line
 * styles, colors with their transforms, geometry paths, paragraph levels, tab stops, bullets and
 * media links. An instance walks a scheme container through ProcessChildren and passes each parsed
 * piece to the object returned by the subclass's GetWriter; fill and line styles are also passed
 * through the owner's renderer. Most work happens in static helpers. They match child elements or
 * unprefixed attributes by local name against string-table entries, and most of them skip children
 * whose prefix IsDrawingElement rejects. Numbers are parsed through XmlConvert-based helpers.
 * Unmatched children are ignored, and several readers return null or a shared empty value when
 * nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.DrawingML;
using GemBox.Presentation;
using GemBox.Presentation.Media;

internal abstract partial class HeaderFooterReader : ReaderBase
{
    /// <summary>
    /// Counts ApplyGeometry calls across every reader instance, because the field is static and
    /// nothing here resets it.
    /// </summary>
    private static int geometryReadCount;

    /// <summary>
    /// Built once per process from the image and text source values; GetContentSources combines
    /// this same set with an empty extra list.
    /// </summary>
    private static readonly ContentSourceSet contentSources =
        ContentSourceSet.Create(
            new IEnumerable<string>[]
            {
                ImageSources.Values,
                TextSources.Values,
            });

    #region Protected

    /// <summary>
    /// Target of every parsed scheme value. Each setter call below fetches it again instead of
    /// caching it.
    /// </summary>
    protected abstract CloneableBase2 GetWriter();

    protected HeaderFooterReader(PresentationWriter a, NodeItem b)
        : base(a, b)
    {
    }

    #endregion

    #region Methods (protected)

    /// <summary>
    /// Always reports this reader's shape as a leaf, regardless of the node it wraps.
    /// </summary>
    protected override bool IsLeafShape()
    {
        return true;
    }

    /// <summary>
    /// Sealed, so subclasses cannot add content sources; combining with an empty array adds nothing
    /// to the shared static set.
    /// </summary>
    protected sealed override ContentSourceSet GetContentSources()
    {
        return ContentSourceSet.Combine(
            contentSources,
            Array.Empty<IEnumerable<string>>());
    }

    /// <summary>
    /// Entry point for a scheme container. Each drawing-prefixed child is routed by local name to
    /// the color, font or format scheme reader, in document order, and unknown children are
    /// skipped.
    /// </summary>
    protected void ProcessChildren(XmlElementNode a)
    {
        foreach (var b in a)
        {
            if (IsDrawingElement(b))
            {
                var c = b.GetQualifiedName().GetName();

                if (c == StringTable.GetString(-1060856244))
                {
                    ReadColorScheme(b);
                }
                else if (c == StringTable.GetString(-1060856123))
                {
                    ReadFontScheme(b);
                }
                else if (c == StringTable.GetString(-1060856075))
                {
                    ReadFormatScheme(b);
                }
            }
        }
    }

    #endregion

    #region Methods (private)

    /// <summary>
    /// Passes the scheme name attribute to the writer first, then sends all colors at once as an
    /// array in child order.
    /// </summary>
    private void ReadColorScheme(XmlElementNode a)
    {
        GetWriter()
            .SetColorSchemeName(a[StringTable.GetString(-1060723753)]);

        var b = new List<ColorBase>();

        // Unlike most loops here, children are not filtered by prefix, so any child in which
        // ReadColor finds no color element adds a null entry.
        foreach (var c in a)
        {
            b.Add(
                ReadColor(c));
        }

        GetWriter()
            .SetColorSchemeColors(b.ToArray());
    }

    /// <summary>
    /// The name is set before the children are read. A later child with the same name as an earlier
    /// one calls the major or minor font setter again with the new array.
    /// </summary>
    private void ReadFontScheme(XmlElementNode a)
    {
        GetWriter()
            .SetFontSchemeName(a[StringTable.GetString(-1060723753)]);

        foreach (var b in a)
        {
            if (IsDrawingElement(b))
            {
                var c = b.GetQualifiedName().GetName();

                if (c == StringTable.GetString(-1060856260))
                {
                    GetWriter()
                        .SetMajorFonts(
                            ReadFonts(b));
                }
                else if (c == StringTable.GetString(-1060856216))
                {
                    GetWriter()
                        .SetMinorFonts(
                            ReadFonts(b));
                }
            }
        }
    }

    /// <summary>
    /// The name attribute is found by scanning attributes and requiring a null prefix, so a
    /// prefixed attribute with the same local name is ignored.
    /// </summary>
    private void ReadFormatScheme(XmlElementNode a)
    {
        foreach (var b in a.GetAttributes())
        {
            if (b.GetQualifiedName().GetPrefix() == null)
            {
                if (b.GetQualifiedName().GetName() == StringTable.GetString(-1060723753))
                {
                    GetWriter()
                        .SetFormatSchemeName(b.GetValue());
                }
            }
        }

        // Two of the three matched names both go through ReadFillStyles and differ only in which
        // writer setter receives the array.
        foreach (var b in a)
        {
            if (IsDrawingElement(b))
            {
                var c = b.GetQualifiedName().GetName();

                if (c == StringTable.GetString(-1060937530))
                {
                    GetWriter()
                        .SetFillStyles(ReadFillStyles(b));
                }
                else if (c == StringTable.GetString(-1060937519))
                {
                    GetWriter()
                        .SetLineStyles(ReadLineStyles(b));
                }
                else if (c == StringTable.GetString(-1060937713))
                {
                    GetWriter()
                        .SetBackgroundFillStyles(ReadFillStyles(b));
                }
            }
        }
    }

    /// <summary>
    /// Children whose local name equals the excluded entry are skipped without any prefix check;
    /// every other child becomes a FontSet, in document order.
    /// </summary>
    private static FontSet[] ReadFonts(XmlElementNode a)
    {
        var b = new List<FontSet>();

        foreach (var c in a)
        {
            if (c.GetQualifiedName().GetName() != StringTable.GetString(-1060935485))
            {
                b.Add(
                    ReadFontFormat(c));
            }
        }

        return b.ToArray();
    }

    /// <summary>
    /// The owner must implement IRenderableSource or the cast throws InvalidCastException. Each
    /// parsed fill is replaced by the renderer's GetOrAdd result before it is stored, keeping child
    /// order.
    /// </summary>
    private FillFormat2[] ReadFillStyles(XmlElementNode a)
    {
        var b = new List<FillFormat2>();
        // Fetched once and reused for every child of this list.
        var c = ((IRenderableSource)GetOwner()).GetRenderer();

        foreach (var d in a)
        {
            b.Add(
                c.GetOrAdd(
                    ReadFillFormat(d, this)));
        }

        return b.ToArray();
    }

    /// <summary>
    /// Same pattern as ReadFillStyles: every child is parsed with ReadLineFormat and passed through
    /// the owner's renderer GetOrAdd, keeping child order.
    /// </summary>
    private LineFormatData[] ReadLineStyles(XmlElementNode a)
    {
        var b = new List<LineFormatData>();
        var c = ((IRenderableSource)GetOwner()).GetRenderer();

        foreach (var d in a)
        {
            b.Add(
                c.GetOrAdd(
                    ReadLineFormat(d)));
        }

        return b.ToArray();
    }

    #endregion

    #region Methods (public)

    /// <summary>
    /// Exposes the subclass writer through the base-class API; sealed so all subclasses answer the
    /// same way.
    /// </summary>
    public sealed override object GetWriterObject()
    {
        return GetWriter();
    }

    /// <summary>
    /// ReadGeometry fills six values from the element, with the third argument as reading context.
    /// They are then applied to the shape in a fixed order: id, layout, geometry type, geometry
    /// data, shape format (through FormatCacheHelper), and finally entry index.
    /// </summary>
    public static void ApplyGeometry(XmlElementNode a, GeometryShape b, ReaderBase c)
    {
        geometryReadCount++;
        ReadGeometry(
            a,
            c,
            out var d,
            out var e,
            out var f,
            out var g,
            out var h,
            out var i);

        b.SetShapeId(d);
        b.LayoutData = e;
        b.SetGeometryType(f);
        b.SetGeometryData(g);
        FormatCacheHelper.SetFormat<ShapeFormatData>(b, h);
        b.SetEntryIndex(i);
    }

    /// <summary>
    /// Convenience overload for callers that need only the layout; the second output of the
    /// two-argument overload is discarded.
    /// </summary>
    public static DrawingLayoutData ReadDrawingLayout(XmlElementNode a)
    {
        return ReadDrawingLayout(a, out _);
    }

    #endregion

    #region Methods (private static)

    /// <summary>
    /// Wraps whatever FontReader.Read returns for the element in a new tagged geometry object as
    /// its AdjustGeometry value.
    /// </summary>
    private static TaggedShapeGeometryData ReadTaggedGeometry(XmlElementNode a, GeometryReadContext b)
    {
        var c =
            FontReader.Read(
                a);

        return new TaggedShapeGeometryData
        {
            AdjustGeometry = c,
        };
    }

    /// <summary>
    /// Replays path commands into a builder in document order. Close-path children take no points,
    /// the other five recognised kinds read points through ReadPoints, and unrecognised children
    /// are skipped.
    /// </summary>
    private static Path2 ReadPath(XmlElementNode a)
    {
        var b = new Path2();
        var c = b.CreateBuilder();

        foreach (var d in a)
        {
            var e = d.GetQualifiedName().GetName();

            if (e == StringTable.GetString(-1060897538))
            {
                ReadArcTo(c, d);
            }
            else if (e == StringTable.GetString(-1060871967))
            {
                c.ClosePath();
            }
            else if (e == StringTable.GetString(-1060872048))
            {
                ReadCubicBezier(c, d);
            }
            else if (e == StringTable.GetString(-1060872035))
            {
                ReadLineTo(c, d);
            }
            else if (e == StringTable.GetString(-1060872009))
            {
                ReadMoveTo(c, d);
            }
            else if (e == StringTable.GetString(-1060897550))
            {
                ReadQuadraticBezier(c, d);
            }
        }

        // Runs once after every child has been replayed, before the path is returned.
        c.Complete();

        return b;
    }

    /// <summary>
    /// Uses the first three points from ReadPoints; more are ignored, and fewer make the array
    /// index throw IndexOutOfRangeException.
    /// </summary>
    private static void ReadCubicBezier(Path2.TextBodyBuilder a, XmlElementNode b)
    {
        var c =
            ReadPoints(b)
            .ToArray();

        a.CubicBezierTo(
            c[0],
            c[1],
            c[2]);
    }

    /// <summary>
    /// Only the first point is used; an element with no points throws IndexOutOfRangeException.
    /// </summary>
    private static void ReadLineTo(Path2.TextBodyBuilder a, XmlElementNode b)
    {
        var c =
            ReadPoints(b)
            .ToArray();

        a.LineTo(
            c[0]);
    }

    /// <summary>
    /// Same contract as ReadLineTo: the first point becomes the new start, and extra points are
    /// ignored.
    /// </summary>
    private static void ReadMoveTo(Path2.TextBodyBuilder a, XmlElementNode b)
    {
        var c =
            ReadPoints(b)
            .ToArray();

        a.MoveTo(
            c[0]);
    }

    /// <summary>
    /// Needs at least two points, taken in order as the control point and the end point.
    /// </summary>
    private static void ReadQuadraticBezier(Path2.TextBodyBuilder a, XmlElementNode b)
    {
        var c =
            ReadPoints(b)
            .ToArray();

        a.QuadraticBezierTo(
            c[0],
            c[1]);
    }

    /// <summary>
    /// Chooses the fill type from the element's own local name. Two names map to FillTypes members,
    /// four are parsed by dedicated readers, and any other name returns null. Only the picture
    /// reader receives the ReaderBase.
    /// </summary>
    public static FillFormat2 ReadFillFormat(XmlElementNode a, ReaderBase b)
    {
        var c = a.GetQualifiedName().GetName();

        if (c == StringTable.GetString(-1060869989))
        {
            return FillTypes.NoFill;
        }

        if (c == StringTable.GetString(-1060856791))
        {
            return ReadSolidFill(a);
        }

        if (c == StringTable.GetString(-1060859541))
        {
            return ReadGradientFill(a);
        }

        if (c == StringTable.GetString(-1060859469))
        {
            return ReadPictureFill(a, b);
        }

        if (c == StringTable.GetString(-1060859779))
        {
            return ReadPatternFill(a);
        }

        if (c == StringTable.GetString(-1060934902))
        {
            return FillTypes.GroupFill;
        }

        return null;
    }

    /// <summary>
    /// Color comes from the first recognised color child, so a fill with none gets a null Color.
    /// </summary>
    private static SolidFillFormatData ReadSolidFill(XmlElementNode a)
    {
        return new SolidFillFormatData
        {
            Color = ReadColor(a),
        };
    }

    /// <summary>
    /// Collects three color references and one resource holder from drawing-prefixed children.
    /// Absent ones stay null. The constructor is positional, so the second matched name lands in
    /// the first argument and the first matched name lands in the second.
    /// </summary>
    public static DocumentParts ReadBorderSet(XmlElementNode a)
    {
        IndexedColorRef b = null;
        IndexedColorRef c = null;
        IndexedColorRef d = null;
        ResourceHolder2 e = null;

        foreach (var f in a)
        {
            if (IsDrawingElement(f))
            {
                var g = f.GetQualifiedName().GetName();

                if (g == StringTable.GetString(-1060933944))
                {
                    c = ReadColorReference(f);
                }
                else if (g == StringTable.GetString(-1060933924))
                {
                    b = ReadColorReference(f);
                }
                else if (g == StringTable.GetString(-1060933934))
                {
                    d = ReadColorReference(f);
                }
                else if (g == StringTable.GetString(-1060934110))
                {
                    e = ReadResourceHolder(f);
                }
            }
        }

        return new DocumentParts(b, c, d, e);
    }

    /// <summary>
    /// Only two unprefixed attributes are read, both through ParsePercentage. If one is absent, the
    /// existing value on the target object is left unchanged.
    /// </summary>
    private static void ReadTextBoxAutoFit(XmlElementNode a, TextBoxFormatData b)
    {
        foreach (var c in a.GetAttributes())
        {
            if (c.GetQualifiedName().GetPrefix() == null)
            {
                var d = c.GetQualifiedName().GetName();

                if (d == StringTable.GetString(-1060934465))
                {
                    b.NormalAutoFitFontScale =
                        ParsePercentage(
                            c.GetValue());
                }
                else if (d == StringTable.GetString(-1060934513))
                {
                    b.NormalAutoFitLineSpaceReduction =
                        ParsePercentage(
                            c.GetValue());
                }
            }
        }
    }

    /// <summary>
    /// Counts matched children so that a list with no recognised level returns the shared Empty
    /// instance instead of the freshly built list.
    /// </summary>
    public static FreezableList2<TextParagraphFormatData> ReadParagraphLevels(XmlElementNode a, ReaderBase b)
    {
        var c = 0;
        var d = new FreezableList2<TextParagraphFormatData>();

        foreach (var e in a)
        {
            if (IsDrawingElement(e))
            {
                var f = e.GetQualifiedName().GetName();

                // This one name always fills slot 0.
                if (f == StringTable.GetString(-1060859070))
                {
                    d.SetItem(
                        0,
                        ReadParagraphFormat(
                            e,
                            b));

                    c++;
                }
                else if (
                    f == StringTable.GetString(-1060933782)
                    || f == StringTable.GetString(-1060933768)
                    || f == StringTable.GetString(-1060933810)
                    || f == StringTable.GetString(-1060933796)
                    || f == StringTable.GetString(-1060933806)
                    || f == StringTable.GetString(-1060937568)
                    || f == StringTable.GetString(-1060937546)
                    || f == StringTable.GetString(-1060937596)
                    || f == StringTable.GetString(-1060937574))
                {
                    // The slot index is the digit at index 3 of the matched name; for example, a
                    // '7' there gives slot 7, so each matched name must carry a decimal digit at
                    // that position.
                    d.SetItem(
                        f[3] - '0',
                        ReadParagraphFormat(
                            e,
                            b));

                    c++;
                }
            }
        }

        if (c <= 0)
        {
            return FreezableList2<TextParagraphFormatData>.Empty;
        }

        return d;
    }

    /// <summary>
    /// A relationship-id attribute in one prefix is looked up in the part's relationships, and its
    /// target node is mapped to content. The unprefixed name attribute becomes Name. The disc type
    /// is always WavAudioFile whatever the element holds.
    /// </summary>
    public static AudioContent ReadAudioContent(XmlElementNode a, ReaderBase b)
    {
        Content c = null;
        string d = null;

        foreach (var e in a.GetAttributes())
        {
            if (e.GetQualifiedName().GetPrefix() == StringTable.GetString(-1060855845)
                && e.GetQualifiedName().GetName() == StringTable.GetString(-1060859398))
            {
                var f =
                    b.GetPart().GetRelationships()[e.GetValue()].GetTargetNode();

                c = b.GetPresentationWriter().GetContent(
                    f);
            }
            else if (e.GetQualifiedName().GetPrefix() == null
                && e.GetQualifiedName().GetName() == StringTable.GetString(-1060723753))
            {
                d = e.GetValue();
            }
        }

        return new AudioContent(
            DiscType.WavAudioFile,
            c
        )
        {
            Name = d,
        };
    }

    /// <summary>
    /// Starts as TextSpacing.None. If several matching children appear, the last one decides,
    /// choosing either a multiple of a percentage or an exact point spacing.
    /// </summary>
    private static TextSpacing ReadLineSpacing(XmlElementNode a)
    {
        var b = TextSpacing.None;

        foreach (var c in a)
        {
            if (IsDrawingElement(c))
            {
                var d = c.GetQualifiedName().GetName();

                if (d == StringTable.GetString(-1060871427))
                {
                    b =
                        TextSpacing
                        .Multiple(
                            ReadPercentValue(c));
                }
                else if (d == StringTable.GetString(-1060871448))
                {
                    b =
                        TextSpacing
                        .Exactly(
                            ReadSpacingPoints(c));
                }
            }
        }

        return b;
    }

    /// <summary>
    /// Sets BulletCharacter only when the unprefixed attribute is present; otherwise the target
    /// keeps its previous value.
    /// </summary>
    private static void ReadBulletCharacter(XmlElementNode a, TextParagraphFormatData b)
    {
        foreach (var c in a.GetAttributes())
        {
            if (c.GetQualifiedName().GetPrefix() == null)
            {
                if (c.GetQualifiedName().GetName() == StringTable.GetString(-1060871502))
                {
                    b.BulletCharacter = c.GetValue();
                }
            }
        }
    }

    /// <summary>
    /// Each matching child overwrites BulletPicture, so the last one wins.
    /// </summary>
    private static void ReadBulletPictures(XmlElementNode a, TextParagraphFormatData b, ReaderBase c)
    {
        foreach (var d in a)
        {
            if (IsDrawingElement(d))
            {
                if (d.GetQualifiedName().GetName() == StringTable.GetString(-1060859417))
                {
                    b.BulletPicture =
                        ReadPicture(d, c);
                }
            }
        }
    }

    /// <summary>
    /// Reads five unprefixed attributes into the FontSet constructor by position. Any attribute
    /// that is missing is passed as null.
    /// </summary>
    public static FontSet ReadFontFormat(XmlElementNode a)
    {
        string b = null;
        string c = null;
        string d = null;
        string e = null;
        string f = null;

        foreach (var g in a.GetAttributes())
        {
            if (g.GetQualifiedName().GetPrefix() == null)
            {
                var h = g.GetQualifiedName().GetName();

                if (h == StringTable.GetString(-1060856518))
                {
                    b = g.GetValue();
                }
                else if (h == StringTable.GetString(-1060934590))
                {
                    c = g.GetValue();
                }
                else if (h == StringTable.GetString(-1060934569))
                {
                    d = g.GetValue();
                }
                else if (h == StringTable.GetString(-1060719217))
                {
                    e = g.GetValue();
                }
                else if (h == StringTable.GetString(-1061021945))
                {
                    f = g.GetValue();
                }
            }
        }

        return new FontSet(
            b,
            c,
            d,
            e,
            f);
    }

    /// <summary>
    /// An empty result is swapped for the shared Empty list, so callers should not add to a
    /// returned list that has no items.
    /// </summary>
    private static IBoundList<TabStop> ReadTabStops(XmlElementNode a)
    {
        var b = new IBoundList<TabStop>();

        foreach (var c in a)
        {
            if (IsDrawingElement(c))
            {
                if (c.GetQualifiedName().GetName() == StringTable.GetString(-1060785681))
                {
                    b.Add(
                        ReadTabStop(c));
                }
            }
        }

        if (b.Count == 0)
        {
            b = IBoundList<TabStop>.Empty;
        }

        return b;
    }

    /// <summary>
    /// Only the first drawing-prefixed child is tried. If its name is not a known fill, the result
    /// is null even when later children would match.
    /// </summary>
    private static FillFormat2 ReadFirstFill(XmlElementNode a, ReaderBase b)
    {
        foreach (var c in a)
        {
            if (IsDrawingElement(c))
            {
                return
                    ReadFillFormat(c, b);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when the value attribute is missing; otherwise returns its ParsePercentage result,
    /// so "50000" gives 0.5.
    /// </summary>
    private static double ReadPercentValue(XmlElementNode a)
    {
        double b = 0;

        foreach (var c in a.GetAttributes())
        {
            if (c.GetQualifiedName().GetPrefix() == null)
            {
                if (c.GetQualifiedName().GetName() == StringTable.GetString(-1060862611))
                {
                    b =
                        ParsePercentage(
                            c.GetValue());
                }
            }
        }

        return b;
    }

    /// <summary>
    /// Input is in hundredths of a point: 1200 gives 12 points and -50 gives -0.5 points.
    /// </summary>
    private static Length HundredthsToLength(int a)
    {
        return Length.From(a / 100.0, LengthUnit.Point);
    }

    /// <summary>
    /// Resolves against the override part when one is set, otherwise against the reader's own part.
    /// The first id is tried before the second, and the first one that both exists and maps to
    /// non-null content wins. Null or empty ids are skipped, and null is returned if neither
    /// resolves.
    /// </summary>
    private static Content ResolveContent(ReaderBase a, string b, string c)
    {
        if (!String.IsNullOrEmpty(b))
        {
            if ((a.GetOverridePart() ?? a.GetPart()).GetRelationships().TryGetValue(b, out var d))
            {
                var e = a.GetPresentationWriter().GetContent(d.GetTargetNode());
                if (e != null)
                {
                    return e;
                }
            }
        }

        if (!String.IsNullOrEmpty(c))
        {
            if ((a.GetOverridePart() ?? a.GetPart()).GetRelationships().TryGetValue(c, out var d))
            {
                var e = a.GetPresentationWriter().GetContent(d.GetTargetNode());
                if (e != null)
                {
                    return e;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Both outputs start as null. Each matching extension child that TryReadMediaExtension accepts
    /// overwrites them, so the last such child wins.
    /// </summary>
    private static void ReadMediaLinks(XmlElementNode a, out string b, out string c)
    {
        b = null;
        c = null;

        foreach (var d in a)
        {
            if (IsDrawingElement(d))
            {
                if (d.GetQualifiedName().GetName() == StringTable.GetString(-1060858503))
                {
                    if (TryReadMediaExtension(d, out var e, out var f))
                    {
                        b = e;
                        c = f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true if any child has the required prefix and name. With several such children, each
    /// call overwrites both outputs, so the last one decides, including any null values it carries.
    /// </summary>
    private static bool TryReadMediaExtension(XmlElementNode a, out string b, out string c)
    {
        var d = false;
        b = null;
        c = null;

        foreach (var e in a)
        {
            if (e.GetQualifiedName().GetPrefix() == StringTable.GetString(-1060937470))
            {
                if (e.GetQualifiedName().GetName() == StringTable.GetString(-1060937387))
                {
                    ReadEmbedAndLink(e, out b, out c);
                    d = true;
                }
            }
        }

        return d;
    }

    /// <summary>
    /// Both outputs start as null and are filled only from attributes in one specific prefix; an
    /// unprefixed attribute with the same local name is ignored.
    /// </summary>
    private static void ReadEmbedAndLink(XmlElementNode a, out string b, out string c)
    {
        var d = (string)null;
        c = null;
        b = d;

        foreach (var e in a.GetAttributes())
        {
            if (e.GetQualifiedName().GetPrefix() == StringTable.GetString(-1060855845))
            {
                var f = e.GetQualifiedName().GetName();

                if (f == StringTable.GetString(-1060859398))
                {
                    b = e.GetValue();
                }
                else if (f == StringTable.GetString(-1060886235))
                {
                    c = e.GetValue();
                }
            }
        }
    }

    #endregion

    #region Methods (public static)

    /// <summary>
    /// The first drawing-prefixed child with either recognised name decides the result. One name
    /// returns SlideObject.DefaultColorNames, the other parses explicit names, and null means
    /// neither name was found.
    /// </summary>
    public static ColorName[] ReadColorMap(XmlElementNode a)
    {
        foreach (var b in a)
        {
            if (IsDrawingElement(b))
            {
                var c = b.GetQualifiedName().GetName();

                if (c == StringTable.GetString(-1060937664))
                {
                    return SlideObject.DefaultColorNames;
                }

                if (c == StringTable.GetString(-1060937297))
                {
                    var d =
                        ReadColorNames(
                            b);

                    return d;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns on the first child whose name matches one of six color kinds; other children are
    /// skipped. Null means no color child was found.
    /// </summary>
    public static ColorBase ReadColor(XmlElementNode a)
    {
        foreach (var b in a)
        {
            if (IsDrawingElement(b))
            {
                var c = b.GetQualifiedName().GetName();

                if (c == StringTable.GetString(-1060934970))
                {
                    return ReadRgbColor(b);
                }

                if (c == StringTable.GetString(-1060934955))
                {
                    return ReadHslColor(b);
                }

                if (c == StringTable.GetString(-1060935126))
                {
                    return ReadSchemeColor(b);
                }

                if (c == StringTable.GetString(-1060856775))
                {
                    return ReadPresetColor(b);
                }

                if (c == StringTable.GetString(-1060935105))
                {
                    return ReadNamedColor(b);
                }

                if (c == StringTable.GetString(-1060856567))
                {
                    return ReadSystemColor(b);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Three attributes are each parsed with ParsePercentage and passed positionally, so "100000"
    /// gives 1.0 for that channel, followed by any transforms.
    /// </summary>
    public static ColorBase ReadRgbColor(XmlElementNode a)
    {
        return new RgbPercentColor(
            ParsePercentage(
                a[StringTable.GetString(-1060724552)]),

            ParsePercentage(
                a[StringTable.GetString(-1060729682)]),

            ParsePercentage(a[StringTable.GetString(-1060729994)]),

            ReadColorTransforms(
                a));
    }

    /// <summary>
    /// Reads the value attribute as hex, so "FF8000" gives 16744448. ParseHex returns null only for
    /// a null input, and .Value then throws InvalidOperationException.
    /// </summary>
    public static ColorBase ReadPresetColor(XmlElementNode a)
    {
        return new RgbHexColor(
            ParseHex(
                a[StringTable.GetString(-1060862611)])
            .Value,

            ReadColorTransforms(
                a));
    }

    /// <summary>
    /// The first attribute is parsed as an angle and the other two as percentages, so 90 degrees
    /// becomes 0.25 and "50000" becomes 0.5.
    /// </summary>
    public static ColorBase ReadHslColor(XmlElementNode a)
    {
        return new HslColor(
            ParseAngle(
                a[StringTable.GetString(-1060935155)]),

            ParsePercentage(
                a[StringTable.GetString(-1060783604)]),

            ParsePercentage(
                a[StringTable.GetString(-1060869357)]),

            ReadColorTransforms(
                a));
    }

    /// <summary>
    /// Keeps child order, since transforms are stored in the sequence they appear. Kinds that carry
    /// no amount get NaN. Hue and hue offset go through ParseAngle; every other amount goes through
    /// ParsePercentage.
    /// </summary>
    private static ColorTransform[] ReadColorTransforms(XmlElementNode a)
    {
        var b = new List<ColorTransform>();

        foreach (var c in a)
        {
            if (IsDrawingElement(c))
            {
                var d = c.GetQualifiedName().GetName();

                if (d == StringTable.GetString(-1060935147))
                {
                    b.Add(new ColorTransform(ColorTransformType.Tint, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060859333))
                {
                    b.Add(new ColorTransform(ColorTransformType.Shade, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060935064))
                {
                    b.Add(new ColorTransform(ColorTransformType.Comp, double.NaN));
                }
                else if (d == StringTable.GetString(-1060935069))
                {
                    b.Add(new ColorTransform(ColorTransformType.Inv, double.NaN));
                }
                else if (d == StringTable.GetString(-1060886568))
                {
                    b.Add(new ColorTransform(ColorTransformType.Gray, double.NaN));
                }
                else if (d == StringTable.GetString(-1060859799))
                {
                    b.Add(new ColorTransform(ColorTransformType.Alpha, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060935051))
                {
                    b.Add(new ColorTransform(ColorTransformType.AlphaOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060935100))
                {
                    b.Add(new ColorTransform(ColorTransformType.AlphaMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060935155))
                {
                    b.Add(new ColorTransform(ColorTransformType.Hue, ParseAngle(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060935077))
                {
                    b.Add(new ColorTransform(ColorTransformType.HueOff, ParseAngle(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934744))
                {
                    b.Add(new ColorTransform(ColorTransformType.HueMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060783604))
                {
                    b.Add(new ColorTransform(ColorTransformType.Sat, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934723))
                {
                    b.Add(new ColorTransform(ColorTransformType.SatOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934734))
                {
                    b.Add(new ColorTransform(ColorTransformType.SatMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060869357))
                {
                    b.Add(new ColorTransform(ColorTransformType.Lum, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934777))
                {
                    b.Add(new ColorTransform(ColorTransformType.LumOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934764))
                {
                    b.Add(new ColorTransform(ColorTransformType.LumMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060881723))
                {
                    b.Add(new ColorTransform(ColorTransformType.Red, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934679))
                {
                    b.Add(new ColorTransform(ColorTransformType.RedOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934658))
                {
                    b.Add(new ColorTransform(ColorTransformType.RedMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060882097))
                {
                    b.Add(new ColorTransform(ColorTransformType.Green, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934669))
                {
                    b.Add(new ColorTransform(ColorTransformType.GreenOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934718))
                {
                    b.Add(new ColorTransform(ColorTransformType.GreenMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060886529))
                {
                    b.Add(new ColorTransform(ColorTransformType.Blue, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934703))
                {
                    b.Add(new ColorTransform(ColorTransformType.BlueOff, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060934873))
                {
                    b.Add(new ColorTransform(ColorTransformType.BlueMod, ParsePercentage(c[StringTable.GetString(-1060862611)])));
                }
                else if (d == StringTable.GetString(-1060756340))
                {
                    b.Add(new ColorTransform(ColorTransformType.Gamma, double.NaN));
                }
                else if (d == StringTable.GetString(-1060859389))
                {
                    b.Add(new ColorTransform(ColorTransformType.InvGamma, double.NaN));
                }
            }
        }

        // An element with no recognised transform yields null rather than an empty array, and the
        // color constructors receive that null.
        if (b.Count <= 0)
        {
            return null;
        }

        return b.ToArray();
    }

    /// <summary>
    /// All four sides default to 0.0 and are filled from unprefixed attributes through
    /// ParsePercentage, so "25000" gives 0.25.
    /// </summary>
    private static RectangleInset ReadInset(XmlElementNode a)
    {
        var b = 0.0;
        var c = 0.0;
        var d = 0.0;
        var e = 0.0;

        foreach (var f in a.GetAttributes())
        {
            if (f.GetQualifiedName().GetPrefix() == null)
            {
                var g = f.GetQualifiedName().GetName();

                if (g == StringTable.GetString(-1060729714))
                {
                    b =
                        ParsePercentage(
                            f.GetValue());
                }
                else if (g == StringTable.GetString(-1060729602))
                {
                    c =
                        ParsePercentage(
                            f.GetValue());
                }
                else if (g == StringTable.GetString(-1060724552))
                {
                    d =
                        ParsePercentage(
                            f.GetValue());
                }
                else if (g == StringTable.GetString(-1060729994))
                {
                    e =
                        ParsePercentage(
                            f.GetValue());
                }
            }
        }

        return new RectangleInset(
            b,
            c,
            d,
            e);
    }

    /// <summary>
    /// XmlConvert.ToInt64 throws FormatException for non-integer text and OverflowException outside
    /// the 64-bit range. The value is then converted through Length's explicit conversion from
    /// long.
    /// </summary>
    public static Length ParseLength(string a)
    {
        return (Length)System.Xml.XmlConvert.ToInt64(
            a);
    }

    /// <summary>
    /// Converts the integer through AngleConverter2 to degrees, then expresses it as a fraction of
    /// 360: 180 degrees gives 0.5.
    /// </summary>
    private static double ParseAngle(string a)
    {
        return AngleConverter2.ToDegrees(
            System.Xml.XmlConvert.ToInt32(
                a)) /
            360d;
    }

    /// <summary>
    /// Two formats are accepted. A trailing '%' means a plain percent, so "37.5%" gives 0.375.
    /// Otherwise the text must be an integer in thousandths of a percent, so "75000" gives 0.75 and
    /// "37.5" throws FormatException.
    /// </summary>
    public static double ParsePercentage(string a)
    {
        if (a.EndsWith('%'))
        {
            return System.Xml.XmlConvert.ToDouble(
                a.Substring(
                    0,
                    a.Length - 1)) /
                100;
        }

        return System.Xml.XmlConvert.ToInt32(
            a) /
            100_000.0;
    }

    /// <summary>
    /// Null input gives null instead of throwing. The text must be bare hex digits under invariant
    /// culture, because the HexNumber style does not accept a "0x" prefix.
    /// </summary>
    private static int? ParseHex(string a)
    {
        if (a == null)
        {
            return null;
        }

        return int.Parse(
            a,
            System.Globalization.NumberStyles.HexNumber,
            System.Globalization.NumberFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Accepts either of two namespace prefixes. Elements with any other prefix, including none,
    /// are skipped by every loop that calls this.
    /// </summary>
    private static bool IsDrawingElement(XmlElementNode a)
    {
        return a.GetQualifiedName().GetPrefix() == StringTable.GetString(-1060680867) || a.GetQualifiedName().GetPrefix() == StringTable.GetString(-1060936967);
    }

    #endregion
}
