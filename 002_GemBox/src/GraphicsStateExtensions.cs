/*
 * Keeps a content stream's graphics state in step with a target state, using copy-on-write edits
 * and an object cache. Every Set method compares one property of the current state with a new
 * value. Before changing anything it clones a cached state through the ForModifying helpers, then
 * reports whether output is needed. The Resolve methods hand edited states to the context's
 * ObjectCache through GetOrAdd and keep the instance it returns. ApplyChanges pushes each
 * component of a given state through those setters and writes what reports a change, either as
 * content operators or into one lazily built GraphicsStateResource that is canonicalized and
 * written as an ExtGState. ApplyHandlers goes the other way and dispatches each key of a
 * resource's dictionary to the handler registered under that name.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal static class GraphicsStateExtensions
{
    /// <summary>
    /// Maps a graphics-state parameter name to the handler that applies it. The key is each
    /// handler's GetKey().GetName(), so ApplyHandlers can dispatch straight on the keys of a
    /// resource dictionary. The map is built once, in the static initializer. ToDictionary throws
    /// if two handlers report the same name, and that failure would surface as a type
    /// initialization error the first time this class is touched.
    /// </summary>
    internal static readonly IDictionary<PdfName, ContentFormatHandler> HandlersByName = new ContentFormatHandler[] { new StrokeWidthHandler(), new LineCapHandler(), new LineJoinHandler(), new MiterLimitHandler(), new DashPatternHandler(), new NameKeyAccessor(), new OverprintStrokeHandler(), new BooleanValueHandler(), new PdfIntegerHandler(), new FontResourceHandler(), new PdfObjectHandler(), new ObjectAccessor2(), new UndercolorRemovalHandler(), new UndercolorRemoval2Handler(), new PdfContentOperator(), new PdfObjectHandler2(), new PdfObjectComparer(), new PdfNumberHandler(), new NumberSerializer(), new StrokeAdjustDescriptor(), new ContentObjectComparer(), new PdfObjectAdapter(), new StrokeOpacityHandler(), new FillOpacityHandler(), new PdfBooleanHandler(), new KnockoutAccessor(), new BlackPointCompensationHandler(), new PdfPointValueHandler() }.ToDictionary(handler => handler.GetKey().GetName(), handler => handler);

    /// <summary>
    /// Interns the stream's whole graphics state. When the state is not yet cached, the context's
    /// ObjectCache.GetOrAdd supplies the instance to keep, and SetGraphicsState installs it. Call
    /// this after a series of edits, so that later ReferenceEquals checks (such as the early exit
    /// in ApplyChanges) can match the state against other instances taken from the same cache.
    /// </summary>
    public static void ResolveState(this ContentStream content)
    {
        var state = content.GetGraphicsState();
        if (!state.IsCached())
        {
            content.SetGraphicsState(content.GetContext().ObjectCache.GetOrAdd(state));
        }
    }

    /// <summary>
    /// Interns a state held by the caller rather than the stream's own, using the cache passed in.
    /// Only the ref argument is replaced; the stream's graphics state is not read or changed.
    /// </summary>
    public static void ResolveState(this ContentStream content, ref TextAppearance state, PdfObjectCache cache)
    {
        if (!state.IsCached())
        {
            state = cache.GetOrAdd(state);
        }
    }

    /// <summary>
    /// Same as the overload above, but the cache comes from the stream's context. ApplyChanges
    /// calls this on lastState before it compares references.
    /// </summary>
    public static void ResolveState(this ContentStream content, ref TextAppearance state)
    {
        if (!state.IsCached())
        {
            state = content.GetContext().ObjectCache.GetOrAdd(state);
        }
    }

    /// <summary>
    /// Variant of the ref overload that also returns the interned state, so it can be used inside
    /// an expression. An already cached state is returned unchanged and is not looked up again.
    /// </summary>
    public static TextAppearance ResolveStateRef(this ContentStream content, ref TextAppearance state)
    {
        if (state.IsCached())
        {
            return state;
        }

        state = content.GetContext().ObjectCache.GetOrAdd(state);
        return state;
    }

    /// <summary>
    /// Interns the fill component, which GetPosition returns, on its own. A cached component comes
    /// back as is. Otherwise the instance from GetOrAdd is stored back with SetPosition, and that
    /// same instance is returned, because the assignment inside the argument feeds both uses.
    /// </summary>
    public static FillColorState ResolveFillState(this ContentStream content)
    {
        var fill = content.GetGraphicsState().GetPosition();
        if (fill.IsCached())
        {
            return fill;
        }

        content.GetGraphicsState().SetPosition(fill = content.GetContext().ObjectCache.GetOrAdd(fill));
        return fill;
    }

    /// <summary>
    /// Stroke counterpart of ResolveFillState. The stroke component is read with GetBounds and
    /// stored back with SetBounds.
    /// </summary>
    public static StrokeStyle3 ResolveStrokeState(this ContentStream content)
    {
        var stroke = content.GetGraphicsState().GetBounds();
        if (stroke.IsCached())
        {
            return stroke;
        }

        content.GetGraphicsState().SetBounds(stroke = content.GetContext().ObjectCache.GetOrAdd(stroke));
        return stroke;
    }

    /// <summary>
    /// Text counterpart. The text component is read with GetGlyphs and replaced with SetGlyphs once
    /// it is interned.
    /// </summary>
    public static TextState ResolveTextState(this ContentStream content)
    {
        var text = content.GetGraphicsState().GetGlyphs();
        if (text.IsCached())
        {
            return text;
        }

        content.GetGraphicsState().SetGlyphs(text = content.GetContext().ObjectCache.GetOrAdd(text));
        return text;
    }

    /// <summary>
    /// Transparency counterpart. The ExtGState component is read with GetLine and replaced with
    /// SetLine.
    /// </summary>
    public static ExtGState ResolveTransparencyState(this ContentStream content)
    {
        var transparency = content.GetGraphicsState().GetLine();
        if (transparency.IsCached())
        {
            return transparency;
        }

        content.GetGraphicsState().SetLine(transparency = content.GetContext().ObjectCache.GetOrAdd(transparency));
        return transparency;
    }

    /// <summary>
    /// Rendering counterpart. The BorderStyle component is read with GetBorder and replaced with
    /// SetBorder.
    /// </summary>
    public static BorderStyle ResolveRenderingState(this ContentStream content)
    {
        var rendering = content.GetGraphicsState().GetBorder();
        if (rendering.IsCached())
        {
            return rendering;
        }

        content.GetGraphicsState().SetBorder(rendering = content.GetContext().ObjectCache.GetOrAdd(rendering));
        return rendering;
    }

    /// <summary>
    /// Replaces a caller-held state only when newValue is a different instance. The test is by
    /// reference, so an equal but separate copy still counts as a change and returns true. When the
    /// new state is not cached, the stream is passed to ObjectCache.SetCurrentObject. Passing the
    /// same instance returns false and touches nothing.
    /// </summary>
    public static bool SetStateIfChanged(this ContentStream content, ref TextAppearance state, TextAppearance newValue)
    {
        if (!ReferenceEquals(state, newValue))
        {
            state = newValue;
            if (!newValue.IsCached())
            {
                content.GetContext().ObjectCache.SetCurrentObject(content);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Installs a whole fill component. When that exact instance is already installed, the
    /// copy-on-write step is skipped, so a cached graphics state stays shared.
    /// </summary>
    public static void SetFillState(this ContentStream content, FillColorState state)
    {
        if (!ReferenceEquals(content.GetGraphicsState().GetPosition(), state))
        {
            content.GetGraphicsStateForModifying().SetPosition(state);
        }
    }

    /// <summary>
    /// Selects a fill color space and resets the fill color to that space's default; a true result
    /// tells the caller to emit output. Three cases are checked in order: a different space
    /// instance (both space and default color are set), the same space with a non-default color
    /// (only the color is reset), and finally the reuse request. Spaces are compared by reference,
    /// so two equivalent PdfColorSpace objects that are separate instances count as different.
    /// </summary>
    public static bool SetFillColorSpace(this ContentStream content, PdfColorSpace colorSpace, bool reuseCurrentValue)
    {
        var fill = content.GetGraphicsState().GetPosition();
        if (!ReferenceEquals(fill.GetColorSpace(), colorSpace))
        {
            fill = content.GetFillStateForModifying();

            fill.SetColorSpace(colorSpace);
            // A newly selected space always starts from its own default color. The previous color
            // value is not carried across spaces.
            fill.SetColorValue(colorSpace.GetDefaultColor());
            return true;
        }

        if (!fill.IsDefaultColor())
        {
            content.GetFillStateForModifying().SetColorValue(colorSpace.GetDefaultColor());
            return true;
        }

        // reuseCurrentValue forces one true result even when nothing differs. If the Color change
        // flag is still clear, it is added and the caller emits the color again. Because the flag
        // then stays set, a second identical call returns false.
        if (reuseCurrentValue && fill.LacksChange(FillColorState.ChangeFlags.Color))
        {
            content.GetFillStateForModifying().AddChange(FillColorState.ChangeFlags.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets only the fill color value, comparing it with Equals on ColorValue4. The color space is
    /// neither checked nor changed here.
    /// </summary>
    public static bool SetFillColorValue(this ContentStream content, ColorValue4 color, bool reuseCurrentValue)
    {
        var fill = content.GetGraphicsState().GetPosition();
        if (!fill.GetColorValue().Equals(color))
        {
            content.GetFillStateForModifying().SetColorValue(color);
            return true;
        }

        if (reuseCurrentValue && fill.LacksChange(FillColorState.ChangeFlags.Color))
        {
            content.GetFillStateForModifying().AddChange(FillColorState.ChangeFlags.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Combined space-and-value setter; its out flags tell the color writer what to emit. A
    /// different space gives (true, true). The same space with a different value gives (false,
    /// true). A reuse request on a clear Color flag gives (true, true), so both are written again.
    /// Nothing to do gives (false, false) and a false result. Example: the current space is S with
    /// value v, and the call passes S and w, where w is not equal to v. Only the value is set, and
    /// colorSpaceChanged is false.
    /// </summary>
    public static bool SetFillColorSpaceAndValue(this ContentStream content, PdfColorSpace colorSpace, ColorValue4 color, out bool colorSpaceChanged, out bool colorSet, bool reuseCurrentValue)
    {
        var fill = content.GetGraphicsState().GetPosition();
        if (!ReferenceEquals(fill.GetColorSpace(), colorSpace))
        {
            fill = content.GetFillStateForModifying();

            fill.SetColorSpace(colorSpace);
            // Unlike SetFillColorSpace, this stores the caller's color with the new space rather
            // than the space's default.
            fill.SetColorValue(color);

            colorSpaceChanged = true;
            colorSet = true;
            return true;
        }

        if (!fill.GetColorValue().Equals(color))
        {
            content.GetFillStateForModifying().SetColorValue(color);

            colorSpaceChanged = false;
            colorSet = true;
            return true;
        }

        if (reuseCurrentValue && fill.LacksChange(FillColorState.ChangeFlags.Color))
        {
            content.GetFillStateForModifying().AddChange(FillColorState.ChangeFlags.Color);

            colorSpaceChanged = true;
            colorSet = true;
            return true;
        }

        colorSpaceChanged = false;
        colorSet = false;
        return false;
    }

    /// <summary>
    /// Wrapper that splits a PdfColor into its Space and its color value and discards both out
    /// flags.
    /// </summary>
    public static bool SetFillColor(this ContentStream content, PdfColor color, bool reuseCurrentValue)
    {
        return content.SetFillColorSpaceAndValue(color.Space, color.GetColorValue(), out _, out _, reuseCurrentValue);
    }

    /// <summary>
    /// Fill alpha is compared with Comparers.Comparer2 rather than ==. The Alpha change flag drives
    /// the reuse path. ApplyChanges routes this value into the ExtGState resource, not into an
    /// operator.
    /// </summary>
    public static bool SetFillAlpha(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var fill = content.GetGraphicsState().GetPosition();
        if (!Comparers.Comparer2.Equals(fill.GetAlpha(), newValue))
        {
            content.GetFillStateForModifying().SetAlpha(newValue);
            return true;
        }

        if (reuseCurrentValue && fill.LacksChange(FillColorState.ChangeFlags.Alpha))
        {
            content.GetFillStateForModifying().AddChange(FillColorState.ChangeFlags.Alpha);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Installs a whole stroke component. When the instance is already current, the graphics state
    /// is not cloned.
    /// </summary>
    public static void SetStrokeState(this ContentStream content, StrokeStyle3 style)
    {
        if (!ReferenceEquals(content.GetGraphicsState().GetBounds(), style))
        {
            content.GetGraphicsStateForModifying().SetBounds(style);
        }
    }

    /// <summary>
    /// Stroke counterpart of SetFillColorSpace. On StrokeStyle3 the color value is read and written
    /// through GetPattern and SetPattern. The reuse test uses IsUnchanged, and MarkChanged sets the
    /// flag.
    /// </summary>
    public static bool SetStrokeColorSpace(this ContentStream content, PdfColorSpace colorSpace, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!ReferenceEquals(style.GetColorSpace(), colorSpace))
        {
            style = content.GetStrokeStateForModifying();
            style.SetColorSpace(colorSpace);
            // As with fill, a new stroke space starts at the default color of that space.
            style.SetPattern(colorSpace.GetDefaultColor());
            return true;
        }

        if (!style.IsDefaultColor())
        {
            content.GetStrokeStateForModifying().SetPattern(colorSpace.GetDefaultColor());
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.Color))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the stroke color value only. It has the same two ways to return true as the fill
    /// version: a different value, or a reuse request while the Color flag is still clear.
    /// </summary>
    public static bool SetStrokeColorValue(this ContentStream content, ColorValue4 color, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!style.GetPattern().Equals(color))
        {
            content.GetStrokeStateForModifying().SetPattern(color);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.Color))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.Color);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke twin of SetFillColorSpaceAndValue, with the same four out-flag outcomes.
    /// WriteStrokeChanges passes those flags on to WriteStrokeColor.
    /// </summary>
    public static bool SetStrokeColorSpaceAndValue(this ContentStream content, PdfColorSpace colorSpace, ColorValue4 color, out bool colorSpaceChanged, out bool colorSet, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!ReferenceEquals(style.GetColorSpace(), colorSpace))
        {
            style = content.GetStrokeStateForModifying();
            style.SetColorSpace(colorSpace);
            style.SetPattern(color);

            colorSpaceChanged = true;
            colorSet = true;
            return true;
        }

        if (!style.GetPattern().Equals(color))
        {
            content.GetStrokeStateForModifying().SetPattern(color);

            colorSpaceChanged = false;
            colorSet = true;
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.Color))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.Color);

            colorSpaceChanged = true;
            colorSet = true;
            return true;
        }

        colorSpaceChanged = false;
        colorSet = false;
        return false;
    }

    /// <summary>
    /// Wrapper that splits a PdfColor and ignores the out flags, as SetFillColor does.
    /// </summary>
    public static bool SetStrokeColor(this ContentStream content, PdfColor color, bool reuseCurrentValue)
    {
        return content.SetStrokeColorSpaceAndValue(color.Space, color.GetColorValue(), out _, out _, reuseCurrentValue);
    }

    /// <summary>
    /// Worked example of the rule shared by the scalar setters below. With a current width of 2 and
    /// the Width flag clear, SetLineWidth(2, true) marks Width and returns true. Repeating that
    /// call returns false, because the flag is now set. SetLineWidth(3, false) stores 3 and returns
    /// true whatever the flag holds.
    /// </summary>
    public static bool SetLineWidth(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!Comparers.Comparer2.Equals(style.GetWidth(), newValue))
        {
            content.GetStrokeStateForModifying().SetWidth(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.Width))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.Width);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Line cap, compared with != on PdfLineCap. Apart from that it uses the same set-or-mark logic
    /// as SetLineWidth.
    /// </summary>
    public static bool SetLineCap(this ContentStream content, PdfLineCap newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (style.GetLineCap() != newValue)
        {
            content.GetStrokeStateForModifying().SetLineCap(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.LineCap))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.LineCap);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Line join, compared with != on PdfLineJoin, and using the LineJoin change flag for reuse.
    /// </summary>
    public static bool SetLineJoin(this ContentStream content, PdfLineJoin newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (style.GetLineJoin() != newValue)
        {
            content.GetStrokeStateForModifying().SetLineJoin(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.LineJoin))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.LineJoin);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Miter limit, compared through Comparers.Comparer2 like the other double-valued settings.
    /// </summary>
    public static bool SetMiterLimit(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!Comparers.Comparer2.Equals(style.GetMiterLimit(), newValue))
        {
            content.GetStrokeStateForModifying().SetMiterLimit(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.MiterLimit))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.MiterLimit);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The dash pattern is compared with the != operator of PdfLineDashPattern. Whether two equal
    /// patterns held in different instances match therefore depends on how that type defines the
    /// operator.
    /// </summary>
    public static bool SetDashPattern(this ContentStream content, PdfLineDashPattern newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (style.GetDashPattern() != newValue)
        {
            content.GetStrokeStateForModifying().SetDashPattern(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.DashPattern))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.DashPattern);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke adjustment is a plain bool comparison. CollectStrokeChanges records a change to it in
    /// the ExtGState resource.
    /// </summary>
    public static bool SetStrokeAdjustment(this ContentStream content, bool newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (style.GetIsAdjusted() != newValue)
        {
            content.GetStrokeStateForModifying().SetIsAdjusted(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.IsAdjusted))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.IsAdjusted);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stroke alpha, compared through Comparers.Comparer2. Like fill alpha, ApplyChanges sends it
    /// to the resource rather than to an operator.
    /// </summary>
    public static bool SetStrokeAlpha(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var style = content.GetGraphicsState().GetBounds();
        if (!Comparers.Comparer2.Equals(style.GetAlpha(), newValue))
        {
            content.GetStrokeStateForModifying().SetAlpha(newValue);
            return true;
        }

        if (reuseCurrentValue && style.IsUnchanged(StrokeStyle3.StrokeChange.Alpha))
        {
            content.GetStrokeStateForModifying().MarkChanged(StrokeStyle3.StrokeChange.Alpha);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Installs a whole text component. The same-instance check avoids needless copy-on-write.
    /// </summary>
    public static void SetTextState(this ContentStream content, TextState state)
    {
        if (!ReferenceEquals(content.GetGraphicsState().GetGlyphs(), state))
        {
            content.GetGraphicsStateForModifying().SetGlyphs(state);
        }
    }

    /// <summary>
    /// The text setters follow the same scheme. TextState.IsNotSet is the reuse test, and AddFlags
    /// marks the flag.
    /// </summary>
    public static bool SetCharacterSpacing(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (!Comparers.Comparer2.Equals(state.GetCharacterSpacing(), newValue))
        {
            content.GetTextStateForModifying().SetCharacterSpacing(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.CharacterSpacing))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.CharacterSpacing);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Word spacing: the same compare, set or mark pattern, with the WordSpacing flag.
    /// </summary>
    public static bool SetWordSpacing(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (!Comparers.Comparer2.Equals(state.GetWordSpacing(), newValue))
        {
            content.GetTextStateForModifying().SetWordSpacing(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.WordSpacing))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.WordSpacing);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Horizontal scaling is stored as a fraction. WriteTextChanges multiplies it by 100 before
    /// writing, so 0.8 stored here is written as 80.
    /// </summary>
    public static bool SetHorizontalScaling(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (!Comparers.Comparer2.Equals(state.GetHorizontalScaling(), newValue))
        {
            content.GetTextStateForModifying().SetHorizontalScaling(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.HorizontalScaling))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.HorizontalScaling);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leading, compared through Comparers.Comparer2 and flagged with Leading.
    /// </summary>
    public static bool SetLeading(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (!Comparers.Comparer2.Equals(state.GetLeading(), newValue))
        {
            content.GetTextStateForModifying().SetLeading(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.Leading))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.Leading);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets font and size together. The result is true when either one changes, or when a reuse
    /// request finds the Font flag clear. WriteTextChanges writes font and size as a pair whenever
    /// this returns true.
    /// </summary>
    public static bool SetFont(this ContentStream content, PdfBasicFont newValue, double newSize, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        // Fonts are compared by reference. A different font object always stores the font and the
        // size together, even when the size itself is unchanged.
        if (!ReferenceEquals(state.GetFont(), newValue))
        {
            state = content
                .GetTextStateForModifying();

            state.SetFont(newValue);
            state.SetFontSize(newSize);
            return true;
        }

        // Same font with a different size: only the size is replaced.
        if (!Comparers.Comparer2.Equals(state.GetFontSize(), newSize))
        {
            content
                .GetTextStateForModifying()
                .SetFontSize(newSize);
            return true;
        }

        // There is a single Font flag for both parts, so a reuse request causes the pair to be
        // written again.
        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.Font))
        {
            content
                .GetTextStateForModifying()
                .AddFlags(TextState.TextStateFlags.Font);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Text rendering mode. The Fill, Stroke and Clip toggles below all pass through this setter.
    /// </summary>
    public static bool SetRenderingMode(this ContentStream content, PaintMode newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (state.GetRenderingMode() != newValue)
        {
            content.GetTextStateForModifying().SetRenderingMode(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.RenderingMode))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.RenderingMode);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Text rise, compared through Comparers.Comparer2 and flagged with Rise.
    /// </summary>
    public static bool SetRise(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (!Comparers.Comparer2.Equals(state.GetRise(), newValue))
        {
            content.GetTextStateForModifying().SetRise(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.Rise))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.Rise);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Knockout is kept with the text component, but CollectTextChanges writes it to the ExtGState
    /// resource rather than as an operator.
    /// </summary>
    public static bool SetKnockout(this ContentStream content, bool newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetGlyphs();
        if (state.GetKnockout() != newValue)
        {
            content.GetTextStateForModifying().SetKnockout(newValue);
            return true;
        }

        if (reuseCurrentValue && state.IsNotSet(TextState.TextStateFlags.Knockout))
        {
            content.GetTextStateForModifying().AddFlags(TextState.TextStateFlags.Knockout);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests the Fill part of the current text rendering mode through
    /// PaintOperatorExtensions.HasPaint. Stroke and Clip have matching pairs below.
    /// </summary>
    public static bool IsFillEnabled(this ContentStream content)
    {
        return PaintOperatorExtensions.HasPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Fill);
    }

    /// <summary>
    /// Rebuilds the rendering mode with only the Fill part switched, then always passes
    /// reuseCurrentValue as true. A call that changes nothing therefore still marks the
    /// RenderingMode flag if it was clear.
    /// </summary>
    public static void SetFillEnabled(this ContentStream content, bool isEnabled)
    {
        content.SetRenderingMode(PaintOperatorExtensions.WithPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Fill, isEnabled), true);
    }

    /// <summary>
    /// Stroke part of the rendering mode, read the same way as the fill test.
    /// </summary>
    public static bool IsStrokeEnabled(this ContentStream content)
    {
        return PaintOperatorExtensions.HasPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Stroke);
    }

    /// <summary>
    /// Switches only the Stroke part. Because the reuse argument is fixed to true, the
    /// RenderingMode flag gets marked as with SetFillEnabled.
    /// </summary>
    public static void SetStrokeEnabled(this ContentStream content, bool isEnabled)
    {
        content.SetRenderingMode(PaintOperatorExtensions.WithPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Stroke, isEnabled), true);
    }

    /// <summary>
    /// Clip part of the rendering mode.
    /// </summary>
    public static bool IsClipEnabled(this ContentStream content)
    {
        return PaintOperatorExtensions.HasPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Clip);
    }

    /// <summary>
    /// Switches only the Clip part, keeping the Fill and Stroke parts of the current mode.
    /// </summary>
    public static void SetClipEnabled(this ContentStream content, bool isEnabled)
    {
        content.SetRenderingMode(PaintOperatorExtensions.WithPaint(content.GetGraphicsState().GetGlyphs().GetRenderingMode(), PathPaintMode.Clip, isEnabled), true);
    }

    /// <summary>
    /// Installs a whole ExtGState component, skipping the clone when the same instance is already
    /// current.
    /// </summary>
    public static void SetTransparencyState(this ContentStream content, ExtGState state)
    {
        if (!ReferenceEquals(content.GetGraphicsState().GetLine(), state))
        {
            content.GetGraphicsStateForModifying().SetLine(state);
        }
    }

    /// <summary>
    /// The key is first resolved to a name with ResolveName. That name is both compared with
    /// RenderingIntent2() and stored, so the state keeps the name rather than the key. The
    /// transparency setters use LacksFlag for the reuse test and AddFlag to mark it.
    /// </summary>
    public static bool SetRenderingIntent(this ContentStream content, PdfObjectKey newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetLine();
        var newValueName = newValue.ResolveName();

        if (!state.RenderingIntent2().Equals(newValueName))
        {
            content
                .GetTransparencyStateForModifying()
                .SetRenderingIntent(newValueName);
            return true;
        }

        if (reuseCurrentValue && state.LacksFlag(ExtGState.TransparencyProperty.RenderingIntent))
        {
            content
                .GetTransparencyStateForModifying()
                .AddFlag(ExtGState.TransparencyProperty.RenderingIntent);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blend mode is compared with Equals on the currently stored object, and the BlendMode flag
    /// drives reuse.
    /// </summary>
    public static bool SetBlendMode(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetLine();
        if (!state.BlendMode2().Equals(newValue))
        {
            content
                .GetTransparencyStateForModifying()
                .SetBlendMode(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksFlag(ExtGState.TransparencyProperty.BlendMode))
        {
            content
                .GetTransparencyStateForModifying()
                .AddFlag(ExtGState.TransparencyProperty.BlendMode);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Soft mask is compared with Equals on the stored object, and the SoftMask flag drives reuse.
    /// </summary>
    public static bool SetSoftMask(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetLine();
        if (!state.SoftMask2().Equals(newValue))
        {
            content
                .GetTransparencyStateForModifying()
                .SetSoftMask(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksFlag(ExtGState.TransparencyProperty.SoftMask))
        {
            content
                .GetTransparencyStateForModifying()
                .AddFlag(ExtGState.TransparencyProperty.SoftMask);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Soft-mask transform setter with no reuse path and no change flag. It returns true only when
    /// SoftMaskTransform is not IsApproximatelyEqual to the new matrix.
    /// </summary>
    internal static bool SetMatrix(this ContentStream content, PdfMatrix newValue)
    {
        if (!content.GetGraphicsState().GetLine().SoftMaskTransform.IsApproximatelyEqual(ref newValue))
        {
            content
                .GetTransparencyStateForModifying()
                .SetSoftMaskTransform(newValue);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Alpha source, compared as a plain bool.
    /// </summary>
    public static bool SetAlphaSource(this ContentStream content, bool newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetLine();
        if (state.AlphaSource2() != newValue)
        {
            content
                .GetTransparencyStateForModifying()
                .SetAlphaSource(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksFlag(ExtGState.TransparencyProperty.AlphaSource))
        {
            content
                .GetTransparencyStateForModifying()
                .AddFlag(ExtGState.TransparencyProperty.AlphaSource);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Black point compensation, stored as a PdfName and compared with Equals.
    /// </summary>
    public static bool SetBlackPointCompensation(this ContentStream content, PdfName newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetLine();
        if (!state.BlackPointCompensation2().Equals(newValue))
        {
            content
                .GetTransparencyStateForModifying()
                .SetBlackPointCompensation(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksFlag(ExtGState.TransparencyProperty.BlackPointCompensation))
        {
            content
                .GetTransparencyStateForModifying()
                .AddFlag(ExtGState.TransparencyProperty.BlackPointCompensation);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Installs a whole BorderStyle component, skipping the clone when the same instance is already
    /// current.
    /// </summary>
    public static void SetRenderingState(this ContentStream content, BorderStyle state)
    {
        if (!ReferenceEquals(content.GetGraphicsState().GetBorder(), state))
        {
            content.GetGraphicsStateForModifying().SetBorder(state);
        }
    }

    /// <summary>
    /// The rendering setters test with LacksProperty and mark with AddProperty; otherwise they
    /// follow the usual three-way result.
    /// </summary>
    public static bool SetOverprintFill(this ContentStream content, bool newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (state.GetOverprintFill() != newValue)
        {
            content
                .GetRenderingStateForModifying()
                .SetOverprintFill(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.OverprintFill))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.OverprintFill);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overprint for stroking, a plain bool comparison.
    /// </summary>
    public static bool SetOverprintStroke(this ContentStream content, bool newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (state.GetOverprintStroke() != newValue)
        {
            content
                .GetRenderingStateForModifying()
                .SetOverprintStroke(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.OverprintStroke))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.OverprintStroke);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overprint mode, compared as an int.
    /// </summary>
    public static bool SetOverprintMode(this ContentStream content, int newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (state.GetOverprintMode() != newValue)
        {
            content
                .GetRenderingStateForModifying()
                .SetOverprintMode(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.OverprintMode))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.OverprintMode);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses static object.Equals, so a null stored value and a null newValue count as equal, and
    /// neither side being null causes a throw.
    /// </summary>
    public static bool SetBlackGeneration(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Equals(state.GetBlackGeneration(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetBlackGeneration(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.BlackGeneration))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.BlackGeneration);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Undercolor removal, with the same null-tolerant comparison as black generation.
    /// </summary>
    public static bool SetUndercolorRemoval(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Equals(state.GetUndercolorRemoval(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetUndercolorRemoval(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.UndercolorRemoval))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.UndercolorRemoval);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Transfer function, with the same null-tolerant comparison.
    /// </summary>
    public static bool SetTransfer(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Equals(state.GetTransfer(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetTransfer(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.Transfer))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.Transfer);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Halftone, with the same null-tolerant comparison.
    /// </summary>
    public static bool SetHalftone(this ContentStream content, PdfBasicObject newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Equals(state.GetHalftone(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetHalftone(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.Halftone))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.Halftone);
            return true;
        }

        return false;
    }

    /// <summary>
    /// GetHalftoneOrigin returns a nullable point. An unset origin compared with any point is
    /// therefore unequal, and the point is set.
    /// </summary>
    public static bool SetHalftoneOrigin(this ContentStream content, PdfPoint newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (state.GetHalftoneOrigin() != newValue)
        {
            content
                .GetRenderingStateForModifying()
                .SetHalftoneOrigin(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.HalftoneOrigin))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.HalftoneOrigin);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Flatness. WriteRenderingChanges either writes it as an operator or adds it to an existing
    /// resource.
    /// </summary>
    public static bool SetFlatness(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Comparers.Comparer2.Equals(state.GetFlatness(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetFlatness(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.Flatness))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.Flatness);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Smoothness. CollectRenderingChanges skips a NaN value, so this is only called with a number.
    /// </summary>
    public static bool SetSmoothness(this ContentStream content, double newValue, bool reuseCurrentValue)
    {
        var state = content.GetGraphicsState().GetBorder();
        if (!Comparers.Comparer2.Equals(state.GetSmoothness(), newValue))
        {
            content
                .GetRenderingStateForModifying()
                .SetSmoothness(newValue);
            return true;
        }

        if (reuseCurrentValue && state.LacksProperty(BorderStyle.RenderingProperty.Smoothness))
        {
            content
                .GetRenderingStateForModifying()
                .AddProperty(BorderStyle.RenderingProperty.Smoothness);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Brings the stream's graphics state to the values of lastState for the components selected in
    /// scope, and emits what changed. Each value from a lastState component goes through the
    /// matching setter. The reuse argument is whether that component had its own change flag set,
    /// so flagged values are emitted even when equal. The work runs in two passes. Collect methods
    /// first gather ExtGState-only parameters into one resource. Write methods then emit operators,
    /// and fold some values into that resource when writeOperators is false and a resource already
    /// exists.
    /// </summary>
    public static void ApplyChanges(this ContentStream content, ApplyScope scope, ref TextAppearance lastState, ContentWriter writer, bool writeOperators, IDictionary<GraphicsStateResource, GraphicsStateResource> resources)
    {
        // An empty scope selects nothing, so the stream is left untouched.
        if (scope == 0)
        {
            return;
        }

        // lastState is interned first, so the reference test below can match a cached current
        // state.
        content.ResolveState(ref lastState);

        var currentState = content.GetGraphicsState();
        if (ReferenceEquals(lastState, currentState))
        {
            return;
        }

        // Stays null unless some Collect step finds a change. While it is null, the Write steps
        // use operators for every value, and no ExtGState is written at the end.
        GraphicsStateResource resource = null;

        if (HasFlag(scope, ApplyScope.Fill))
        {
            // Components are compared by reference. The identical instance means there is nothing
            // to do for fill.
            if (!ReferenceEquals(lastState.GetPosition(), currentState.GetPosition()))
            {
                content.CollectFillChanges(lastState.GetPosition(), ref resource);
            }
            else
            {
                WithFlag(scope, ApplyScope.Fill, false);
            }
        }
        else if (HasFlag(scope, ApplyScope.Opacity) && lastState.GetPosition().GetAlpha() != currentState.GetPosition().GetAlpha())
        {
            // Without Fill in scope, Opacity alone still collects the fill alpha when the two
            // alphas differ (compared with != here). The fill color is not written, because the
            // Fill write step below is skipped.
            content.CollectFillChanges(lastState.GetPosition(), ref resource);
        }

        if (HasFlag(scope, ApplyScope.Stroke))
        {
            // Stroke adjustment and stroke alpha are collected here. The other stroke values wait
            // for the write pass.
            if (!ReferenceEquals(lastState.GetBounds(), currentState.GetBounds()))
            {
                content.CollectStrokeChanges(lastState.GetBounds(), ref resource);
            }
            else
            {
                WithFlag(scope, ApplyScope.Stroke, false);
            }
        }

        if (HasFlag(scope, ApplyScope.Text))
        {
            // Only knockout is collected from the text component.
            if (!ReferenceEquals(lastState.GetGlyphs(), currentState.GetGlyphs()))
            {
                content.CollectTextChanges(lastState.GetGlyphs(), ref resource);
            }
            else
            {
                WithFlag(scope, ApplyScope.Text, false);
            }
        }

        // DeviceIndependent scope maps to the ExtGState component that GetLine returns.
        if (HasFlag(scope, ApplyScope.DeviceIndependent))
        {
            if (!ReferenceEquals(lastState.GetLine(), currentState.GetLine()))
            {
                content.CollectTransparencyChanges(lastState.GetLine(), ref resource);
            }
            else
            {
                WithFlag(scope, ApplyScope.DeviceIndependent, false);
            }
        }

        // DeviceDependent scope maps to the BorderStyle component that GetBorder returns.
        if (HasFlag(scope, ApplyScope.DeviceDependent))
        {
            if (!ReferenceEquals(lastState.GetBorder(), currentState.GetBorder()))
            {
                content.CollectRenderingChanges(lastState.GetBorder(), ref resource);
            }
            else
            {
                WithFlag(scope, ApplyScope.DeviceDependent, false);
            }
        }

        // The write pass runs after every Collect call, so each Write step sees the final
        // resource, and null still means operators only.
        if (HasFlag(scope, ApplyScope.Fill))
        {
            content.WriteFillChanges(lastState.GetPosition(), writer);
        }

        if (HasFlag(scope, ApplyScope.Stroke))
        {
            // writeOperators together with the resource decides whether line width, cap, join,
            // miter and dash become operators or resource entries.
            content.WriteStrokeChanges(lastState.GetBounds(), resource, writer, writeOperators);
        }

        if (HasFlag(scope, ApplyScope.Text))
        {
            content.WriteTextChanges(lastState.GetGlyphs(), resource, writer, writeOperators);
        }

        if (HasFlag(scope, ApplyScope.DeviceIndependent))
        {
            content.WriteTransparencyChanges(lastState.GetLine(), resource, writer, writeOperators);
        }

        if (HasFlag(scope, ApplyScope.DeviceDependent))
        {
            content.WriteRenderingChanges(lastState.GetBorder(), resource, writer, writeOperators);
        }

        // An equal resource that is already in resources replaces this one through Canonicalize
        // before the writer receives it.
        if (resource != null)
        {
            writer.WriteExtGState(Canonicalize(resources, resource));
        }
    }

    /// <summary>
    /// Fill alpha is the only fill value that goes into the resource. The fill color is handled in
    /// WriteFillChanges.
    /// </summary>
    private static void CollectFillChanges(this ContentStream content, FillColorState fill, ref GraphicsStateResource resource)
    {
        double alpha = fill.GetAlpha();
        // HasChange on the given fill, not on the stream's fill, decides whether an unchanged
        // alpha is emitted again.
        if (content.SetFillAlpha(alpha, fill.HasChange(FillColorState.ChangeFlags.Alpha)))
        {
            (resource ??= GraphicsStateResource.Create()).FillAlpha(alpha);
        }
    }

    /// <summary>
    /// Collects stroke adjustment and stroke alpha, creating the resource on first need with ??=.
    /// </summary>
    private static void CollectStrokeChanges(this ContentStream content, StrokeStyle3 style, ref GraphicsStateResource resource)
    {
        bool isAdjusted = style.GetIsAdjusted();
        if (content.SetStrokeAdjustment(isAdjusted, style.IsChanged(StrokeStyle3.StrokeChange.IsAdjusted)))
        {
            (resource ??= GraphicsStateResource.Create()).StrokeAdjustment(isAdjusted);
        }

        double alpha = style.GetAlpha();
        if (content.SetStrokeAlpha(alpha, style.IsChanged(StrokeStyle3.StrokeChange.Alpha)))
        {
            (resource ??= GraphicsStateResource.Create()).StrokeAlpha(alpha);
        }
    }

    /// <summary>
    /// Text knockout is carried only in the resource, never as an operator.
    /// </summary>
    private static void CollectTextChanges(this ContentStream content, TextState state, ref GraphicsStateResource resource)
    {
        bool knockout = state.GetKnockout();
        if (content.SetKnockout(knockout, state.IsSet(TextState.TextStateFlags.Knockout)))
        {
            (resource ??= GraphicsStateResource.Create()).TextKnockout(knockout);
        }
    }

    /// <summary>
    /// Each of four transparency values from the given state is pushed through its setter and, on a
    /// true result, recorded on the resource. The state's own flags decide whether unchanged values
    /// are recorded again.
    /// </summary>
    private static void CollectTransparencyChanges(this ContentStream content, ExtGState state, ref GraphicsStateResource resource)
    {
        PdfBasicObject blendMode = state.BlendMode2();
        if (content.SetBlendMode(blendMode, state.HasFlag(ExtGState.TransparencyProperty.BlendMode)))
        {
            (resource ??= GraphicsStateResource.Create()).SoftMask(blendMode);
        }

        PdfBasicObject softMask = state.SoftMask2();
        if (content.SetSoftMask(softMask, state.HasFlag(ExtGState.TransparencyProperty.SoftMask)))
        {
            (resource ??= GraphicsStateResource.Create()).SoftMaskSource(softMask);
        }

        bool alphaSource = state.AlphaSource2();
        if (content.SetAlphaSource(alphaSource, state.HasFlag(ExtGState.TransparencyProperty.AlphaSource)))
        {
            (resource ??= GraphicsStateResource.Create()).AlphaIsShape(alphaSource);
        }

        PdfName blackPointCompensation = state.BlackPointCompensation2();
        if (content.SetBlackPointCompensation(blackPointCompensation, state.HasFlag(ExtGState.TransparencyProperty.BlackPointCompensation)))
        {
            (resource ??= GraphicsStateResource.Create()).BlendMode(blackPointCompensation);
        }
    }

    /// <summary>
    /// Values that are unset in the given state are skipped entirely: null objects, a null origin
    /// and NaN smoothness. They are neither set on the stream nor added to the resource.
    /// </summary>
    private static void CollectRenderingChanges(this ContentStream content, BorderStyle state, ref GraphicsStateResource resource)
    {
        bool overprintStroke = state.GetOverprintStroke();
        if (content.SetOverprintStroke(overprintStroke, state.HasProperty(BorderStyle.RenderingProperty.OverprintStroke)))
        {
            (resource ??= GraphicsStateResource.Create()).OverprintStroke(overprintStroke);
        }

        bool overprintFill = state.GetOverprintFill();
        if (content.SetOverprintFill(overprintFill, state.HasProperty(BorderStyle.RenderingProperty.OverprintFill)))
        {
            // Overprint fill is recorded only when it differs from the overprint-stroke value
            // already on the resource. With no resource, the lifted comparison against null is
            // unequal, so the value is recorded.
            if (overprintFill != resource?.OverprintStroke())
            {
                (resource ??= GraphicsStateResource.Create()).OverprintFill(overprintFill);
            }
        }

        int overprintMode = state.GetOverprintMode();
        if (content.SetOverprintMode(overprintMode, state.HasProperty(BorderStyle.RenderingProperty.OverprintMode)))
        {
            (resource ??= GraphicsStateResource.Create()).OverprintMode(overprintMode);
        }

        PdfBasicObject blackGeneration = state.GetBlackGeneration();
        if (blackGeneration != null && content.SetBlackGeneration(blackGeneration, state.HasProperty(BorderStyle.RenderingProperty.BlackGeneration)))
        {
            // Name values go to the Default variant. Anything else is cast to PdfBasicContainer,
            // and that cast throws InvalidCastException if the object is not one.
            if (blackGeneration.ObjectType != PdfBasicObjectType.Name)
            {
                (resource ??= GraphicsStateResource.Create()).BlackGeneration((PdfBasicContainer)(object)blackGeneration);
            }
            else
            {
                (resource ??= GraphicsStateResource.Create()).BlackGenerationDefault(blackGeneration);
            }
        }

        PdfBasicObject undercolorRemoval = state.GetUndercolorRemoval();
        if (undercolorRemoval != null && content.SetUndercolorRemoval(undercolorRemoval, state.HasProperty(BorderStyle.RenderingProperty.UndercolorRemoval)))
        {
            // Undercolor removal takes the same Name-or-container split as black generation, with
            // the same cast requirement.
            if (undercolorRemoval.ObjectType != PdfBasicObjectType.Name)
            {
                (resource ??= GraphicsStateResource.Create()).UndercolorRemoval((PdfBasicContainer)(object)undercolorRemoval);
            }
            else
            {
                (resource ??= GraphicsStateResource.Create()).UndercolorRemovalDefault(undercolorRemoval);
            }
        }

        PdfBasicObject transfer = state.GetTransfer();
        if (transfer != null && content.SetTransfer(transfer, state.HasProperty(BorderStyle.RenderingProperty.Transfer)))
        {
            if (!Equals(undercolorRemoval, ExtGState.ResourceName))
            {
                (resource ??= GraphicsStateResource.Create()).TransferFunction(transfer);
            }
            else
            {
                (resource ??= GraphicsStateResource.Create()).TransferFunctionDefault(transfer);
            }
        }

        // Halftone is recorded as given, with no split by object type.
        PdfBasicObject halftone = state.GetHalftone();
        if (halftone != null && content.SetHalftone(halftone, state.HasProperty(BorderStyle.RenderingProperty.Halftone)))
        {
            (resource ??= GraphicsStateResource.Create()).Halftone(halftone);
        }

        PdfPoint? halftoneOrigin = state.GetHalftoneOrigin();
        // GetValueOrDefault is only reached after HasValue has been checked, so it always yields
        // the stored point.
        if (halftoneOrigin.HasValue && content.SetHalftoneOrigin(halftoneOrigin.GetValueOrDefault(), state.HasProperty(BorderStyle.RenderingProperty.HalftoneOrigin)))
        {
            (resource ??= GraphicsStateResource.Create()).Origin(halftoneOrigin);
        }

        double smoothness = state.GetSmoothness();
        // NaN marks smoothness as unset, so it is tested before the comparison.
        if (!double.IsNaN(smoothness) && content.SetSmoothness(smoothness, state.HasProperty(BorderStyle.RenderingProperty.Smoothness)))
        {
            (resource ??= GraphicsStateResource.Create()).Smoothness(smoothness);
        }
    }

    /// <summary>
    /// The fill color is always written as operators through the color space's WriteFillColor,
    /// which receives both out flags from the combined setter.
    /// </summary>
    private static void WriteFillChanges(this ContentStream content, FillColorState fill, ContentWriter writer)
    {
        PdfColorSpace colorSpace = fill.GetColorSpace();
        ColorValue4 color = fill.GetColorValue();
        if (content.SetFillColorSpaceAndValue(colorSpace, color, out bool colorSpaceChanged, out bool colorSet, fill.HasChange(FillColorState.ChangeFlags.Color)))
        {
            colorSpace.WriteFillColor(writer, colorSpaceChanged, colorSet, color);
        }
    }

    /// <summary>
    /// Stroke color goes out as operators through WriteStrokeColor. The remaining line settings can
    /// go either to operators or to the resource.
    /// </summary>
    private static void WriteStrokeChanges(this ContentStream content, StrokeStyle3 style, GraphicsStateResource resource, ContentWriter writer, bool writeOperators)
    {
        PdfColorSpace colorSpace = style.GetColorSpace();
        ColorValue4 color = style.GetPattern();
        if (content.SetStrokeColorSpaceAndValue(colorSpace, color, out bool colorSpaceChanged, out bool colorSet, style.IsChanged(StrokeStyle3.StrokeChange.Color)))
        {
            colorSpace.WriteStrokeColor(writer, colorSpaceChanged, colorSet, color);
        }

        double width = style.GetWidth();
        if (content.SetLineWidth(width, style.IsChanged(StrokeStyle3.StrokeChange.Width)))
        {
            // Operators are used when the caller asks for them or when no resource exists.
            // Otherwise the width joins the resource instead of being written separately.
            if (writeOperators || resource == null)
            {
                writer.WriteLineWidth(width);
            }
            else
            {
                resource.LineWidth(width);
            }
        }

        PdfLineCap lineCap = style.GetLineCap();
        if (content.SetLineCap(lineCap, style.IsChanged(StrokeStyle3.StrokeChange.LineCap)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteLineCap(lineCap);
            }
            else
            {
                resource.LineCap(lineCap);
            }
        }

        PdfLineJoin lineJoin = style.GetLineJoin();
        if (content.SetLineJoin(lineJoin, style.IsChanged(StrokeStyle3.StrokeChange.LineJoin)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteLineJoin(lineJoin);
            }
            else
            {
                resource.LineJoin(lineJoin);
            }
        }

        double miterLimit = style.GetMiterLimit();
        if (content.SetMiterLimit(miterLimit, style.IsChanged(StrokeStyle3.StrokeChange.MiterLimit)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteMiterLimit(miterLimit);
            }
            else
            {
                resource.MiterLimit(miterLimit);
            }
        }

        PdfLineDashPattern dashPattern = style.GetDashPattern();
        if (content.SetDashPattern(dashPattern, style.IsChanged(StrokeStyle3.StrokeChange.DashPattern)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteDashPattern(dashPattern);
            }
            else
            {
                resource.DashPattern(dashPattern);
            }
        }
    }

    /// <summary>
    /// Character spacing, word spacing, scaling, leading, rendering mode and rise always go out as
    /// operators; only the font can move into the resource.
    /// </summary>
    private static void WriteTextChanges(this ContentStream content, TextState state, GraphicsStateResource resource, ContentWriter writer, bool writeOperators)
    {
        double characterSpacing = state.GetCharacterSpacing();
        if (content.SetCharacterSpacing(characterSpacing, state.IsSet(TextState.TextStateFlags.CharacterSpacing)))
        {
            writer.WriteCharacterSpacing(characterSpacing);
        }

        double wordSpacing = state.GetWordSpacing();
        if (content.SetWordSpacing(wordSpacing, state.IsSet(TextState.TextStateFlags.WordSpacing)))
        {
            writer.WriteWordSpacing(wordSpacing);
        }

        double horizontalScaling = state.GetHorizontalScaling();
        if (content.SetHorizontalScaling(horizontalScaling, state.IsSet(TextState.TextStateFlags.HorizontalScaling)))
        {
            // The stored scaling is a fraction and the written value is a percentage: 1.0 becomes
            // 100, and 0.75 becomes 75.
            writer.WriteHorizontalScaling(horizontalScaling * 100d);
        }

        double leading = state.GetLeading();
        if (content.SetLeading(leading, state.IsSet(TextState.TextStateFlags.Leading)))
        {
            writer.WriteLeading(leading);
        }

        PdfBasicFont font = state.GetFont();
        double fontSize = state.GetFontSize();
        // A null font is skipped, and the stream's font is left as it is.
        if (font != null && content.SetFont(font, fontSize, state.IsSet(TextState.TextStateFlags.Font)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteFont(font, fontSize);
            }
            else
            {
                resource.Font(font, fontSize);
            }
        }

        PaintMode renderingMode = state.GetRenderingMode();
        if (content.SetRenderingMode(renderingMode, state.IsSet(TextState.TextStateFlags.RenderingMode)))
        {
            writer.WriteRenderingMode(renderingMode);
        }

        double rise = state.GetRise();
        if (content.SetRise(rise, state.IsSet(TextState.TextStateFlags.Rise)))
        {
            writer.WriteRise(rise);
        }
    }

    private static void WriteTransparencyChanges(this ContentStream content, ExtGState state, GraphicsStateResource resource, ContentWriter writer, bool writeOperators)
    {
        // Wraps the state's rendering intent name in a PdfObjectKey. SetRenderingIntent resolves
        // it back to a name for the comparison.
        var renderingIntent = new PdfObjectKey(state.RenderingIntent2());
        if (content.SetRenderingIntent(renderingIntent, state.HasFlag(ExtGState.TransparencyProperty.RenderingIntent)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteRenderingIntent(renderingIntent);
            }
            else
            {
                resource.RenderingIntent(renderingIntent);
            }
        }
    }

    /// <summary>
    /// Flatness is the only rendering value written in the write pass; every other rendering value
    /// was collected earlier.
    /// </summary>
    private static void WriteRenderingChanges(this ContentStream content, BorderStyle state, GraphicsStateResource resource, ContentWriter writer, bool writeOperators)
    {
        double flatness = state.GetFlatness();
        if (content.SetFlatness(flatness, state.HasProperty(BorderStyle.RenderingProperty.Flatness)))
        {
            if (writeOperators || resource == null)
            {
                writer.WriteFlatness(flatness);
            }
            else
            {
                resource.Flatness(flatness);
            }
        }
    }

    /// <summary>
    /// Interns resources in the supplied dictionary, using that dictionary's key comparer. The
    /// first resource added becomes the value for every later equal one. Example: two ApplyChanges
    /// calls that each build a resource with the same entries both get the instance that the first
    /// call stored.
    /// </summary>
    internal static GraphicsStateResource Canonicalize(this IDictionary<GraphicsStateResource, GraphicsStateResource> resources, GraphicsStateResource resource)
    {
        if (!resources.TryGetValue(resource, out var existing))
        {
            resources.Add(resource, existing = resource);
        }

        return existing;
    }

    /// <summary>
    /// Keys with no registered handler are ignored. Handlers run in the order the dictionary
    /// enumerates its keys, and each one receives both the stream and the whole resource.
    /// </summary>
    public static void ApplyHandlers(this ContentStream content, GraphicsStateResource resource)
    {
        foreach (PdfName key in resource.GetDictionary().Keys)
        {
            if (HandlersByName.TryGetValue(key, out var handler))
            {
                handler.Apply(content, resource);
            }
        }
    }

    /// <summary>
    /// Any shared bit counts, so a flag of several bits matches even when only part of it is set in
    /// scope.
    /// </summary>
    public static bool HasFlag(this ApplyScope scope, ApplyScope flag)
    {
        return (scope & flag) != 0;
    }

    /// <summary>
    /// Clears the flag's bits when value is false and sets them when it is true, returning the
    /// adjusted scope.
    /// </summary>
    public static ApplyScope WithFlag(this ApplyScope scope, ApplyScope flag, bool value)
    {
        if (!value)
        {
            return scope & ~flag;
        }

        return scope | flag;
    }

    /// <summary>
    /// Copy-on-write entry point used by every setter. A cached state is the instance that later
    /// ObjectCache lookups return, so it is cloned with CloneState(null), and the clone is
    /// installed with ReplaceGraphicsState before any edit. An uncached state is edited where it
    /// is.
    /// </summary>
    private static TextAppearance GetGraphicsStateForModifying(this ContentStream content)
    {
        var state = content.GetGraphicsState();
        if (state.IsCached())
        {
            content.ReplaceGraphicsState(state = state.CloneState(null));
        }

        return state;
    }

    /// <summary>
    /// Fill edits go through EditFillState on the uncached graphics state. The next four helpers do
    /// the same for their own component.
    /// </summary>
    private static FillColorState GetFillStateForModifying(this ContentStream content)
    {
        return content.GetGraphicsStateForModifying().EditFillState();
    }

    /// <summary>
    /// The stroke component is reached through EditStrokeState on the uncached state.
    /// </summary>
    private static StrokeStyle3 GetStrokeStateForModifying(this ContentStream content)
    {
        return content.GetGraphicsStateForModifying().EditStrokeState();
    }

    /// <summary>
    /// The text component is reached through EditTextState.
    /// </summary>
    private static TextState GetTextStateForModifying(this ContentStream content)
    {
        return content.GetGraphicsStateForModifying().EditTextState();
    }

    /// <summary>
    /// The ExtGState component is reached through EditTransparencyState.
    /// </summary>
    private static ExtGState GetTransparencyStateForModifying(this ContentStream content)
    {
        return content.GetGraphicsStateForModifying().EditTransparencyState();
    }

    /// <summary>
    /// The BorderStyle component is reached through EditRenderingState.
    /// </summary>
    private static BorderStyle GetRenderingStateForModifying(this ContentStream content)
    {
        return content.GetGraphicsStateForModifying().EditRenderingState();
    }
}
