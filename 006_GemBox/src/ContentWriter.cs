/*
 * Serialises drawing data (colours, pens, fonts, text runs, path geometry, brushes, images and
 * byte lists) into a text form by chaining four abstract write primitives that subclasses
 * implement. Every typed overload formats its value with the invariant culture. It then emits only
 * char and string writes, with literal text drawn from ResourceStrings, and returns the writer so
 * calls can be chained. When tracking is on, the shared resolver is asked about each composite
 * object first; if it answers with a reference number, only that number is emitted in place of the
 * full content. Streams are written as hashes, either through the resolver or through the SHA-256
 * helpers at the end.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
#pragma warning disable

/// <summary>
/// Base for text writers whose concrete output target is supplied by a subclass through the
/// abstract Write members; the disposal hook at the end is empty so subclasses can release their
/// target.
/// </summary>
internal abstract class ContentWriter : IDisposable
{
    /// <summary>
    /// Set once by the constructor; consulted for reference lookups when tracking is on and for
    /// hashing streams in WriteRaw(Stream).
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IStringResolver resolver;

    /// <summary>
    /// Primitive sinks every other overload ends in; each returns a writer so calls chain, and
    /// callers here always continue on the returned instance.
    /// </summary>
    public abstract ContentWriter Write(char p0);
    public abstract ContentWriter Write(char p0, int p1);
    public abstract ContentWriter Write(string? p0);
    public abstract ContentWriter Write(Stream p0);

    /// <summary>
    /// Starts true, so reference lookups run until a caller turns them off; while false, every
    /// overload that consults the resolver writes full content instead of a reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool trackingEnabled = true;

    public ContentWriter(
        IStringResolver resolver)
    {
        this.resolver = resolver;
    }

    /// <summary>
    /// Checked immediately before each resolver lookup, so toggling it between calls changes how
    /// later objects are written.
    /// </summary>
    public bool IsTrackingEnabled()
    {
        return this.trackingEnabled;
    }

    public void SetTrackingEnabled(
        bool enabled)
    {
        this.trackingEnabled = enabled;
    }

    /// <summary>
    /// Exposes the same resolver instance the constructor received, not a copy.
    /// </summary>
    internal IStringResolver GetTracker()
    {
        return this.resolver;
    }

    /// <summary>
    /// Returns text for a double and reports through isFinite whether the value was an ordinary
    /// number; NaN and both infinities map to fixed resource strings instead of being formatted.
    /// </summary>
    protected static string FormatDouble(
        in double value,
        string format,
        out bool isFinite)
    {
        #region Method body
        // Cleared first so every early return for a non-finite value leaves it false.
        isFinite = false;
        if (double.IsNaN(value))
        {
            return ResourceStrings.GetString(-1865025895);
        }
        if (double.IsPositiveInfinity(value))
        {
            return ResourceStrings.GetString(-1865025905);
        }
        if (double.IsNegativeInfinity(value))
        {
            return ResourceStrings.GetString(-1865025802);
        }
        // Invariant culture keeps the decimal separator a period, so 0.5 is written the same way
        // whatever the thread's culture is.
        isFinite = true;
        return value.ToString(format, CultureInfo.InvariantCulture);
        #endregion
    }

    /// <summary>
    /// The base version writes nothing into target and returns this writer; Compose therefore
    /// copies content only when the other writer's type overrides this.
    /// </summary>
    public virtual ContentWriter WriteTo(
        ContentWriter target)
    {
        #region Method body
        return this;
        #endregion
    }

    /// <summary>
    /// Inverts the call: the other writer is asked to write itself into this one, and this writer
    /// is returned for further chaining.
    /// </summary>
    public ContentWriter Compose(ContentWriter other)
    {
        #region Method body
        _ = other.WriteTo(this);
        return this;
        #endregion
    }

    /// <summary>
    /// Invariant formatting keeps integers free of culture-dependent signs or digits, so -12 is
    /// always written as -12.
    /// </summary>
    public ContentWriter Write(
        short value)
    {
        #region Method body
        return this.Write(value.ToString(CultureInfo.InvariantCulture));
        #endregion
    }

    public ContentWriter Write(
        int value)
    {
        #region Method body
        return this.Write(value.ToString(CultureInfo.InvariantCulture));
        #endregion
    }

    /// <summary>
    /// Falls back on ToString, so the text depends on T; a null value passes null to the abstract
    /// string sink, whose handling belongs to the subclass. Bool values come out as True or False.
    /// </summary>
    public ContentWriter Write<T>(
        T value)
    {
        #region Method body
        return this.Write(value?.ToString());
        #endregion
    }

    /// <summary>
    /// Virtual so subclasses can change how raw text is marked; the base writes a fixed resource
    /// prefix and then the text unchanged.
    /// </summary>
    public virtual ContentWriter WriteRaw(
        string text)
    {
        #region Method body
        return this.Write(ResourceStrings.GetString(-1865025884)).Write(text);
        #endregion
    }

    /// <summary>
    /// Environment.NewLine differs by platform (carriage return plus line feed on Windows, line
    /// feed elsewhere), so output containing line breaks is platform-specific.
    /// </summary>
    public ContentWriter WriteNewLine()
    {
        #region Method body
        return this.Write(Environment.NewLine);
        #endregion
    }

    public ContentWriter WriteLine(
        string text)
    {
        #region Method body
        return this.Write(text).WriteNewLine();
        #endregion
    }

    /// <summary>
    /// The stream's content is not written; the resolver turns it into a string, which then goes
    /// through the virtual WriteRaw(string).
    /// </summary>
    public ContentWriter WriteRaw(
        System.IO.Stream stream)
    {
        #region Method body
        return this.WriteRaw(resolver.HashStream(stream));
        #endregion
    }

    /// <summary>
    /// Form used in place of a full value when the resolver supplies a reference number; reference
    /// 7 is written as $7.
    /// </summary>
    public ContentWriter WriteReference(
        int reference)
    {
        #region Method body
        return this.Write('$').Write(reference);
        #endregion
    }

    /// <summary>
    /// The same resource key supplies the default format for the float, double, Vector2, SizeD and
    /// Bounds overloads and for several ToString calls below.
    /// </summary>
    public ContentWriter Write(
        in float value)
    {
        #region Method body
        return this.Write(in value, ResourceStrings.GetString(-1865025797));
        #endregion
    }

    public ContentWriter Write(
        in float value,
        string format)
    {
        #region Method body
        // The float is promoted to double for these tests, which keeps NaN and the infinities
        // intact, so the same resource strings are used as in FormatDouble.
        if (double.IsNaN(value))
        {
            return this.Write(ResourceStrings.GetString(-1865025895));
        }
        if (double.IsPositiveInfinity(value))
        {
            return this.Write(ResourceStrings.GetString(-1865025905));
        }
        if (double.IsNegativeInfinity(value))
        {
            return this.Write(ResourceStrings.GetString(-1865025802));
        }
        // Finite values are widened and routed through the virtual double overload, so a subclass
        // overriding that overload also controls float output; widening is exact, but depending on
        // the format extra digits may show, as 0.1f becomes 0.100000001490116 as a double.
        double widened = value;
        return this.Write(in widened, format);
        #endregion
    }

    public ContentWriter Write(
        in double value)
    {
        #region Method body
        return this.Write(in value, ResourceStrings.GetString(-1865025797));
        #endregion
    }

    /// <summary>
    /// Virtual entry for every floating-point value in this class; the finiteness flag from
    /// FormatDouble is discarded here.
    /// </summary>
    public virtual ContentWriter Write(
        in double value,
        string format)
    {
        #region Method body
        return this.Write(ContentWriter.FormatDouble(in value, format, out bool _));
        #endregion
    }

    public ContentWriter Write(
        in Vector2 value)
    {
        #region Method body
        return this.Write(in value, ResourceStrings.GetString(-1865025797));
        #endregion
    }

    /// <summary>
    /// Writes X and Y in angle brackets with the shared separator between them; each component goes
    /// through the float overload, so non-finite components still produce their resource strings.
    /// </summary>
    public ContentWriter Write(
        in Vector2 value,
        string format)
    {
        #region Method body
        return this.Write('<').Write(in value.X, format).Write(ResourceStrings.GetString(-1865244128)).Write(in value.Y, format).Write('>');
        #endregion
    }

    public ContentWriter Write(
        in SizeD size)
    {
        #region Method body
        return this.Write(in size, ResourceStrings.GetString(-1865025797));
        #endregion
    }

    /// <summary>
    /// Writes anzz then aoab inside square brackets, separated by the shared separator, both
    /// through the virtual double overload.
    /// </summary>
    public ContentWriter Write(
        in SizeD size,
        string format)
    {
        #region Method body
        ContentWriter writer = this.Write('[');
        double width = size.anzz();
        writer = writer.Write(in width, format).Write(ResourceStrings.GetString(-1865244128));
        double height = size.aoab();
        return writer.Write(in height, format).Write(']');
        #endregion
    }

    public ContentWriter Write(
        in Bounds bounds)
    {
        #region Method body
        return this.Write(in bounds, ResourceStrings.GetString(-1865025797));
        #endregion
    }

    /// <summary>
    /// Composite form: bahu and bahw in angle brackets, a resource string, then the SizeD from baig
    /// in its bracketed form.
    /// </summary>
    public ContentWriter Write(
        in Bounds bounds,
        string format)
    {
        #region Method body
        ContentWriter writer = this.Write('<');
        double x = bounds.bahu();
        writer = writer.Write(in x, format).Write(ResourceStrings.GetString(-1865244128));
        double y = bounds.bahw();
        writer = writer.Write(in y, format).Write('>').Write(ResourceStrings.GetString(-1865220374));
        SizeD size = bounds.baig();
        return writer.Write(in size, format);
        #endregion
    }

    public ContentWriter WriteValue(
        in Bounds bounds)
    {
        #region Method body
        return this.Write(ResourceStrings.GetString(-1865025812)).Write(in bounds);
        #endregion
    }

    /// <summary>
    /// Writes a resource tag, then either a short resource string for an identity matrix or all six
    /// elements in row order M11, M12, M21, M22, M31, M32 inside parentheses.
    /// </summary>
    public ContentWriter WriteValue(in Matrix3x2 matrix)
    {
        #region Method body
        _ = this.Write(ResourceStrings.GetString(-1865025840));
        // Identity matrices skip the element list entirely, so their output does not depend on the
        // element values or the format.
        if (matrix.IsIdentity)
        {
            _ = this.Write(ResourceStrings.GetString(-1865141140));
            return this;
        }
        _ = this.Write('(')
            .Write(in matrix.M11).Write(ResourceStrings.GetString(-1865220891))
            .Write(in matrix.M12).Write(ResourceStrings.GetString(-1865220891))
            .Write(in matrix.M21).Write(ResourceStrings.GetString(-1865220891))
            .Write(in matrix.M22).Write(ResourceStrings.GetString(-1865220891))
            .Write(in matrix.M31).Write(ResourceStrings.GetString(-1865220891))
            .Write(in matrix.M32).Write(')');
        return this;
        #endregion
    }

    /// <summary>
    /// Writes the children as a bracketed list, each entry braced and holding the cezd value
    /// followed by the cezc value written with its own prefix; an empty array yields just the two
    /// brackets.
    /// </summary>
    public ContentWriter WriteValue(
        ChildDrawing[] children,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865025841));
        }
        // A reference from the resolver replaces the whole list; the prefix above has already been
        // written either way.
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(children, out int reference))
        {
            return this.WriteReference(reference);
        }
        _ = this.Write('[');
        for (int index = 0; index < children.Length; index++)
        {
            ChildDrawing child = children[index];
            if (index > 0)
            {
                _ = this.Write(ResourceStrings.GetString(-1865244128));
            }
            ContentWriter writer = this.Write('{').Write(ResourceStrings.GetString(-1865026254));
            double offset = child.cezd();
            _ = writer.Write(in offset).Write(ResourceStrings.GetString(-1865220891)).WriteValue(child.cezc(), true).Write('}');
        }
        return this.Write(']');
        #endregion
    }

    /// <summary>
    /// Writes the hmt value through ToString and the formatted text from the renderable between
    /// braces; nothing here consults the resolver.
    /// </summary>
    public ContentWriter WriteValue(RenderableBase renderable, bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026268));
        }
        return this.Write('{')
            .Write(ResourceStrings.GetString(-1865026284))
            .Write<hmt>(renderable.__nb6005c2173d6cfacdfb08c6b())
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(renderable.__n25117ecadde28658a781c3e4(ResourceStrings.GetString(-1865025797), CultureInfo.InvariantCulture))
            .Write('}');
        #endregion
    }

    /// <summary>
    /// Writes a colour: a short resource string when aykd is true, a reference when the resolver
    /// supplies one, otherwise a model tag followed by either nested values or the component list,
    /// with an alpha part added when aykf is not exactly 1.
    /// </summary>
    public ContentWriter WriteValue(
        ColorValue2 color,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026280));
        }
        // This check runs before the resolver lookup, so such colours are never written as
        // references.
        if (color.aykd())
        {
            return this.Write(ResourceStrings.GetString(-1865328994));
        }
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(color, out int reference))
        {
            return this.WriteReference(reference);
        }
        ColorSpace colorSpace = color.ayke();
        // The alpha opener and the alpha suffix below test the same condition, and the braces are
        // written only with the prefix, so opening and closing stay paired.
        if (color.aykf() != 1d)
        {
            if (withPrefix)
            {
                _ = this.Write('{');
            }
            _ = this.Write(ResourceStrings.GetString(-1865026293));
        }
        // The tag depends only on the colour model; any model outside the five listed throws
        // NotSupportedException after the prefix and alpha opener may already have been written.
        ColorModel model = colorSpace.GetModel();
        string modelTag;
        switch (model)
        {
        case ColorModel.Gray:
            modelTag = ResourceStrings.GetString(-1865251482);
            break;
        case ColorModel.Rgb:
            modelTag = ResourceStrings.GetString(-1865026178);
            break;
        case ColorModel.Cmyk:
            modelTag = ResourceStrings.GetString(-1865026204);
            break;
        case ColorModel.Gradient:
            modelTag = ResourceStrings.GetString(-1865026199);
            break;
        case ColorModel.Pattern:
            modelTag = ResourceStrings.GetString(-1865026214);
            break;
        default:
            throw new NotSupportedException();
        }
        _ = this.Write(modelTag);
        // Type tests run in order and the first match wins; the two composite colour spaces write
        // their two parts as nested prefixed values, and any other space falls through to the
        // component list.
        if (colorSpace is DrawingGroupNode group)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026228)).WriteValue(group.ahjc(), true).Write(ResourceStrings.GetString(-1865244128)).WriteValue(group.ahiz(), true).Write('}');
        }
        else if (colorSpace is CompositeFill composite)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026228)).WriteValue(composite.GetShape(), true).Write(ResourceStrings.GetString(-1865244128)).WriteValue(composite.GetFill(), true).Write('}');
        }
        else
        {
            // One entry per component reported by the colour space, each converted by ayky and
            // then written with ToString; three components give an opening parenthesis, three
            // values with two separators, and a closing parenthesis.
            _ = this.Write('(');
            for (int index = 0; index < colorSpace.GetComponentCount(); index++)
            {
                if (index > 0)
                {
                    _ = this.Write(ResourceStrings.GetString(-1865244128));
                }
                _ = this.Write(ColorValue2.ayky(color[index]).ToString());
            }
            _ = this.Write(')');
        }
        // Alpha is written through the double overload with the default format, so an alpha of 0.5
        // is written as a number after a resource label.
        if (color.aykf() != 1d)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026125));
            double alpha = color.aykf();
            _ = this.Write(in alpha);
            if (withPrefix)
            {
                _ = this.Write('}');
            }
        }
        return this;
        #endregion
    }

    /// <summary>
    /// Writes a pen: a short resource string when chaf is true, a reference when the resolver
    /// supplies one, otherwise the chad colour and the remaining properties as labelled, separated
    /// fields.
    /// </summary>
    public ContentWriter WriteValue(
        Pen2 pen,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026142));
        }
        // Checked before the resolver lookup, so such pens are never written as references.
        if (pen.chaf())
        {
            return this.Write(ResourceStrings.GetString(-1865328994));
        }
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(pen, out int reference))
        {
            return this.WriteReference(reference);
        }
        // Braces are written only with the prefix, matching the closing brace written under the
        // same condition at the end.
        if (withPrefix)
        {
            _ = this.Write('{');
        }
        // The colour from chad is written through its own overload, so it can itself become a
        // reference while the rest of the pen is written in full.
        ContentWriter writer = this.WriteValue(pen.chad(), true).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026153));
        double width = pen.chae();
        writer = writer.Write(in width)
            .Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026150)).Write(pen.chah().ToString())
            .Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026165)).Write(pen.chai().ToString())
            .Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026053));
        double miterLimit = pen.chaj();
        _ = writer.Write(in miterLimit)
            .Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026071))
            .Write(pen.chak().ToString(ResourceStrings.GetString(-1865025797), CultureInfo.InvariantCulture));
        if (withPrefix)
        {
            _ = this.Write('}');
        }
        return this;
        #endregion
    }

    /// <summary>
    /// Writes a text run as its characters, span, style key, glyph index list, advance list and,
    /// when needed, glyph offset list; the withPrefix flag controls only the leading resource
    /// string.
    /// </summary>
    public ContentWriter WriteValue(
        TextRun4 run,
        jbw style,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026088));
        }
        // The key built from the style is written through the key overload, so the resolver can
        // replace it with a reference even though the run itself is never looked up.
        IStringResolver.CacheKey key = new IStringResolver.CacheKey(style);
        _ = this.Write(ResourceStrings.GetString(-1865026505))
            .Write(ListSlice<char>.ToText(run.GetCharacters()))
            .Write(ResourceStrings.GetString(-1865026524))
            .Write(ResourceStrings.GetString(-1865026518))
            .Write<IntPair>(run.GetSpan())
            .Write(ResourceStrings.GetString(-1865244128))
            .WriteValue(key, true);
        ListSlice<int> glyphIndices = run.GetGlyphIndices();
        _ = this.Write(ResourceStrings.GetString(-1865026530));
        for (int index = 0; index < glyphIndices.Count; index++)
        {
            if (index > 0)
            {
                _ = this.Write(ResourceStrings.GetString(-1865244128));
            }
            _ = this.Write(glyphIndices[index]);
        }
        _ = this.Write(']');
        ListSlice<int> advances = run.GetAdvances();
        _ = this.Write(ResourceStrings.GetString(-1865026548));
        for (int index = 0; index < advances.Count; index++)
        {
            if (index > 0)
            {
                _ = this.Write(ResourceStrings.GetString(-1865244128));
            }
            _ = this.Write(advances[index]);
        }
        _ = this.Write(']');
        ListSlice<GlyphOffset> offsets = run.GetOffsets();
        // Offsets are omitted entirely when every pair is zero; for (0,0),(0,0) nothing is
        // written, while (0,0),(1,0) writes both pairs in parentheses with the shared separator
        // between them.
        if (offsets.Any(offset => offset.cayh() != 0 || offset.cayi() != 0))
        {
            _ = this.Write(ResourceStrings.GetString(-1865026439));
            for (int index = 0; index < offsets.Count; index++)
            {
                if (index > 0)
                {
                    _ = this.Write(ResourceStrings.GetString(-1865244128));
                }
                GlyphOffset offset = offsets[index];
                _ = this.Write('(').Write(offset.cayh()).Write(',').Write(offset.cayi()).Write(')');
            }
            _ = this.Write(']');
        }
        _ = this.Write('}');
        return this;
        #endregion
    }

    /// <summary>
    /// Writes a style: the cawy value as a reference or in full, then the caxc value, the culture
    /// key and the bidi direction, closed by a brace.
    /// </summary>
    public ContentWriter WriteValue(
        jbw style)
    {
        #region Method body
        _ = this.Write(ResourceStrings.GetString(-1865026473));
        // The reference path writes an extra resource label before the number, unlike the other
        // overloads, which write the bare reference.
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(style.cawy(), out int reference))
        {
            _ = this.Write(ResourceStrings.GetString(-1865026492)).WriteReference(reference);
        }
        else
        {
            _ = this.WriteValue(style.cawy(), true);
        }
        _ = this.Write(ResourceStrings.GetString(-1865244128))
            .WriteValue(style.caxc(), true)
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865026488))
            .Write<CultureKey>(style.caxa())
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865026376))
            .Write<BidiDirection>(style.caxe())
            .Write('}');
        return this;
        #endregion
    }

    /// <summary>
    /// Writes the key's four fields in the same order and with the same labels the style overload
    /// uses, unless the resolver supplies a reference for the key.
    /// </summary>
    public ContentWriter WriteValue(
        IStringResolver.CacheKey key,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026413));
        }
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(key, out int reference))
        {
            return this.WriteReference(reference);
        }
        // The ceje and cejg values go through their own prefixed overloads, so either can itself
        // be written as a reference.
        return this.WriteValue(key.ceje, true)
            .Write(ResourceStrings.GetString(-1865244128))
            .WriteValue(key.cejg, true)
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865026488))
            .Write<CultureKey>(key.cejf)
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865026376))
            .Write<BidiDirection>(key.flags)
            .Write('}');
        #endregion
    }

    /// <summary>
    /// Writes a font's numeric metrics and then its cache specification, unless the resolver
    /// supplies a reference for the font.
    /// </summary>
    public ContentWriter WriteValue(
        TextFont font,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026431));
        }
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(font, out int reference))
        {
            return this.WriteReference(reference);
        }
        // The spec's family and source fall back to the same placeholder string used for a null
        // brush when they are null.
        FontCacheKey spec = font.GetSpec();
        ContentWriter writer = this.Write(ResourceStrings.GetString(-1865026518));
        double size = font.GetSize();
        writer = writer.Write(in size).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026307));
        double scale = font.GetScale();
        // Scale is the only metric here written with a format of its own instead of the default
        // one.
        writer = writer.Write(in scale, ResourceStrings.GetString(-1865026336)).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026338));
        double ascent = font.Ascent();
        writer = writer.Write(in ascent).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026368));
        double descent = font.Descent();
        return writer.Write(in descent)
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865028816))
            .Write(ResourceStrings.GetString(-1865028829))
            .Write(spec.GetResolvedFamily() ?? ResourceStrings.GetString(-1865300008))
            .Write(ResourceStrings.GetString(-1865244128))
            .Write(ResourceStrings.GetString(-1865028846))
            .Write(spec.GetFontSource()?.ToString() ?? ResourceStrings.GetString(-1865300008))
            .Write(ResourceStrings.GetString(-1865028863))
            .Write(ResourceStrings.GetString(-1865028745))
            .Write(spec.GetMaxLength())
            .Write('}')
            .Write('}');
        #endregion
    }

    /// <summary>
    /// Writes a path as its fill rule, its transform through the matrix overload, and then one
    /// entry per segment, with a closing marker emitted after each figure flagged by ctdh.
    /// </summary>
    public ContentWriter WriteValue(
        PathBuilder path)
    {
        #region Method body
        ContentWriter writer = this.Write(ResourceStrings.GetString(-1865028763)).Write(ResourceStrings.GetString(-1865028760)).Write<FillRule>(path.csvj()).Write(ResourceStrings.GetString(-1865244128));
        Matrix3x2 transform = path.csvh();
        _ = writer.WriteValue(in transform).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865028776));
        // Records whether the figure currently being written asked for the closing marker; the
        // marker is written when the next figure starts or after the last segment, so it always
        // follows that figure's own segments.
        bool closePending = false;
        PathBuilder.PathSegmentEnumerator segments = path.csvr();
        // The finally block disposes the enumerator even when a write throws partway through the
        // segments.
        try
        {
            while (segments.MoveNext())
            {
                PathBuilder.PathSegment segment = segments.Current;
                switch (segment.ctbh())
                {
                // Each case casts by the reported kind, so a segment whose kind does not match its
                // runtime type throws InvalidCastException; kinds not listed write nothing.
                case PathBuilder.SegmentKind.Figure:
                    if (closePending)
                    {
                        _ = this.Write(ResourceStrings.GetString(-1865028681));
                    }
                    PathBuilder.PathFigure figure = (PathBuilder.PathFigure)segment;
                    Vector2 start = figure.ctdf();
                    _ = this.Write(ResourceStrings.GetString(-1865028674)).Write(in start.X).Write(',').Write(in start.Y).Write(ResourceStrings.GetString(-1865028699));
                    // For figure A flagged true, a line, figure B flagged false and a line, the
                    // output is A's start, its line, the marker, B's start, its line, and no final
                    // marker.
                    closePending = figure.ctdh();
                    break;

                case PathBuilder.SegmentKind.Line:
                    PathBuilder.PathLine line = (PathBuilder.PathLine)segment;
                    Vector2 lineEnd = line.ctcp();
                    _ = this.Write(ResourceStrings.GetString(-1865028692)).Write(in lineEnd.X).Write(',').Write(in lineEnd.Y).Write(ResourceStrings.GetString(-1865028699));
                    break;

                case PathBuilder.SegmentKind.QuadraticBezier:
                    PathBuilder.PathQuadraticBezier quadratic = (PathBuilder.PathQuadraticBezier)segment;
                    Vector2 quadraticControl = quadratic.cszo();
                    Vector2 quadraticEnd = quadratic.cszp();
                    _ = this.Write(ResourceStrings.GetString(-1865028717))
                        .Write(in quadraticControl.X).Write(',').Write(in quadraticControl.Y).Write(',')
                        .Write(in quadraticEnd.X).Write(',').Write(in quadraticEnd.Y)
                        .Write(ResourceStrings.GetString(-1865028699));
                    break;

                case PathBuilder.SegmentKind.Bezier:
                    PathBuilder.PathBezier bezier = (PathBuilder.PathBezier)segment;
                    Vector2 firstControl = bezier.ctah();
                    Vector2 secondControl = bezier.ctai();
                    Vector2 bezierEnd = bezier.ctaj();
                    _ = this.Write(ResourceStrings.GetString(-1865028711))
                        .Write(in firstControl.X).Write(',').Write(in firstControl.Y).Write(',')
                        .Write(in secondControl.X).Write(',').Write(in secondControl.Y).Write(',')
                        .Write(in bezierEnd.X).Write(',').Write(in bezierEnd.Y)
                        .Write(ResourceStrings.GetString(-1865028699));
                    break;

                // Arc values are written in the order radius from anzz, radius from aoab, csxm,
                // csxl and end point; the two flags are written as True or False.
                case PathBuilder.SegmentKind.Arc:
                    PathBuilder.PathArc arc = (PathBuilder.PathArc)segment;
                    SizeD radius = arc.csxj();
                    double radiusX = radius.anzz();
                    double radiusY = radius.aoab();
                    Vector2 arcEnd = arc.csxk();
                    _ = this.Write(ResourceStrings.GetString(-1865028721))
                        .Write(in radiusX).Write(',')
                        .Write(in radiusY).Write(',')
                        .Write<bool>(arc.csxm()).Write(',')
                        .Write<bool>(arc.csxl()).Write(',')
                        .Write(in arcEnd.X).Write(',').Write(in arcEnd.Y)
                        .Write(ResourceStrings.GetString(-1865028699));
                    break;
                }
            }
        }
        finally
        {
            segments.Dispose();
        }
        // Handles a flagged last figure, which has no following figure to trigger the marker.
        if (closePending)
        {
            _ = this.Write(ResourceStrings.GetString(-1865028681));
        }
        return this.Write(ResourceStrings.GetString(-1865028618)).Write('}');
        #endregion
    }

    /// <summary>
    /// Writes a brush inside braces using the first matching type; a null brush writes only the
    /// placeholder, without braces.
    /// </summary>
    public ContentWriter WriteValue(Brush4? brush, bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865028611));
        }
        if (brush == null)
        {
            _ = this.Write(ResourceStrings.GetString(-1865300008));
            return this;
        }
        _ = this.Write('{');
        // Type tests run in order and the first match wins; a brush of any other type writes a
        // fixed resource string between the braces.
        if (brush is StretchFill stretch)
        {
            ContentWriter writer = this.Write(ResourceStrings.GetString(-1865028626));
            BoundingBox6 bounds = stretch.bueh();
            _ = writer.Write(bounds.ToString(ResourceStrings.GetString(-1865025797), CultureInfo.InvariantCulture))
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865028647))
                .Write<bool>(stretch.__nd1bbe12c79d3622008880979());
        }
        else if (brush is StackBrushSource stack)
        {
            ContentWriter writer = this.Write(ResourceStrings.GetString(-1865029070)).Write<bool>(stack.bmjj()).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865029074));
            double offset = stack.bmjk();
            _ = writer.Write(in offset);
        }
        else if (brush is TileBrushSource tile)
        {
            ContentWriter writer = this.Write(ResourceStrings.GetString(-1865029091));
            Alignment alignment = tile.pho();
            // Vector2 fields below use the angle-bracket form from the Vector2 overload.
            writer = writer.Write(alignment.ToString()).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026307));
            Vector2 origin = tile.php();
            writer = writer.Write(in origin).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865029107));
            Vector2 scale = tile.phq();
            writer = writer.Write(in scale).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865026254));
            Vector2 spacing = tile.phr();
            _ = writer.Write(in spacing).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865028647)).Write<bool>(tile.__nd1bbe12c79d3622008880979());
        }
        else if (brush is BrushMapping mapping)
        {
            ContentWriter writer = this.Write(ResourceStrings.GetString(-1865028996));
            Alignment? background = mapping.GetBackground();
            string backgroundText = background?.ToString() ?? ResourceStrings.GetString(-1865300008);
            writer = writer.Write(backgroundText).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865029016));
            // Viewport and viewbox use the composite Bounds form, with their size part in square
            // brackets.
            Bounds viewport = mapping.GetViewport();
            writer = writer.Write(in viewport).Write(ResourceStrings.GetString(-1865244128)).Write(ResourceStrings.GetString(-1865029031));
            Bounds viewbox = mapping.GetViewbox();
            _ = writer.Write(in viewbox)
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029047))
                .Write(mapping.GetViewboxUnits().ToString())
                .Write(ResourceStrings.GetString(-1865244128))
                .WriteValue(in mapping.ceum);
        }
        else
        {
            _ = this.Write(ResourceStrings.GetString(-1865028956));
        }
        return this.Write('}');
        #endregion
    }

    /// <summary>
    /// Writes an image with a prefix chosen by its runtime type, then either a reference or its
    /// size, an optional crop and content specific to its type inside braces.
    /// </summary>
    public ContentWriter WriteValue(
        ImageSource2 image,
        bool withPrefix)
    {
        #region Method body
        // The prefix tag is chosen by the same type tests used for the content below, and the
        // colon is added only here.
        if (withPrefix)
        {
            if (image is External.Svg.SvgPatternSource)
            {
                _ = this.Write(ResourceStrings.GetString(-1865028961));
            }
            else if (image is PictureFillSource)
            {
                _ = this.Write(ResourceStrings.GetString(-1865028984));
            }
            else if (image is BoolGridDrawable)
            {
                _ = this.Write(ResourceStrings.GetString(-1865028882));
            }
            else
            {
                _ = this.Write(ResourceStrings.GetString(-1865028924));
            }
            _ = this.Write(':');
        }
        // Unlike most overloads, the prefix and colon are written before this lookup, so a
        // reference follows them directly.
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(image, out int reference))
        {
            return this.WriteReference(reference);
        }
        ContentWriter writer = this.Write('{').Write(ResourceStrings.GetString(-1865026518));
        SizeD size = image.Size;
        _ = writer.Write(in size).Write(ResourceStrings.GetString(-1865244128));
        BoundingBox6 crop = image.Crop;
        // Crop is written only when it differs from the default value, so images without a crop
        // produce no crop field.
        if (crop != default(BoundingBox6))
        {
            _ = this.Write(ResourceStrings.GetString(-1865029319))
                .Write(crop.ToString(ResourceStrings.GetString(-1865025797), CultureInfo.InvariantCulture))
                .Write(ResourceStrings.GetString(-1865244128));
        }
        // Image content is represented by a hash of its stream through WriteRaw(Stream), not by
        // the stream's bytes.
        if (image is External.Svg.SvgPatternSource svg)
        {
            _ = this.WriteRaw(svg.DataStream);
        }
        else if (image is PictureFillSource picture)
        {
            // The picture is read through its IImageCropping interface; its hashed stream is
            // followed by the effects, two optional strings and an optional alpha, each null
            // replaced by the placeholder.
            IImageCropping cropping = picture;
            ContentWriter pictureWriter = this.WriteRaw(cropping.__ncce18350e67df6d7db1076c9())
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029331))
                .Write<GemBox.Drawing.Imaging.BitmapEffects>(cropping.GetEffects())
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029346))
                .Write(cropping.cyvc ?? ResourceStrings.GetString(-1865300008))
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029375))
                .Write(cropping.cyvd ?? ResourceStrings.GetString(-1865300008))
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029250));
            int? alpha = cropping.GetAlpha();
            string alphaText = alpha?.ToString(ResourceStrings.GetString(-1865025797), CultureInfo.InvariantCulture) ?? ResourceStrings.GetString(-1865300008);
            _ = pictureWriter.Write(alphaText);
        }
        else if (image is CachedResource cached)
        {
            Stream stream = cached.__ncce18350e67df6d7db1076c9();
            _ = this.WriteRaw(stream);
        }
        else if (image is BoolGridDrawable grid)
        {
            _ = this.Write(ResourceStrings.GetString(-1865026284))
                .Write<PatternKind>((PatternKind)grid.Depth())
                .Write(ResourceStrings.GetString(-1865244128))
                .Write(ResourceStrings.GetString(-1865029294))
                .Write(grid.Depth());
        }
        else
        {
            _ = this.Write(image.ToString());
        }
        _ = this.Write('}');
        return this;
        #endregion
    }

    /// <summary>
    /// A null value writes nothing at all, not even the prefix.
    /// </summary>
    public ContentWriter WriteValue(ColorValue? value, bool withPrefix)
    {
        #region Method body
        if (value == null)
        {
            return this;
        }
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865029310));
        }
        _ = this.Write('{').Write(ResourceStrings.GetString(-1865029197)).Write<bool>(value.IsMask()).Write(ResourceStrings.GetString(-1865244128));
        // The transfer table field is included only when it has entries, so an empty table leaves
        // no trace in the output.
        if (value.GetTransferTable().Count > 0)
        {
            _ = this.WriteValue(value.GetTransferTable(), true).Write(ResourceStrings.GetString(-1865244128));
        }
        _ = this.WriteValue(value.GetSamples(), true).Write('}');
        return this;
        #endregion
    }

    /// <summary>
    /// Writes bytes as a bracketed decimal list unless the resolver supplies a reference; 1 and 255
    /// become the two numbers inside brackets with the shared separator between them.
    /// </summary>
    public ContentWriter WriteValue(
        ListSlice<byte> bytes,
        bool withPrefix)
    {
        #region Method body
        if (withPrefix)
        {
            _ = this.Write(ResourceStrings.GetString(-1865029205));
        }
        if (this.IsTrackingEnabled() && this.resolver.__n3e020dddbe47668006ec04e7(bytes, out int reference))
        {
            return this.WriteReference(reference);
        }
        _ = this.Write('[');
        for (int index = 0; index < bytes.Count; index++)
        {
            byte item = bytes[index];
            if (index > 0)
            {
                _ = this.Write(ResourceStrings.GetString(-1865244128));
            }
            _ = this.Write<byte>(item);
        }
        return this.Write(']');
        #endregion
    }

    /// <summary>
    /// BitConverter.ToString gives uppercase hex pairs joined by separators (95 characters for a
    /// 32-byte SHA-256 hash), and every occurrence of a resource string is then removed from that
    /// text.
    /// </summary>
    public string ToHexHash(Stream stream)
    {
        #region Method body
        return BitConverter.ToString(ContentWriter.ComputeSha256(stream)).Replace(ResourceStrings.GetString(-1865220544), string.Empty);
        #endregion
    }

    /// <summary>
    /// Hashes the stream from its current position to the end; a seekable stream is rewound to
    /// where it started, while a non-seekable one is left consumed.
    /// </summary>
    public static byte[] ComputeSha256(
        Stream stream)
    {
        #region Method body
        if (stream == null)
        {
            throw new ArgumentNullException(ResourceStrings.GetString(-1865029233));
        }
        using (SHA256 sha = SHA256.Create())
        {
            // For a seekable 100-byte stream at position 10, bytes 10 to 99 are hashed and the
            // position is set back to 10 afterwards.
            long position = 0L;
            bool canSeek = stream.CanSeek;
            if (canSeek)
            {
                position = stream.Position;
            }
            // Non-seekable streams are first buffered in memory so ComputeHash reads a stream
            // whose position is known.
            byte[] hash = sha.ComputeHash(canSeek ? stream : ContentWriter.CopyToMemory(stream));
            if (canSeek)
            {
                _ = stream.Seek(position, SeekOrigin.Begin);
            }
            return hash;
        }
        #endregion
    }

    /// <summary>
    /// Copies from the source's current position onward; the source is not rewound.
    /// </summary>
    private static MemoryStream CopyToMemory(
        Stream stream)
    {
        #region Method body
        MemoryStream memory = new MemoryStream();
        stream.CopyTo(memory);
        // Reset so the hash reads the copy from its first byte rather than from its end.
        memory.Position = 0L;
        return memory;
        #endregion
    }

    /// <summary>
    /// The base class holds nothing to release; subclasses override this to dispose their output
    /// target.
    /// </summary>
    public virtual void Dispose()
    {
        #region Method body
        #endregion
    }
}
