/*
 * Turns drawing values into text: numbers, vectors, sizes, bounds, matrices, colors, pens, fonts,
 * glyph runs, paths, fills, patterns, layers and byte arrays. All of it is built from four
 * abstract Write primitives, and a subclass sends those to its own destination. Every Write and
 * WriteValue overload returns a ContentWriter so calls chain, and the composite WriteValue
 * overloads call one another: a pen writes its brush, and a layer writes its mask and content.
 * Several overloads first ask the IResourceCache given to the constructor whether a value is
 * already known and, while reuse is enabled, write a short $id reference in place of the full
 * content. Labels and separators come from StringResources by numeric id, while doubles, shorts
 * and ints use the invariant culture.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;

/// <summary>
/// A subclass supplies only the four Write primitives and may override Dispose, Accept,
/// WriteKey(string) and Write(double, format); all the formatting above those primitives lives
/// here.
/// </summary>
internal abstract class ContentWriter : IDisposable
{
    #region Instance Fields

    /// <summary>
    /// Read by every reuse check (Exists) and by WriteKey(Stream) (ComputeKey), and returned as is
    /// by GetResources; the constructor stores it without any null check.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IResourceCache md;

    /// <summary>
    /// Starts true. It is read at each WriteValue call, so switching it mid-output only changes
    /// values written afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool detectDuplicates = true;

    #endregion

    #region Constructors

    public ContentWriter(IResourceCache md)
    {
        this.md = md;
    }

    #endregion

    #region Abstract Methods

    /// <summary>
    /// Every other member ends in one of these four, and each returns a writer so calls can chain.
    /// </summary>
    public abstract ContentWriter Write(char value);

    /// <summary>
    /// Writes the character count times, so ('-', 3) gives three dashes; zero and negative counts
    /// are left to the subclass.
    /// </summary>
    public abstract ContentWriter Write(char value, int count);

    /// <summary>
    /// Write&lt;T&gt; passes null here when its value is null, so implementations receive null as
    /// well as text.
    /// </summary>
    public abstract ContentWriter Write(string value);

    /// <summary>
    /// The stream's content goes straight to the subclass; nothing in this class formats it.
    /// </summary>
    public abstract ContentWriter Write(Stream value);

    #endregion

    #region Instance Methods

    /// <summary>
    /// While this returns false, every WriteValue overload writes full content and no $id reference
    /// is produced.
    /// </summary>
    public bool IsReuseEnabled()
        => detectDuplicates;

    public void SetReuseEnabled(bool value)
        => detectDuplicates = value;

    /// <summary>
    /// Hands out the same cache the reuse checks read, so other code works against the identical
    /// instance.
    /// </summary>
    internal IResourceCache GetResources()
        => md;

    #endregion

    #region Instance and Static Methods

    /// <summary>
    /// Non-finite values never reach ToString: NaN, positive infinity and negative infinity each
    /// map to a fixed resource string and leave validFormat false.
    /// </summary>
    protected static string FormatDouble(in double value, String format, out bool validFormat)
    {
        // Cleared first so that each early return below reports false without further assignments.
        validFormat = false;

        if (Double.IsNaN(value))
            return StringResources.GetString(1104260212);
        if (Double.IsPositiveInfinity(value))
            return StringResources.GetString(1104260222);
        if (Double.IsNegativeInfinity(value))
            return StringResources.GetString(1104260193);

        validFormat = true;

        // With the invariant culture, 1234.5 and format F1 give 1234.5 with a period, whatever the
        // thread culture is.
        return value.ToString(format, CultureInfo.InvariantCulture);
    }

    #endregion

    #region Instance and Extension Methods

    /// <summary>
    /// The base writes nothing and returns itself. Embed calls this with the target writer, so an
    /// overriding subclass decides what an embedded writer adds to the target.
    /// </summary>
    public virtual ContentWriter Accept(ContentWriter writer)
        => this;

    /// <summary>
    /// Returns the target, not data, so chaining continues on this writer; the result of Accept is
    /// discarded.
    /// </summary>
    public ContentWriter Embed(ContentWriter data)
    {
        data.Accept(this);
        return this;
    }

    #endregion

    #region Write(...) Methods

    /// <summary>
    /// Invariant culture keeps -1234 as -1234, with no grouping separator or culture-specific minus
    /// sign.
    /// </summary>
    public ContentWriter Write(short value)
        => Write(value.ToString(CultureInfo.InvariantCulture));

    public ContentWriter Write(int value)
        => Write(value.ToString(CultureInfo.InvariantCulture));

    /// <summary>
    /// Catch-all for enums, booleans, bytes and other types. It uses the parameterless ToString, so
    /// true prints as True, and a null value sends null on to Write(string).
    /// </summary>
    public ContentWriter Write<T>(T value)
        => Write(value?.ToString());

    /// <summary>
    /// Writes a resource prefix and then the key text unchanged; virtual so a subclass can mark
    /// keys differently.
    /// </summary>
    public virtual ContentWriter WriteKey(string value)
        => Write(StringResources.GetString(1104260179)).Write(value);

    /// <summary>
    /// Environment.NewLine is "\r\n" on Windows and "\n" on Unix-like systems, so output differs by
    /// platform.
    /// </summary>
    public ContentWriter WriteNewLine()
        => Write(Environment.NewLine);

    public ContentWriter WriteLine(string value)
        => Write(value).WriteNewLine();

    /// <summary>
    /// Writes a key that the cache computes from the stream, instead of the stream's bytes.
    /// </summary>
    public ContentWriter WriteKey(Stream value)
        => WriteKey(md.ComputeKey(value));

    /// <summary>
    /// A reuse reference: id 42 is written as $42, with '$' through Write(char) and the number
    /// through Write(int).
    /// </summary>
    public ContentWriter WriteReference(int id)
        => Write('$').Write(id);

    #endregion

    #region WriteValue(...) Overloads

    /// <summary>
    /// Uses the default numeric format resource, shared by every overload here that takes no format
    /// argument.
    /// </summary>
    public ContentWriter Write(in float value)
        => Write(in value, StringResources.GetString(1104260202));

    /// <summary>
    /// Non-finite floats are caught before widening, so they give the same resource strings as
    /// FormatDouble. A finite float widens exactly to double, so 0.1f is formatted as
    /// 0.100000001490116..., and how many of those digits show depends on the format string.
    /// </summary>
    public ContentWriter Write(in float value, String format)
    {
        if (Single.IsNaN(value))
            return Write(StringResources.GetString(1104260212));
        if (Single.IsPositiveInfinity(value))
            return Write(StringResources.GetString(1104260222));
        if (Single.IsNegativeInfinity(value))
            return Write(StringResources.GetString(1104260193));

        double converted = value;
        return Write(in converted, format);
    }

    public ContentWriter Write(in double value)
        => Write(in value, StringResources.GetString(1104260202));

    /// <summary>
    /// The base discards validFormat, so NaN and infinities are written as their resource strings
    /// where the number would be.
    /// </summary>
    public virtual ContentWriter Write(in double value, String format)
        => Write(FormatDouble(in value, format, out _));

    public ContentWriter Write(in Vector2 value)
        => Write(in value, StringResources.GetString(1104260202));

    /// <summary>
    /// Writes '&lt;', X, the separator resource, Y, then '&gt;'; each component goes through the
    /// double path, so a NaN component prints its resource string inside the brackets.
    /// </summary>
    public ContentWriter Write(in Vector2 value, String format)
        => Write('<').Write(in value.X, format).Write(StringResources.GetString(1104334798))
                     .Write(in value.Y, format).Write('>');

    public ContentWriter Write(in DoubleSize value)
        => Write(in value, StringResources.GetString(1104260202));

    /// <summary>
    /// Width and height are copied to locals because passing with the in modifier needs a variable,
    /// not a method's return value.
    /// </summary>
    public ContentWriter Write(in DoubleSize value, String format)
    {
        double width = value.GetWidth();
        double height = value.GetHeight();

        return Write('[').Write(in width, format).Write(StringResources.GetString(1104334798))
                         .Write(in height, format).Write(']');
    }

    public ContentWriter Write(in Bounds value)
        => Write(in value, StringResources.GetString(1104260202));

    /// <summary>
    /// The origin goes in angle brackets, then a second resource string, then the size in square
    /// brackets. So x 1, y 2, width 3, height 4 give &lt;1 sep 2&gt;, that resource, then [3 sep
    /// 4], before the format changes how the numbers look.
    /// </summary>
    public ContentWriter Write(in Bounds value, String format)
    {
        double x = value.GetX();
        double y = value.GetY();
        DoubleSize size = value.GetSize();

        return Write('<').Write(in x, format).Write(StringResources.GetString(1104334798))
                         .Write(in y, format).Write('>').Write(StringResources.GetString(1104334584))
                         .Write(in size, format);
    }

    /// <summary>
    /// Adds a label resource in front of the plain Bounds form.
    /// </summary>
    public ContentWriter WriteValue(in Bounds value)
        => Write(StringResources.GetString(1104260507)).Write(in value);

    /// <summary>
    /// An identity matrix collapses to one resource string after the label, and its elements are
    /// skipped. Any other matrix writes all six elements in order M11, M12, M21, M22, M31, M32, so
    /// a pure translation by (5, 7) still writes six numbers ending in 5 and 7.
    /// </summary>
    public ContentWriter WriteValue(in Matrix3x2 value)
    {
        Write(StringResources.GetString(1104260495));

        if (value.IsIdentity)
        {
            Write(StringResources.GetString(1104277302));
            return this;
        }

        Write('(')
        .Write(in value.M11).Write(StringResources.GetString(1104334560))
        .Write(in value.M12).Write(StringResources.GetString(1104334560))
        .Write(in value.M21).Write(StringResources.GetString(1104334560))
        .Write(in value.M22).Write(StringResources.GetString(1104334560))
        .Write(in value.M31).Write(StringResources.GetString(1104334560))
        .Write(in value.M32).Write(')');

        return this;
    }

    /// <summary>
    /// The label is written before the reuse check, so a $id reference still follows it. Otherwise
    /// each cell becomes a braced entry holding a labeled offset and its color, and the color goes
    /// through the matching labeled WriteValue overload.
    /// </summary>
    public ContentWriter WriteValue(GlyphCell[] value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104260542));
        }

        if (IsReuseEnabled() && md.Exists(value, out int id))
        {
            return WriteReference(id);
        }

        Write('[');

        // The separator goes before each item but the first, so three cells give item, separator,
        // item, separator, item with no trailing separator; an empty array writes just [ and ].
        for (int i = 0; i < value.Length; i++)
        {
            GlyphCell cell = value[i];

            if (i > 0)
                Write(StringResources.GetString(1104334798));

            double offset = cell.GetOffset();

            Write('{')
            .Write(StringResources.GetString(1104260525))
            .Write(in offset).Write(StringResources.GetString(1104334560))
            .WriteValue(cell.GetColor(), true)
            .Write('}');
        }

        return Write(']');
    }

    /// <summary>
    /// No reuse check here. Inside braces it writes a label, the kind through Write&lt;T&gt;, the
    /// separator, then the value's own formatted text with the default format and the invariant
    /// culture.
    /// </summary>
    public ContentWriter WriteValue(BrushBase value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
            Write(StringResources.GetString(1104260563));

        return Write('{')
        .Write(StringResources.GetString(1104260547))
        .Write<CurveKind>(value.GetKind())
        .Write(StringResources.GetString(1104334798))
        .Write(value.ToString(StringResources.GetString(1104260202), CultureInfo.InvariantCulture))
        .Write('}');
    }

    /// <summary>
    /// The order matters. First the label, then the empty case, which writes a fixed resource and
    /// returns before any cache lookup, then the reuse check. A non-opaque color is wrapped: a
    /// prefix resource goes before the color space text ('{' first only when the label was
    /// written), and a suffix, the opacity and the matching '}' come after the color.
    /// </summary>
    public ContentWriter WriteValue(PaletteEntry value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104260599));
        }

        if (value.IsEmpty())
            return Write(StringResources.GetString(1104376115));

        if (IsReuseEnabled() && md.Exists(value, out int id))
            return WriteReference(id);

        BoundsCalculator source = value.GetSource();

        // The comparison with 1 is exact, so an opacity of 0.9999 still counts as translucent and
        // gets the wrapper.
        if (value.GetOpacity() != 1d)
        {
            if (writeCompilerGeneratedName)
            {
                Write('{');
            }

            Write(StringResources.GetString(1104260602));
        }

        var colorSpace = source.GetColorSpace();

        string text;
        switch (colorSpace)
        {
            case ColorSpace.Gray:
                text = StringResources.GetString(1104333072);
                break;
            case ColorSpace.Rgb:
                text = StringResources.GetString(1104260585);
                break;
            case ColorSpace.Cmyk:
                text = StringResources.GetString(1104260371);
                break;
            case ColorSpace.Gradient:
                text = StringResources.GetString(1104260356);
                break;
            case ColorSpace.Pattern:
                text = StringResources.GetString(1104260405);
                break;
            // A color space outside these five throws NotSupportedException; the label and any
            // opacity prefix already written stay in the output.
            default:
                throw new NotSupportedException();
        }

        Write(text);

        // Gradient and pattern sources write their stops and brush through the labeled overloads;
        // every other source lists its components in parentheses.
        if (source is GradientSource gradient)
        {
            Write(StringResources.GetString(1104260411))
                .WriteValue(gradient.GetStops(), true)
                .Write(StringResources.GetString(1104334798))
                .WriteValue(gradient.GetBrush(), true)
                .Write('}');
        }
        else if (source is PatternSource pattern)
        {
            Write(StringResources.GetString(1104260411))
                .WriteValue(pattern.GetStops(), true)
                .Write(StringResources.GetString(1104334798))
                .WriteValue(pattern.GetBrush(), true)
                .Write('}');
        }
        else
        {
            Write('(');

            // The source's component count sets how many entries of value are read, joined by the
            // separator resource.
            for (int i = 0; i < source.GetComponentCount(); i++)
            {
                if (i > 0)
                    Write(StringResources.GetString(1104334798));

                Write(PaletteEntry.GetComponentColor(value[i]).ToString());
            }

            Write(')');
        }

        // This repeats the test made before the color, so for an unchanged opacity the suffix and
        // closing brace appear exactly when the prefix did.
        if (value.GetOpacity() != 1.0)
        {
            Write(StringResources.GetString(1104260386));

            double c = value.GetOpacity();
            Write(in c);

            if (writeCompilerGeneratedName)
            {
                Write('}');
            }
        }

        return this;
    }

    /// <summary>
    /// Uses the same label, empty, reuse order as palette entries. A full pen is its labeled brush,
    /// then labeled width, line join, line cap, miter limit and dash offset, joined by the
    /// separator. Braces appear only when the label was requested. Width and miter limit use the
    /// double path; join and cap use their own ToString.
    /// </summary>
    public ContentWriter WriteValue(Pen2 value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104260445));
        }

        if (value.IsEmpty())
            return Write(StringResources.GetString(1104376115));

        if (IsReuseEnabled() && md.Exists(value, out int id))
            return WriteReference(id);

        if (writeCompilerGeneratedName)
            Write('{');

        ContentWriter stream = WriteValue(value.GetBrush(), true).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260422));

        double width = value.GetWidth();

        stream = stream.Write(in width).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260469)).Write(value.GetLineJoin().ToString()).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260474)).Write(value.GetLineCap().ToString()).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260458));

        double miterLimit = value.GetMiterLimit();

        stream.Write(in miterLimit).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259716))
        .Write(value.GetDashOffset().ToString(StringResources.GetString(1104260202), CultureInfo.InvariantCulture));

        if (writeCompilerGeneratedName)
            Write('}');

        return this;
    }

    /// <summary>
    /// The layout is wrapped in a LayoutKey, so its font, text, brush and paint can collapse into
    /// one reference. The run then writes its characters as text, its cluster, that key, and the
    /// glyph indices and cluster map as separate bracketed lists.
    /// </summary>
    public ContentWriter WriteValue(GlyphRun2 value, LayoutSource layout, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104259767));
        }

        var key = new IResourceCache.LayoutKey(layout);

        Write(StringResources.GetString(1104259750)).Write(ArrayHelper<char>.ToText(value.GetCharacters()))
        .Write(StringResources.GetString(1104259795))
        .Write(StringResources.GetString(1104259781)).Write<GlyphCluster>(value.GetCluster())
        .Write(StringResources.GetString(1104334798)).WriteValue(key, true);

        ArrayHelper<int> glyphIndices = value.GetGlyphIndices();

        Write(StringResources.GetString(1104259785));

        for (int i = 0; i < glyphIndices.Count; i++)
        {
            if (i > 0)
                Write(StringResources.GetString(1104334798));

            Write(glyphIndices[i]);
        }

        Write(']');

        ArrayHelper<int> clusterMap = value.GetClusterMap();

        Write(StringResources.GetString(1104259835));

        for (int i = 0; i < clusterMap.Count; i++)
        {
            if (i > 0)
                Write(StringResources.GetString(1104334798));

            Write(clusterMap[i]);
        }

        Write(']');

        ArrayHelper<GlyphOffset> offsets = value.GetOffsets();

        // Offsets are written only when at least one is non-zero in X or Y. An empty or all-zero
        // list adds nothing, while (0,0) and (2,0) together write both pairs.
        if (offsets.Any(offset => offset.GetX() != 0 || offset.GetY() != 0))
        {
            Write(StringResources.GetString(1104259604));

            for (int i = 0; i < offsets.Count; i++)
            {
                if (i > 0)
                    Write(StringResources.GetString(1104334798));

                GlyphOffset offset = offsets[i];

                // Each pair uses literal parentheses and a literal comma, and only the pairs are
                // joined by the separator resource.
                Write('(').Write(offset.GetX()).Write(',').Write(offset.GetY()).Write(')');
            }

            Write(']');
        }

        Write('}');

        return this;
    }

    /// <summary>
    /// Unlike the LayoutKey overload, the reuse test covers only the font. A known font becomes a
    /// resource label plus $id; otherwise the labeled font overload writes it. Text, brush and
    /// paint follow in either case.
    /// </summary>
    public ContentWriter WriteValue(LayoutSource value)
    {
        Write(StringResources.GetString(1104259590));

        if (IsReuseEnabled() && md.Exists(value.GetFont(), out int id))
        {
            Write(StringResources.GetString(1104259635)).WriteReference(id);
        }
        else
        {
            WriteValue(value.GetFont(), true);
        }

        Write(StringResources.GetString(1104334798)).WriteValue(value.GetText(), true)
        .Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259623)).Write<ColorSpec>(value.GetBrush())
        .Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259671)).Write<Paint>(value.GetPaint())
        .Write('}');

        return this;
    }

    /// <summary>
    /// Reuse is checked for the whole key first, so a repeated combination costs only $id.
    /// Otherwise the font and text go through their own labeled overloads, which can still become
    /// references.
    /// </summary>
    public ContentWriter WriteValue(IResourceCache.LayoutKey value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104259650));
        }

        if (IsReuseEnabled() && md.Exists(value, out int id))
            return WriteReference(id);

        return WriteValue(value.Font, true)
        .Write(StringResources.GetString(1104334798)).WriteValue(value.Text, true)
        .Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259623)).Write<ColorSpec>(value.Brush)
        .Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259671)).Write<Paint>(value.Paint)
        .Write('}');
    }

    /// <summary>
    /// Four metrics go through the double path, and only sizeRatio uses a separate format resource.
    /// A null family name or source is replaced by the same fallback resource used for other nulls
    /// in this class, so the field is always present. The output ends with two literal '}'
    /// characters.
    /// </summary>
    public ContentWriter WriteValue(FontSpec value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104259708));
        }

        if (IsReuseEnabled() && md.Exists(value, out int id))
            return WriteReference(id);

        FontDescriptor2 descriptor = value.GetDescriptor();

        double size = value.GetSize();
        double sizeRatio = value.GetSizeRatio();
        double ascent = value.GetScaledAscent();
        double descent = value.GetScaledDescent();

        return Write(StringResources.GetString(1104259781))
        .Write(in size).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259688)).Write(in sizeRatio, StringResources.GetString(1104259999)).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104259977)).Write(in ascent).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260031)).Write(in descent).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260015))
        .Write(StringResources.GetString(1104260050)).Write(descriptor.GetFamilyName() ?? StringResources.GetString(1104260045)).Write(StringResources.GetString(1104334798))
        .Write(StringResources.GetString(1104260086)).Write(descriptor.GetSource()?.ToString() ?? StringResources.GetString(1104260045)).Write(StringResources.GetString(1104260065))
        .Write(StringResources.GetString(1104260075)).Write(descriptor.GetFaceIndex())
        .Write('}').Write('}');
    }

    /// <summary>
    /// Writes the fill rule, then the transform through the matrix overload (so an identity
    /// transform collapses), then every segment in enumeration order. Each kind writes its own
    /// resource tag, coordinates joined by literal commas, and a shared terminator resource. A
    /// segment kind missing from the switch writes nothing.
    /// </summary>
    public ContentWriter WriteValue(VectorPath value)
    {
        ContentWriter stream = Write(StringResources.GetString(1104259845))
        .Write(StringResources.GetString(1104259848)).Write<PointEffect>(value.GetFillRule()).Write(StringResources.GetString(1104334798));

        Matrix3x2 transform = value.GetTransform();

        stream.WriteValue(in transform).Write(StringResources.GetString(1104334798)).Write(StringResources.GetString(1104259896));

        // Tracks whether the last figure was closed. Its closing resource is delayed until the
        // next Figure segment or the end of the path. For example, closed figure, line, open
        // figure, line writes the marker just before the second figure and none at the end.
        bool figureOpen = false;

        foreach (VectorPath.PathSegment2 segment in value)
        {
            switch (segment.GetKind())
            {
                case VectorPath.SegmentKind.Figure:
                    {
                        if (figureOpen)
                            Write(StringResources.GetString(1104259883));

                        VectorPath.FigureSegment figure = (VectorPath.FigureSegment)segment;
                        Vector2 start = figure.GetStart();

                        Write(StringResources.GetString(1104259922)).Write(in start.X).Write(',').Write(in start.Y).Write(StringResources.GetString(1104259909));
                        // Only closed figures set the flag, so an open figure never gets the
                        // closing resource.
                        figureOpen = figure.IsClosed();
                        break;
                    }
                case VectorPath.SegmentKind.Line:
                    {
                        VectorPath.LineSegment2 line = (VectorPath.LineSegment2)segment;
                        Vector2 point = line.GetPoint();

                        Write(StringResources.GetString(1104259916)).Write(in point.X).Write(',').Write(in point.Y).Write(StringResources.GetString(1104259909));

                        break;
                    }
                case VectorPath.SegmentKind.QuadraticBezier:
                    {
                        VectorPath.QuadraticSegment quadraticBezier = (VectorPath.QuadraticSegment)segment;
                        Vector2 control = quadraticBezier.GetControl();
                        Vector2 end = quadraticBezier.GetEnd();

                        Write(StringResources.GetString(1104259959)).Write(in control.X).Write(',').Write(in control.Y)
                            .Write(',').Write(in end.X).Write(',').Write(in end.Y).Write(StringResources.GetString(1104259909));

                        break;
                    }
                case VectorPath.SegmentKind.Bezier:
                    {
                        VectorPath.CubicSegment bezier = (VectorPath.CubicSegment)segment;
                        Vector2 control1 = bezier.GetControl1();
                        Vector2 control2 = bezier.GetControl2();
                        Vector2 end = bezier.GetEnd();

                        Write(StringResources.GetString(1104259961)).Write(in control1.X).Write(',').Write(in control1.Y)
                            .Write(',').Write(in control2.X).Write(',').Write(in control2.Y).Write(',')
                            .Write(in end.X).Write(',').Write(in end.Y).Write(StringResources.GetString(1104259909));

                        break;
                    }
                case VectorPath.SegmentKind.Arc:
                    {
                        VectorPath.ArcSegment2 arc = (VectorPath.ArcSegment2)segment;
                        DoubleSize radii = arc.GetRadii();
                        double radiusX = radii.GetWidth();
                        double radiusY = radii.GetHeight();
                        Vector2 end = arc.GetEndPoint();

                        // The two arc flags go through bool.ToString and appear as True or False
                        // between the commas.
                        Write(StringResources.GetString(1104259939)).Write(in radiusX).Write(',').Write(in radiusY)
                            .Write(',').Write<Boolean>(arc.IsLargeArc()).Write(',').Write<Boolean>(arc.IsClockwise())
                            .Write(',').Write(in end.X).Write(',').Write(in end.Y).Write(StringResources.GetString(1104259909));

                        break;
                    }
            }
        }

        // Closes a last figure that no later Figure segment closed.
        if (figureOpen)
            Write(StringResources.GetString(1104259883));

        return Write(StringResources.GetString(1104259946)).Write('}');
    }

    /// <summary>
    /// No reuse check is made for fills. Null writes the fallback resource after the label and
    /// returns without braces. Otherwise the type tests run in order, the matching type's fields go
    /// inside braces, and an unrecognised type writes a fixed resource instead of fields.
    /// </summary>
    public ContentWriter WriteValue(Fill value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104259229));
        }

        if (value is null)
        {
            Write(StringResources.GetString(1104260045));
            return this;
        }

        Write('{');

        if (value is SolidFill solid)
        {
            ColorProfile color = solid.GetColor();

            Write(StringResources.GetString(1104259202))
            .Write(color.ToString(StringResources.GetString(1104260202), CultureInfo.InvariantCulture)).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259257)).Write<Boolean>(solid.IsFrozen());
        }
        else if (value is OpacityFill opacity)
        {
            double amount = opacity.GetValue();

            Write(StringResources.GetString(1104259286)).Write<Boolean>(opacity.IsEnabled()).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259266)).Write(in amount);
        }
        else if (value is GradientFill gradient)
        {
            Vector2 start = gradient.GetStart();
            Vector2 end = gradient.GetEnd();
            Vector2 offset = gradient.GetOffset();

            // Start, end and offset use the Vector2 form, so each appears as <x separator y>.
            Write(StringResources.GetString(1104259325)).Write(gradient.GetOption().ToString()).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259688)).Write(in start).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259309)).Write(in end).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104260525)).Write(in offset).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259257)).Write<Boolean>(gradient.IsFrozen());
        }
        else if (value is ImageFill image)
        {
            // Both bounds use the Bounds form, and a null option becomes the fallback resource.
            // The image's Transform goes through the matrix overload with its label, so an
            // identity transform collapses there too.
            Bounds sourceBounds = image.GetSourceBounds();
            Bounds targetBounds = image.GetTargetBounds();

            Write(StringResources.GetString(1104259100)).Write(image.GetOption()?.ToString() ?? StringResources.GetString(1104260045)).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259080)).Write(in sourceBounds).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259129)).Write(in targetBounds).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259113)).Write(image.GetMode().ToString()).Write(StringResources.GetString(1104334798))
            .WriteValue(in image.Transform);
        }
        else
        {
            Write(StringResources.GetString(1104259140));
        }

        return Write('}');
    }

    /// <summary>
    /// The label is chosen by runtime type and followed by ':' before the reuse check, so a
    /// reference still carries its type label. The type branches below are tested in order
    /// (BitmapPattern, then IRenderSource, then TileGrid), so a value matching an earlier one never
    /// reaches a later one; anything else writes its own ToString.
    /// </summary>
    public ContentWriter WriteValue(PatternBase value, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            if (value is BitmapPattern)
            {
                Write(StringResources.GetString(1104259187));
            }
            else if (value is TileGrid)
            {
                Write(StringResources.GetString(1104259477));
            }
            else
            {
                Write(StringResources.GetString(1104259471));
            }

            Write(':');
        }

        if (IsReuseEnabled() && md.Exists(value, out int id))
            return WriteReference(id);

        DoubleSize size = value.GetSize();

        Write('{').Write(StringResources.GetString(1104259781))
        .Write(in size).Write(StringResources.GetString(1104334798));

        // The background is written only when it differs from default(ColorProfile); a pattern
        // with the default background leaves out the field entirely.
        if (value.GetBackground() != default(ColorProfile))
        {
            Write(StringResources.GetString(1104259488))
            .Write(value.GetBackground().ToString(StringResources.GetString(1104260202), CultureInfo.InvariantCulture)).Write(StringResources.GetString(1104334798));
        }

        if (value is BitmapPattern bitmap)
        {
            // The bitmap's stream is written as a cache-computed key through WriteKey(Stream),
            // never as raw bytes. Null title, description and palette index each become the
            // fallback resource.
            WriteKey(bitmap.GetStream()).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259540)).Write<GemBox.Drawing.Imaging.BitmapEffects>(bitmap.GetEffects()).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259525)).Write(bitmap.Title ?? StringResources.GetString(1104260045)).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259528)).Write(bitmap.Description ?? StringResources.GetString(1104260045)).Write(StringResources.GetString(1104334798))
            .Write(StringResources.GetString(1104259557))
            .Write(bitmap.GetPaletteIndex()?.ToString(StringResources.GetString(1104260202), CultureInfo.InvariantCulture) ?? StringResources.GetString(1104260045));
        }
        else if (value is IRenderSource renderSource)
        {
            WriteKey(renderSource.GetStream());
        }
        else if (value is TileGrid grid)
        {
            Write(StringResources.GetString(1104259353)).Write(grid.GetZIndex());
        }
        else
        {
            Write(value.ToString());
        }

        Write('}');

        return this;
    }

    /// <summary>
    /// Null writes nothing at all, not even the label, unlike the Fill overload, which writes a
    /// fallback. The mask is written only when it has entries, so with an empty mask the content
    /// follows straight after the visibility field and its separator.
    /// </summary>
    public ContentWriter WriteValue(LayerInfo value, bool writeCompilerGeneratedName)
    {
        if (value == null)
            return this;

        if (writeCompilerGeneratedName)
            Write(StringResources.GetString(1104259337));

        Write('{')
        .Write(StringResources.GetString(1104259390)).Write<Boolean>(value.IsVisible())
        .Write(StringResources.GetString(1104334798));

        if (value.GetMask().Count > 0)
            WriteValue(value.GetMask(), true).Write(StringResources.GetString(1104334798));

        WriteValue(value.GetContent(), true).Write('}');

        return this;
    }

    /// <summary>
    /// Each byte goes through Write&lt;byte&gt; in decimal, so the bytes 0x0A and 0xFF become 10,
    /// separator, 255 inside brackets; a known array collapses to $id instead.
    /// </summary>
    public ContentWriter WriteValue(ArrayHelper<byte> bytes, bool writeCompilerGeneratedName)
    {
        if (writeCompilerGeneratedName)
        {
            Write(StringResources.GetString(1104259414));
        }

        if (IsReuseEnabled() && md.Exists(bytes, out int id))
            return WriteReference(id);

        Write('[');

        for (int i = 0; i < bytes.Count; i++)
        {
            byte value = bytes[i];

            if (i > 0)
                Write(StringResources.GetString(1104334798));

            Write<byte>(value);
        }

        return Write(']');
    }

    #endregion

    #region Hash Methods

    /// <summary>
    /// BitConverter.ToString renders the 32-byte hash as 32 uppercase hex pairs joined by hyphens;
    /// every occurrence of a resource string is then removed from that text.
    /// </summary>
    public string ComputeHashString(Stream stream)
        => BitConverter.ToString(ComputeSha256(stream)).Replace(StringResources.GetString(1104305396), string.Empty);

    /// <summary>
    /// Hashes from the stream's current position to its end, and a null stream throws
    /// ArgumentNullException before any work. A seekable stream has its position saved and
    /// restored, so a stream at 100 is back at 100 afterwards. A non-seekable stream is first
    /// copied into memory, which consumes it.
    /// </summary>
    public static byte[] ComputeSha256(Stream stream)
    {
        if (stream == null) throw new ArgumentNullException(StringResources.GetString(1104259402));

        using (SHA256 sha256 = SHA256.Create())
        {
            long pos = 0;
            bool canSeek = stream.CanSeek;

            if (canSeek)
                pos = stream.Position;

            // ComputeHash reads all remaining content and leaves the position at the end, which is
            // why the seek below is needed.
            byte[] hash = sha256.ComputeHash(canSeek ? stream : CopyStream(stream));

            if (canSeek)
                stream.Seek(pos, SeekOrigin.Begin);

            return hash;
        }
    }

    /// <summary>
    /// The copy is rewound to 0 so ComputeHash reads it from the start; left at its end, the hash
    /// would cover zero bytes.
    /// </summary>
    private static MemoryStream CopyStream(Stream input)
    {
        var stream = new MemoryStream();
        input.CopyTo(stream);
        stream.Position = 0;
        return stream;
    }

    #endregion

    #region IDisposable Implementation

    /// <summary>
    /// The base holds nothing to release; subclasses override this to free whatever they hold.
    /// </summary>
    public virtual void Dispose()
    {
    }

    #endregion
}
