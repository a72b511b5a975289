/*
 * Extension methods on ColorRange that read and update its graphics state, which is split into
 * fill, stroke, text, device-independent and device-dependent parts. A state or part that reports
 * IsHashCached is treated as shared: the Sync and Resolve helpers intern uncached values through
 * the owner's LayoutContext, and every setter goes through GetWritableState, which swaps a cached
 * state for a clone before anything is written. Each SetX setter compares the new value with the
 * current one, writes it and returns true when it differs, or only marks the field as set when
 * forced. ApplyChanges uses those setters to move the range to a target state, sending the changed
 * values either to an IGraphicsContext or into an interned Annotation2. DispatchChange goes the
 * other way, handing each key of an Annotation2 to the matching handler in HandlersByKey.
 */
using System.Collections.Generic;
using System.Linq;

internal static class GraphicsStateExtensions
{
    /// <summary>
    /// Lookup from a handler's name, read through GetColorTable().GetName(), to the handler itself;
    /// DispatchChange uses it. It is built once when the type is initialised, and ToDictionary
    /// throws ArgumentException if two handlers report the same name, so any handler added here
    /// needs a distinct name.
    /// </summary>
    internal static readonly IDictionary<BinarySequence, IPropertyStore> HandlersByKey = new IPropertyStore[]
    {
        new ColorValueHandler(),
        new StateKeyHandler2(),
        new StateKeyHandler3(),
        new StateKeyHandler4(),
        new PairListCodec(),
        new StateKeyHandler6(),
        new StateKeyHandler7(),
        new StateKeyHandler8(),
        new ValuePropertyHandler(),
        new PropertyValueHandler(),
        new StateKeyHandler11(),
        new StateKeyHandler12(),
        new StateKeyHandler13(),
        new StateKeyHandler14(),
        new StateKeyHandler15(),
        new StateKeyHandler16(),
        new ValueComparer(),
        new StateKeyHandler18(),
        new StateKeyHandler19(),
        new StateKeyHandler20(),
        new StateKeyHandler21(),
        new HandleComparer(),
        new StateKeyHandler23(),
        new ValueHandler2(),
        new FlagCodec(),
        new ValueHandler(),
        new StateKeyHandler27(),
        new DefaultSourceAdapter()
    }.ToDictionary(a => a.GetColorTable().GetName(), a => a);

    /// <summary>
    /// Interns the range's current state through the owner's LayoutContext only when it is not yet
    /// cached, and stores the interned instance back on the range so later calls skip the work.
    /// </summary>
    public static void SyncState(this ColorRange a)
    {
        ColorSpace3 b = a.GetGraphicsState();
        if (!b.IsHashCached()) a.SetGraphicsState(a.GetOwner().LayoutContext.Intern(b));
    }

    /// <summary>
    /// Interns a caller-held state through the given LayoutContext instead of the owner's,
    /// replacing the caller's reference; the range's own state is not touched.
    /// </summary>
    public static void SyncState(this ColorRange a, ref ColorSpace3 b, LayoutContext c)
    {
        if (!b.IsHashCached()) b = c.Intern(b);
    }

    /// <summary>
    /// Same as the overload above, but it uses the owner's LayoutContext; only the caller's
    /// reference changes.
    /// </summary>
    public static void SyncState(this ColorRange a, ref ColorSpace3 b)
    {
        if (!b.IsHashCached()) b = a.GetOwner().LayoutContext.Intern(b);
    }

    /// <summary>
    /// Same interning as SyncState(ref), but the resolved instance is also returned, so it can be
    /// used in an expression.
    /// </summary>
    public static ColorSpace3 ResolveState(this ColorRange a, ref ColorSpace3 b)
    {
        if (b.IsHashCached()) return b;
        b = a.GetOwner().LayoutContext.Intern(b);
        return b;
    }

    /// <summary>
    /// Returns the fill part in interned form. When it is not yet cached, the interned copy is
    /// written back into the current graphics state, so a second call takes the early return.
    /// </summary>
    public static FillState ResolveFill(this ColorRange a)
    {
        FillState fill = a.GetGraphicsState().GetFill();
        if (fill.IsHashCached()) return fill;
        a.GetGraphicsState().SetFill(fill = a.GetOwner().LayoutContext.Intern(fill));
        return fill;
    }

    /// <summary>
    /// Stroke counterpart of ResolveFill: it interns once and stores the result back on the current
    /// state.
    /// </summary>
    public static StrokeState ResolveStroke(this ColorRange a)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (stroke.IsHashCached()) return stroke;
        a.GetGraphicsState().SetStroke(stroke = a.GetOwner().LayoutContext.Intern(stroke));
        return stroke;
    }

    /// <summary>
    /// Text counterpart of ResolveFill: it interns the text part once and stores it back.
    /// </summary>
    public static ConfigHost ResolveText(this ColorRange a)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (text.IsHashCached()) return text;
        a.GetGraphicsState().SetText(text = a.GetOwner().LayoutContext.Intern(text));
        return text;
    }

    /// <summary>
    /// Device-independent counterpart of ResolveFill.
    /// </summary>
    public static DeviceIndependentState ResolveDeviceIndependent(this ColorRange a)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        if (state.IsHashCached()) return state;
        a.GetGraphicsState().SetDeviceIndependent(state = a.GetOwner().LayoutContext.Intern(state));
        return state;
    }

    /// <summary>
    /// Device-dependent counterpart of ResolveFill.
    /// </summary>
    public static ExtendedGraphicsState ResolveDeviceDependent(this ColorRange a)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (state.IsHashCached()) return state;
        a.GetGraphicsState().SetDeviceDependent(state = a.GetOwner().LayoutContext.Intern(state));
        return state;
    }

    /// <summary>
    /// Replaces a state reference and reports whether anything changed. Equality here is by
    /// reference only, so a different instance with the same content still counts as a change. When
    /// the new state is not cached, the range is handed to LayoutContext.RegisterPending.
    /// </summary>
    public static bool SetStateIfChanged(this ColorRange a, ref ColorSpace3 b, ColorSpace3 c)
    {
        // An identical reference means no change, and nothing is registered.
        if (ReferenceEquals(b, c)) return false;
        b = c;
        if (!c.IsHashCached()) a.GetOwner().LayoutContext.RegisterPending(a);
        return true;
    }

    /// <summary>
    /// Replaces the whole fill part unless it is the same instance. It goes through
    /// GetWritableState, so a cached graphics state is cloned first rather than changed in place.
    /// </summary>
    public static void SetFill(this ColorRange a, FillState b)
    {
        if (ReferenceEquals(a.GetGraphicsState().GetFill(), b)) return;
        a.GetWritableState().SetFill(b);
    }

    /// <summary>
    /// Sets the fill color space and returns whether anything was written. The space is compared by
    /// reference; a different space resets the color to that space's GetComponents(). When the
    /// space matches but no color is present, the components are filled in. When c is true and the
    /// color is already there but not flagged in Fields.Color, only the flag is added. The color
    /// value itself is never compared here.
    /// </summary>
    public static bool SetFillColor(this ColorRange a, ColorSpace b, bool c)
    {
        FillState fill = a.GetGraphicsState().GetFill();
        if (!ReferenceEquals(fill.GetColorSpace(), b))
        {
            // Keep the writable fill in a local so the space and the color are written to the same
            // object.
            fill = a.GetWritableFill();
            fill.SetColorSpace(b);
            fill.SetColor(b.GetComponents());
            return true;
        }
        if (!fill.HasColor())
        {
            a.GetWritableFill().SetColor(b.GetComponents());
            return true;
        }
        // This forced path exists so that a value that equals the current one can still be
        // recorded as explicitly set. It returns true, so callers treat it as a change.
        if (c && fill.IsNotSet(FillState.Fields.Color))
        {
            a.GetWritableFill().AddFlags(FillState.Fields.Color);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the fill color with Equals, not by reference. A differing color is written;
    /// otherwise, when c is true, only the Color flag is added if it is missing.
    /// </summary>
    public static bool SetFillColorValue(this ColorRange a, Color3 b, bool c)
    {
        FillState fill = a.GetGraphicsState().GetFill();
        if (!fill.GetColor().Equals(b))
        {
            a.GetWritableFill().SetColor(b);
            return true;
        }
        if (c && fill.IsNotSet(FillState.Fields.Color))
        {
            a.GetWritableFill().AddFlags(FillState.Fields.Color);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Combined space-and-color setter whose out values tell the caller what kind of change
    /// happened: d reports that the space changed or the Color flag was forced, and e reports that
    /// anything was written. For example, with the same space and a new color, the result is d
    /// false and e true. WriteFill passes both values on to ColorSpace.WriteFillColor.
    /// </summary>
    public static bool SetFillPaint(this ColorRange a, ColorSpace b, Color3 c, out bool d,
        out bool e, bool f)
    {
        FillState fill = a.GetGraphicsState().GetFill();
        if (!ReferenceEquals(fill.GetColorSpace(), b))
        {
            fill = a.GetWritableFill();
            fill.SetColorSpace(b);
            fill.SetColor(c);
            d = true;
            e = true;
            return true;
        }
        // Reached only when the space instance is unchanged, so d stays false and only the color
        // is reported as new.
        if (!fill.GetColor().Equals(c))
        {
            a.GetWritableFill().SetColor(c);
            d = false;
            e = true;
            return true;
        }
        // Forcing the flag reports both outputs as true, so the writer emits the space and color
        // again even though neither value changed.
        if (f && fill.IsNotSet(FillState.Fields.Color))
        {
            a.GetWritableFill().AddFlags(FillState.Fields.Color);
            d = true;
            e = true;
            return true;
        }
        d = false;
        e = false;
        return false;
    }

    /// <summary>
    /// Convenience overload that takes the space and color from one specification and discards the
    /// two out values.
    /// </summary>
    public static bool SetFillPaint(this ColorRange a, ColorSpecification2 b, bool c)
    {
        bool d, e;
        return a.SetFillPaint(b.GetColorSpace(), b.GetColor(), out d, out e, c);
    }

    /// <summary>
    /// Fill opacity setter. The values are compared through DoubleComparer.Instance rather than
    /// with ==, and only the Alpha flag is forced when they are equal.
    /// </summary>
    public static bool SetFillAlpha(this ColorRange a, double b, bool c)
    {
        FillState fill = a.GetGraphicsState().GetFill();
        if (!DoubleComparer.Instance.Equals(fill.GetAlpha(), b))
        {
            a.GetWritableFill().SetAlpha(b);
            return true;
        }
        if (c && fill.IsNotSet(FillState.Fields.Alpha))
        {
            a.GetWritableFill().AddFlags(FillState.Fields.Alpha);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stroke counterpart of SetFill: it does nothing for the same instance and clones a cached
    /// state before replacing the stroke.
    /// </summary>
    public static void SetStroke(this ColorRange a, StrokeState b)
    {
        if (ReferenceEquals(a.GetGraphicsState().GetStroke(), b)) return;
        a.GetWritableState().SetStroke(b);
    }

    /// <summary>
    /// Stroke counterpart of SetFillColor, with the same three cases: a new space resets the color
    /// to its components, a missing color is filled in, and otherwise the flag may be forced.
    /// </summary>
    public static bool SetStrokeColor(this ColorRange a, ColorSpace b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!ReferenceEquals(stroke.GetColorSpace(), b))
        {
            stroke = a.GetWritableStroke();
            stroke.SetColorSpace(b);
            stroke.SetColor(b.GetComponents());
            return true;
        }
        if (!stroke.HasColor())
        {
            a.GetWritableStroke().SetColor(b.GetComponents());
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.Color))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.Color);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stroke color setter that compares colors with Equals and never touches the color space.
    /// </summary>
    public static bool SetStrokeColorValue(this ColorRange a, Color3 b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!stroke.GetColor().Equals(b))
        {
            a.GetWritableStroke().SetColor(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.Color))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.Color);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stroke counterpart of SetFillPaint with the same meaning for d and e; WriteStroke passes
    /// them to ColorSpace.WriteStrokeColor.
    /// </summary>
    public static bool SetStrokePaint(this ColorRange a, ColorSpace b, Color3 c, out bool d,
        out bool e, bool f)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!ReferenceEquals(stroke.GetColorSpace(), b))
        {
            stroke = a.GetWritableStroke();
            stroke.SetColorSpace(b);
            stroke.SetColor(c);
            d = true;
            e = true;
            return true;
        }
        if (!stroke.GetColor().Equals(c))
        {
            a.GetWritableStroke().SetColor(c);
            d = false;
            e = true;
            return true;
        }
        if (f && stroke.IsNotSet(StrokeState.Fields.Color))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.Color);
            d = true;
            e = true;
            return true;
        }
        d = false;
        e = false;
        return false;
    }

    /// <summary>
    /// Overload that unpacks a specification and discards the change-kind outputs.
    /// </summary>
    public static bool SetStrokePaint(this ColorRange a, ColorSpecification2 b, bool c)
    {
        bool d, e;
        return a.SetStrokePaint(b.GetColorSpace(), b.GetColor(), out d, out e, c);
    }

    /// <summary>
    /// Line width setter; the values are compared with DoubleComparer.Instance.
    /// </summary>
    public static bool SetStrokeWidth(this ColorRange a, double b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!DoubleComparer.Instance.Equals(stroke.GetWidth(), b))
        {
            a.GetWritableStroke().SetWidth(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.Width))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.Width);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Line cap setter; the values are compared with the type's != operator.
    /// </summary>
    public static bool SetStrokeLineCap(this ColorRange a, LineCap2 b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (stroke.GetLineCap() != b)
        {
            a.GetWritableStroke().SetLineCap(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.LineCap))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.LineCap);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Line join setter; it uses the same compare, write or flag sequence as the other setters.
    /// </summary>
    public static bool SetStrokeLineJoin(this ColorRange a, BlendKind b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (stroke.GetLineJoin() != b)
        {
            a.GetWritableStroke().SetLineJoin(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.LineJoin))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.LineJoin);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Miter limit setter; the values are compared with DoubleComparer.Instance.
    /// </summary>
    public static bool SetStrokeMiterLimit(this ColorRange a, double b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!DoubleComparer.Instance.Equals(stroke.GetMiterLimit(), b))
        {
            a.GetWritableStroke().SetMiterLimit(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.MiterLimit))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.MiterLimit);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dash pattern setter; the values are compared with CellValue's != operator as declared for
    /// that type.
    /// </summary>
    public static bool SetStrokeDashPattern(this ColorRange a, CellValue b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (stroke.GetDashPattern() != b)
        {
            a.GetWritableStroke().SetDashPattern(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.DashPattern))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.DashPattern);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stroke adjustment setter; CollectStroke calls it and copies the value into the annotation's
    /// hidden flag.
    /// </summary>
    public static bool SetStrokeAdjusted(this ColorRange a, bool b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (stroke.GetStrokeAdjusted() != b)
        {
            a.GetWritableStroke().SetStrokeAdjusted(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.IsAdjusted))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.IsAdjusted);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stroke opacity setter; CollectStroke copies a changed value into the annotation's left
    /// margin.
    /// </summary>
    public static bool SetStrokeAlpha(this ColorRange a, double b, bool c)
    {
        StrokeState stroke = a.GetGraphicsState().GetStroke();
        if (!DoubleComparer.Instance.Equals(stroke.GetAlpha(), b))
        {
            a.GetWritableStroke().SetAlpha(b);
            return true;
        }
        if (c && stroke.IsNotSet(StrokeState.Fields.Alpha))
        {
            a.GetWritableStroke().AddFlags(StrokeState.Fields.Alpha);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the whole text part unless it is the same instance, cloning a cached state first.
    /// </summary>
    public static void SetText(this ColorRange a, ConfigHost b)
    {
        if (ReferenceEquals(a.GetGraphicsState().GetText(), b)) return;
        a.GetWritableState().SetText(b);
    }

    /// <summary>
    /// Character spacing setter; WriteText sends a changed value to the context's SetMiterLimit.
    /// </summary>
    public static bool SetTextCharacterSpacing(this ColorRange a, double b,
        bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!DoubleComparer.Instance.Equals(text.GetCharacterSpacing(), b))
        {
            a.GetWritableText().SetCharacterSpacing(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.CharacterSpacing))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.CharacterSpacing);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Word spacing setter; WriteText sends a changed value to the context's SetFlatness.
    /// </summary>
    public static bool SetTextWordSpacing(this ColorRange a, double b, bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!DoubleComparer.Instance.Equals(text.GetWordSpacing(), b))
        {
            a.GetWritableText().SetWordSpacing(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.WordSpacing))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.WordSpacing);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Horizontal scaling setter. The value is stored unscaled, and WriteText multiplies it by 100
    /// when it emits it.
    /// </summary>
    public static bool SetTextHorizontalScaling(this ColorRange a, double b,
        bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!DoubleComparer.Instance.Equals(text.GetHorizontalScaling(), b))
        {
            a.GetWritableText().SetHorizontalScaling(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.HorizontalScaling))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.HorizontalScaling);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Leading setter; the values are compared with DoubleComparer.Instance.
    /// </summary>
    public static bool SetTextLeading(this ColorRange a, double b, bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!DoubleComparer.Instance.Equals(text.GetLeading(), b))
        {
            a.GetWritableText().SetLeading(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.Leading))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.Leading);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the font and size together. The font is compared by reference; a different font writes
    /// both font and size. With the same font and a size that differs (for example 12 to 10), only
    /// the size is written. Both cases report through the single Fields.Font flag, which is forced
    /// only when nothing differs.
    /// </summary>
    public static bool SetTextFont(this ColorRange a, FontBase b, double c, bool d)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!ReferenceEquals(text.GetFont(), b))
        {
            text = a.GetWritableText();
            text.SetFont(b);
            text.SetFontSize(c);
            return true;
        }
        if (!DoubleComparer.Instance.Equals(text.GetFontSize(), c))
        {
            a.GetWritableText().SetFontSize(c);
            return true;
        }
        if (d && text.IsNotSet(ConfigHost.Fields.Font))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.Font);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rendering mode setter. The Set…Enabled helpers below also call it to toggle individual bits.
    /// </summary>
    public static bool SetTextRenderingMode(this ColorRange a, PaintMode b, bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (text.GetRenderingMode() != b)
        {
            a.GetWritableText().SetRenderingMode(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.RenderingMode))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.RenderingMode);
            return true;
        }
        return false;
    }

    public static bool SetTextRise(this ColorRange a, double b, bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (!DoubleComparer.Instance.Equals(text.GetRise(), b))
        {
            a.GetWritableText().SetRise(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.Rise))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.Rise);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Knockout setter; CollectText copies a changed value into the annotation's required flag.
    /// </summary>
    public static bool SetTextKnockout(this ColorRange a, bool b, bool c)
    {
        ConfigHost text = a.GetGraphicsState().GetText();
        if (text.GetKnockout() != b)
        {
            a.GetWritableText().SetKnockout(b);
            return true;
        }
        if (c && text.IsNotSet(ConfigHost.Fields.Knockout))
        {
            a.GetWritableText().AddFlags(ConfigHost.Fields.Knockout);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the FillRule2.Fill bit is present in the text rendering mode.
    /// </summary>
    public static bool IsFillEnabled(this ColorRange a)
    {
        return FlagHelper.HasFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Fill);
    }

    /// <summary>
    /// Turns the Fill bit of the rendering mode on or off, leaving the other bits as they are. It
    /// passes true as the force argument, so even an unchanged mode ends up flagged as set.
    /// </summary>
    public static void SetFillEnabled(this ColorRange a, bool b)
    {
        a.SetTextRenderingMode(
            FlagHelper.WithFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Fill, b), true);
    }

    /// <summary>
    /// True when the FillRule2.Stroke bit is present in the text rendering mode.
    /// </summary>
    public static bool IsStrokeEnabled(this ColorRange a)
    {
        return FlagHelper.HasFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Stroke);
    }

    /// <summary>
    /// Turns the Stroke bit of the rendering mode on or off, and forces the RenderingMode flag as
    /// SetFillEnabled does.
    /// </summary>
    public static void SetStrokeEnabled(this ColorRange a, bool b)
    {
        a.SetTextRenderingMode(
            FlagHelper.WithFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Stroke, b), true);
    }

    /// <summary>
    /// True when the FillRule2.Clip bit is present in the text rendering mode.
    /// </summary>
    public static bool IsClipEnabled(this ColorRange a)
    {
        return FlagHelper.HasFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Clip);
    }

    /// <summary>
    /// Turns the Clip bit of the rendering mode on or off, and forces the RenderingMode flag.
    /// </summary>
    public static void SetClipEnabled(this ColorRange a, bool b)
    {
        a.SetTextRenderingMode(
            FlagHelper.WithFlag(a.GetGraphicsState().GetText().GetRenderingMode(), FillRule2.Clip, b), true);
    }

    /// <summary>
    /// Replaces the whole device-independent part unless it is the same instance, cloning a cached
    /// state first.
    /// </summary>
    public static void SetDeviceIndependent(this ColorRange a, DeviceIndependentState b)
    {
        if (ReferenceEquals(a.GetGraphicsState().GetDeviceIndependent(), b)) return;
        a.GetWritableState().SetDeviceIndependent(b);
    }

    /// <summary>
    /// The intent is compared and stored by its name only, so two intent objects with equal names
    /// count as unchanged.
    /// </summary>
    public static bool SetRenderingIntent(this ColorRange a, ColorIntentValue b,
        bool c)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        BinarySequence name = b.GetName();
        if (!state.GetRenderingIntent().Equals(name))
        {
            a.GetWritableDeviceIndependent().SetRenderingIntent(name);
            return true;
        }
        if (c && state.IsNotSet(DeviceIndependentState.Fields.RenderingIntent))
        {
            a.GetWritableDeviceIndependent().AddFlags(DeviceIndependentState.Fields.RenderingIntent);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The cast to object selects the Equals(object) overload, so the comparison uses the stored
    /// value's own equality.
    /// </summary>
    public static bool SetBlendMode(this ColorRange a, PdfValue b,
        bool c)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        if (!state.GetBlendMode().Equals((object)b))
        {
            a.GetWritableDeviceIndependent().SetBlendMode(b);
            return true;
        }
        if (c && state.IsNotSet(DeviceIndependentState.Fields.BlendMode))
        {
            a.GetWritableDeviceIndependent().AddFlags(DeviceIndependentState.Fields.BlendMode);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Soft mask setter; it compares the values with Equals(object) in the same way as the blend
    /// mode setter.
    /// </summary>
    public static bool SetSoftMask(this ColorRange a, PdfValue b,
        bool c)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        if (!state.GetSoftMask().Equals((object)b))
        {
            a.GetWritableDeviceIndependent().SetSoftMask(b);
            return true;
        }
        if (c && state.IsNotSet(DeviceIndependentState.Fields.SoftMask))
        {
            a.GetWritableDeviceIndependent().AddFlags(DeviceIndependentState.Fields.SoftMask);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Color key setter with no force argument: it returns true only when ValueEquals reports a
    /// difference, and the parameter is passed by ref only for that comparison.
    /// </summary>
    internal static bool SetColorKey(this ColorRange a, AffineTransform2 b)
    {
        if (!a.GetGraphicsState().GetDeviceIndependent().ColorKey.ValueEquals(ref b))
        {
            a.GetWritableDeviceIndependent().SetColorKey(b);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Alpha source setter; CollectDeviceIndependent copies a changed value into the annotation's
    /// read-only flag.
    /// </summary>
    public static bool SetAlphaSource(this ColorRange a, bool b,
        bool c)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        if (state.GetAlphaSource() != b)
        {
            a.GetWritableDeviceIndependent().SetAlphaSource(b);
            return true;
        }
        if (c && state.IsNotSet(DeviceIndependentState.Fields.AlphaSource))
        {
            a.GetWritableDeviceIndependent().AddFlags(DeviceIndependentState.Fields.AlphaSource);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Black point compensation setter; it compares names with Equals and stores the name directly.
    /// </summary>
    public static bool SetBlackPointCompensation(this ColorRange a,
        BinarySequence b, bool c)
    {
        DeviceIndependentState state = a.GetGraphicsState().GetDeviceIndependent();
        if (!state.GetBlackPointCompensation().Equals(b))
        {
            a.GetWritableDeviceIndependent().SetBlackPointCompensation(b);
            return true;
        }
        if (c && state.IsNotSet(DeviceIndependentState.Fields.BlackPointCompensation))
        {
            a.GetWritableDeviceIndependent().AddFlags(DeviceIndependentState.Fields.BlackPointCompensation);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces the whole device-dependent part unless it is the same instance, cloning a cached
    /// state first.
    /// </summary>
    public static void SetDeviceDependent(this ColorRange a, ExtendedGraphicsState b)
    {
        if (ReferenceEquals(a.GetGraphicsState().GetDeviceDependent(), b)) return;
        a.GetWritableState().SetDeviceDependent(b);
    }

    /// <summary>
    /// Fill overprint setter; CollectDeviceDependent runs it before checking whether to record the
    /// value.
    /// </summary>
    public static bool SetOverprintFill(this ColorRange a,
        bool b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (state.GetFillOverprint() != b)
        {
            a.GetWritableDeviceDependent().SetFillOverprint(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.OverprintFill))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.OverprintFill);
            return true;
        }
        return false;
    }

    public static bool SetOverprintStroke(this ColorRange a,
        bool b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (state.GetStrokeOverprint() != b)
        {
            a.GetWritableDeviceDependent().SetStrokeOverprint(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.OverprintStroke))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.OverprintStroke);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Overprint mode is an int and is compared with plain !=.
    /// </summary>
    public static bool SetOverprintMode(this ColorRange a,
        int b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (state.GetOverprintMode() != b)
        {
            a.GetWritableDeviceDependent().SetOverprintMode(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.OverprintMode))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.OverprintMode);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The static object.Equals also handles a null on either side, so an unset current value is
    /// compared without calling a method on it.
    /// </summary>
    public static bool SetBlackGeneration(this ColorRange a,
        PdfValue b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!object.Equals(state.GetBlackGeneration(), b))
        {
            a.GetWritableDeviceDependent().SetBlackGeneration(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.BlackGeneration))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.BlackGeneration);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Undercolor removal setter; it uses the same null-tolerant comparison as black generation.
    /// </summary>
    public static bool SetUndercolorRemoval(this ColorRange a,
        PdfValue b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!object.Equals(state.GetUndercolorRemoval(), b))
        {
            a.GetWritableDeviceDependent().SetUndercolorRemoval(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.UndercolorRemoval))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.UndercolorRemoval);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Transfer setter; it uses the null-tolerant object.Equals comparison.
    /// </summary>
    public static bool SetTransfer(this ColorRange a, PdfValue b,
        bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!object.Equals(state.GetTransfer(), b))
        {
            a.GetWritableDeviceDependent().SetTransfer(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.Transfer))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.Transfer);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Halftone setter; it uses the null-tolerant object.Equals comparison.
    /// </summary>
    public static bool SetHalftone(this ColorRange a, PdfValue b,
        bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!object.Equals(state.GetHalftone(), b))
        {
            a.GetWritableDeviceDependent().SetHalftone(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.Halftone))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.Halftone);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The current origin is nullable, and the lifted != treats a missing origin as different from
    /// any value, so the first concrete origin is always written.
    /// </summary>
    public static bool SetHalftoneOrigin(this ColorRange a,
        Point4 b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (state.GetHalftoneOrigin() != b)
        {
            a.GetWritableDeviceDependent().SetHalftoneOrigin(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.HalftoneOrigin))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.HalftoneOrigin);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flatness setter; WriteDeviceDependent emits a changed value either to the context or to the
    /// annotation.
    /// </summary>
    public static bool SetFlatness(this ColorRange a, double b, bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!DoubleComparer.Instance.Equals(state.GetFlatness(), b))
        {
            a.GetWritableDeviceDependent().SetFlatness(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.Flatness))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.Flatness);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Smoothness setter; CollectDeviceDependent skips NaN before calling it.
    /// </summary>
    public static bool SetSmoothness(this ColorRange a, double b,
        bool c)
    {
        ExtendedGraphicsState state = a.GetGraphicsState().GetDeviceDependent();
        if (!DoubleComparer.Instance.Equals(state.GetSmoothness(), b))
        {
            a.GetWritableDeviceDependent().SetSmoothness(b);
            return true;
        }
        if (c && state.IsNotSet(ExtendedGraphicsState.ParameterFlags.Smoothness))
        {
            a.GetWritableDeviceDependent().AddFlags(ExtendedGraphicsState.ParameterFlags.Smoothness);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the range from its current state to target state c for the groups selected in b. The
    /// first pass runs the Collect helpers, which may create an Annotation2. The second pass runs
    /// the Write helpers, which send values to context d, or to that annotation when e is false and
    /// one exists. Collect must come first so the write pass knows whether an annotation exists.
    /// Finally the annotation, interned through f, is passed to d.SetTransform. For example, with b
    /// = Fill|Stroke and an identical fill instance, b drops to Stroke and only the stroke is
    /// collected and written.
    /// </summary>
    public static void ApplyChanges(this ColorRange a, ColorUsage b, ref ColorSpace3 c, IGraphicsContext d, bool e,
        IDictionary<Annotation2, Annotation2> f)
    {
        // An empty mask selects no group, so nothing is compared or emitted.
        if (b == 0) return;
        // Interning the target first means a target equal to the current state becomes the same
        // instance, so the reference check below can end the call early.
        a.SyncState(ref c);
        ColorSpace3 current = a.GetGraphicsState();
        if (ReferenceEquals(c, current)) return;
        Annotation2 change = null;
        // A group whose sub-state is the same instance is cleared from b here, so the write pass
        // skips it.
        if (HasFlag(b, ColorUsage.Fill))
        {
            if (!ReferenceEquals(c.GetFill(), current.GetFill()))
                a.CollectFill(c.GetFill(), ref change);
            else
                b = WithFlag(b, ColorUsage.Fill, false);
        }
        else if (HasFlag(b, ColorUsage.Opacity) && c.GetFill().GetAlpha() != current.GetFill().GetAlpha())
        {
            // Reached only when Opacity is requested without Fill and the two alpha values differ
            // by plain !=; only the alpha is collected, and WriteFill does not run.
            a.CollectFill(c.GetFill(), ref change);
        }

        if (HasFlag(b, ColorUsage.Stroke))
        {
            if (!ReferenceEquals(c.GetStroke(), current.GetStroke()))
                a.CollectStroke(c.GetStroke(), ref change);
            else
                b = WithFlag(b, ColorUsage.Stroke, false);
        }

        if (HasFlag(b, ColorUsage.Text))
        {
            if (!ReferenceEquals(c.GetText(), current.GetText()))
                a.CollectText(c.GetText(), ref change);
            else
                b = WithFlag(b, ColorUsage.Text, false);
        }

        if (HasFlag(b, ColorUsage.DeviceIndependent))
        {
            if (!ReferenceEquals(c.GetDeviceIndependent(), current.GetDeviceIndependent()))
                a.CollectDeviceIndependent(c.GetDeviceIndependent(), ref change);
            else
                b = WithFlag(b, ColorUsage.DeviceIndependent, false);
        }

        if (HasFlag(b, ColorUsage.DeviceDependent))
        {
            if (!ReferenceEquals(c.GetDeviceDependent(), current.GetDeviceDependent()))
                a.CollectDeviceDependent(c.GetDeviceDependent(), ref change);
            else
                b = WithFlag(b, ColorUsage.DeviceDependent, false);
        }

        // Second pass: only the groups still left in b are written, using the setters to update
        // the current state as each value goes out.
        if (HasFlag(b, ColorUsage.Fill))
        {
            a.WriteFill(c.GetFill(), d);
        }

        if (HasFlag(b, ColorUsage.Stroke))
        {
            a.WriteStroke(c.GetStroke(), change, d, e);
        }

        if (HasFlag(b, ColorUsage.Text))
        {
            a.WriteText(c.GetText(), change, d, e);
        }

        if (HasFlag(b, ColorUsage.DeviceIndependent))
        {
            a.WriteDeviceIndependent(c.GetDeviceIndependent(), change, d, e);
        }

        if (HasFlag(b, ColorUsage.DeviceDependent))
        {
            a.WriteDeviceDependent(c.GetDeviceDependent(), change, d, e);
        }

        // Interning through f lets equal annotations share one instance. The dictionary's key
        // equality decides which annotations count as equal.
        if (change != null) d.SetTransform(InternChange(f, change));
    }

    /// <summary>
    /// Passing IsSet as the force argument means an alpha that the target explicitly sets is
    /// recorded even when it equals the current value. The annotation is created lazily on the
    /// first recorded value.
    /// </summary>
    private static void CollectFill(this ColorRange a, FillState b, ref Annotation2 c)
    {
        double d = b.GetAlpha();
        if (a.SetFillAlpha(d, b.IsSet(FillState.Fields.Alpha)))
            (c = c ?? Annotation2.Create()).SetTopMargin(d);
    }

    /// <summary>
    /// Records stroke adjustment in the hidden flag and stroke alpha in the left margin, each only
    /// when its setter reports a change.
    /// </summary>
    private static void CollectStroke(this ColorRange a, StrokeState b, ref Annotation2 c)
    {
        bool adjusted = b.GetStrokeAdjusted();
        if (a.SetStrokeAdjusted(adjusted, b.IsSet(StrokeState.Fields.IsAdjusted)))
            (c = c ?? Annotation2.Create()).SetIsHidden(adjusted);

        double d = b.GetAlpha();
        if (a.SetStrokeAlpha(d, b.IsSet(StrokeState.Fields.Alpha)))
            (c = c ?? Annotation2.Create()).SetLeftMargin(d);
    }

    /// <summary>
    /// Records text knockout in the annotation's required flag when it changes.
    /// </summary>
    private static void CollectText(this ColorRange a, ConfigHost b, ref Annotation2 c)
    {
        bool d = b.GetKnockout();
        if (a.SetTextKnockout(d, b.IsSet(ConfigHost.Fields.Knockout)))
            (c = c ?? Annotation2.Create()).SetIsRequired(d);
    }

    /// <summary>
    /// Collects four device-independent values. Each one is recorded in its own annotation setter
    /// only when the matching state setter reports a change or forced flag.
    /// </summary>
    private static void CollectDeviceIndependent(this ColorRange a, DeviceIndependentState b, ref Annotation2 c)
    {
        PdfValue blendMode = b.GetBlendMode();
        if (a.SetBlendMode(blendMode, b.IsSet(DeviceIndependentState.Fields.BlendMode)))
            (c = c ?? Annotation2.Create()).SetBorderStyle(blendMode);

        PdfValue softMask = b.GetSoftMask();
        if (a.SetSoftMask(softMask, b.IsSet(DeviceIndependentState.Fields.SoftMask)))
            (c = c ?? Annotation2.Create()).SetHighlightAppearance(softMask);

        bool b2 = b.GetAlphaSource();
        if (a.SetAlphaSource(b2, b.IsSet(DeviceIndependentState.Fields.AlphaSource)))
            (c = c ?? Annotation2.Create()).SetIsReadOnly(b2);

        BinarySequence compensation = b.GetBlackPointCompensation();
        if (a.SetBlackPointCompensation(compensation,
                b.IsSet(DeviceIndependentState.Fields.BlackPointCompensation)))
            (c = c ?? Annotation2.Create()).SetFieldName(compensation);
    }

    /// <summary>
    /// Collects the device-dependent values. A null PdfValue, an origin without a value and a NaN
    /// smoothness are all skipped without calling their setters. Flatness is not collected here;
    /// WriteDeviceDependent handles it.
    /// </summary>
    private static void CollectDeviceDependent(this ColorRange a, ExtendedGraphicsState b,
        ref Annotation2 c)
    {
        bool b2 = b.GetStrokeOverprint();
        if (a.SetOverprintStroke(b2, b.IsSet(ExtendedGraphicsState.ParameterFlags.OverprintStroke)))
            (c = c ?? Annotation2.Create()).SetIsVisible(b2);

        // The setter runs first because of short-circuiting, so the state is always updated, but
        // the annotation gets SetIsLocked only when the value differs from the visible flag
        // recorded above. With no annotation yet, c?.GetIsVisible() is null, and bool != null is
        // true. For example, stroke overprint true followed by fill overprint true records nothing
        // extra.
        bool b3 = b.GetFillOverprint();
        if (a.SetOverprintFill(b3, b.IsSet(ExtendedGraphicsState.ParameterFlags.OverprintFill))
            && b3 != c?.GetIsVisible())
            (c = c ?? Annotation2.Create()).SetIsLocked(b3);

        int b4 = b.GetOverprintMode();
        if (a.SetOverprintMode(b4, b.IsSet(ExtendedGraphicsState.ParameterFlags.OverprintMode)))
            (c = c ?? Annotation2.Create()).SetStrokeCap(b4);

        PdfValue blackGeneration = b.GetBlackGeneration();
        if (blackGeneration != null
            && a.SetBlackGeneration(blackGeneration,
                b.IsSet(ExtendedGraphicsState.ParameterFlags.BlackGeneration)))
        {
            // Values that are not names are stored through SetResourceDict after a cast to
            // DataNode2; name values go to SetContent unchanged.
            if (blackGeneration.Kind() != ValueKind.Name)
                (c = c ?? Annotation2.Create()).SetResourceDict((DataNode2)blackGeneration);
            else
                (c = c ?? Annotation2.Create()).SetContent(blackGeneration);
        }

        PdfValue undercolorRemoval = b.GetUndercolorRemoval();
        if (undercolorRemoval != null
            && a.SetUndercolorRemoval(undercolorRemoval,
                b.IsSet(ExtendedGraphicsState.ParameterFlags.UndercolorRemoval)))
        {
            // Undercolor removal is split the same way: values that are not names go to
            // SetAppearanceDict and names go to SetNormalAppearance.
            if (undercolorRemoval.Kind() != ValueKind.Name)
                (c = c ?? Annotation2.Create()).SetAppearanceDict((DataNode2)undercolorRemoval);
            else
                (c = c ?? Annotation2.Create()).SetNormalAppearance(undercolorRemoval);
        }

        PdfValue transfer = b.GetTransfer();
        if (transfer != null && a.SetTransfer(transfer,
                b.IsSet(ExtendedGraphicsState.ParameterFlags.Transfer)))
        {
            // The annotation slot for transfer is chosen by comparing the undercolor removal value
            // read above with DeviceIndependentState.DefaultValue.
            if (!object.Equals(undercolorRemoval, DeviceIndependentState.DefaultValue))
                (c = c ?? Annotation2.Create()).SetRollOverAppearance(transfer);
            else
                (c = c ?? Annotation2.Create()).SetDownAppearance(transfer);
        }

        PdfValue halftone = b.GetHalftone();
        if (halftone != null && a.SetHalftone(halftone,
                b.IsSet(ExtendedGraphicsState.ParameterFlags.Halftone)))
            (c = c ?? Annotation2.Create()).SetAlternateAppearance(halftone);

        Point4? halftoneOrigin = b.GetHalftoneOrigin();
        if (halftoneOrigin.HasValue && a.SetHalftoneOrigin(
                halftoneOrigin.GetValueOrDefault(), b.IsSet(ExtendedGraphicsState.ParameterFlags.HalftoneOrigin)))
            (c = c ?? Annotation2.Create()).SetRectangle(halftoneOrigin);

        double e = b.GetSmoothness();
        // NaN stands for an absent smoothness here, so it never reaches the setter or the
        // annotation.
        if (!double.IsNaN(e) && a.SetSmoothness(e,
                b.IsSet(ExtendedGraphicsState.ParameterFlags.Smoothness)))
            (c = c ?? Annotation2.Create()).SetVerticalScale(e);
    }

    /// <summary>
    /// Emits the fill space and color only when SetFillPaint reports a change. The change-kind
    /// flags are passed through so the color space can decide what to write.
    /// </summary>
    private static void WriteFill(this ColorRange a, FillState b, IGraphicsContext c)
    {
        ColorSpace colorSpace = b.GetColorSpace();
        Color3 color = b.GetColor();
        if (
            a.SetFillPaint(colorSpace, color, out var d, out var e, b.IsSet(FillState.Fields.Color)))
            colorSpace.WriteFillColor(c, d, e, color);
    }

    /// <summary>
    /// Emits the stroke paint and line parameters. For each changed parameter, it calls context d
    /// directly when e is true or no annotation was collected, and otherwise stores the value on
    /// annotation c.
    /// </summary>
    private static void WriteStroke(this ColorRange a, StrokeState b, Annotation2 c, IGraphicsContext d, bool e)
    {
        ColorSpace colorSpace = b.GetColorSpace();
        Color3 color = b.GetColor();
        if (
            a.SetStrokePaint(colorSpace, color, out var f, out var g, b.IsSet(StrokeState.Fields.Color)))
            colorSpace.WriteStrokeColor(d, f, g, color);

        double num = b.GetWidth();
        if (a.SetStrokeWidth(num, b.IsSet(StrokeState.Fields.Width)))
        {
            // For example, with e false and an annotation collected, a new width of 2 goes into c
            // and d is not called.
            if (e || c == null) d.SetLineWidth(num);
            else c.SetLineWidth(num);
        }

        LineCap2 lineCap = b.GetLineCap();
        if (a.SetStrokeLineCap(lineCap, b.IsSet(StrokeState.Fields.LineCap)))
        {
            if (e || c == null) d.SetFillBrush(lineCap);
            else c.SetFirstColor(lineCap);
        }

        BlendKind lineJoin = b.GetLineJoin();
        if (a.SetStrokeLineJoin(lineJoin, b.IsSet(StrokeState.Fields.LineJoin)))
        {
            if (e || c == null) d.SetFont(lineJoin);
            else c.SetSecondColor(lineJoin);
        }

        double num2 = b.GetMiterLimit();
        if (a.SetStrokeMiterLimit(num2, b.IsSet(StrokeState.Fields.MiterLimit)))
        {
            if (e || c == null) d.SetOpacity(num2);
            else c.SetMiterLimit(num2);
        }

        CellValue dashPattern = b.GetDashPattern();
        if (a.SetStrokeDashPattern(dashPattern, b.IsSet(StrokeState.Fields.DashPattern)))
        {
            if (e || c == null) d.SetStrokeStyle(dashPattern);
            else c.SetDashArray(dashPattern);
        }
    }

    /// <summary>
    /// Emits the text parameters. Only the font can be routed into the annotation; every other
    /// changed value goes straight to context d.
    /// </summary>
    private static void WriteText(this ColorRange a, ConfigHost b, Annotation2 c, IGraphicsContext d,
        bool e)
    {
        double num = b.GetCharacterSpacing();
        if (a.SetTextCharacterSpacing(num, b.IsSet(ConfigHost.Fields.CharacterSpacing)))
            d.SetMiterLimit(num);

        double num2 = b.GetWordSpacing();
        if (a.SetTextWordSpacing(num2, b.IsSet(ConfigHost.Fields.WordSpacing)))
            d.SetFlatness(num2);

        double num3 = b.GetHorizontalScaling();
        // The stored horizontal scaling is a fraction and is emitted as a percentage; for example,
        // 0.8 is sent as 80.
        if (a.SetTextHorizontalScaling(num3, b.IsSet(ConfigHost.Fields.HorizontalScaling)))
            d.SetShadowBlur(num3 * 100d);

        double num5 = b.GetLeading();
        if (a.SetTextLeading(num5, b.IsSet(ConfigHost.Fields.Leading)))
            d.SetLeading(num5);

        FontBase font = b.GetFont();
        double fontSize = b.GetFontSize();
        // A null font is skipped, so the font and size stay unchanged and unflagged.
        if (font != null && a.SetTextFont(font, fontSize, b.IsSet(ConfigHost.Fields.Font)))
        {
            if (e || c == null) d.SetTextFont(font, fontSize);
            else c.SetClipPath(font, fontSize);
        }

        PaintMode renderingMode = b.GetRenderingMode();
        if (a.SetTextRenderingMode(renderingMode, b.IsSet(ConfigHost.Fields.RenderingMode)))
            d.SetColorSpace(renderingMode);

        double num8 = b.GetRise();
        if (a.SetTextRise(num8, b.IsSet(ConfigHost.Fields.Rise)))
            d.SetScale(num8);
    }

    private static void WriteDeviceIndependent(this ColorRange a, DeviceIndependentState b, Annotation2 c,
        IGraphicsContext d, bool e)
    {
        // The stored name is wrapped so the setter and the emitted call both work with the intent
        // type; the setter then compares by name again.
        ColorIntentValue intent = new ColorIntentValue(b.GetRenderingIntent());
        if (a.SetRenderingIntent(intent,
                b.IsSet(DeviceIndependentState.Fields.RenderingIntent)))
        {
            if (e || c == null) d.SetLineCap(intent);
            else c.SetDestination(intent);
        }
    }

    /// <summary>
    /// Emits only the flatness from the device-dependent part, either to the context or into the
    /// annotation depending on e and whether one exists.
    /// </summary>
    private static void WriteDeviceDependent(this ColorRange a, ExtendedGraphicsState b, Annotation2 c,
        IGraphicsContext d, bool e)
    {
        double d2 = b.GetFlatness();
        if (a.SetFlatness(d2, b.IsSet(ExtendedGraphicsState.ParameterFlags.Flatness)))
        {
            if (e || c == null) d.SetRotation(d2);
            else c.SetHorizontalScale(d2);
        }
    }

    /// <summary>
    /// Returns the instance already stored for an equal key, or stores b and returns it. The first
    /// instance added for a given key is the one every later call gets back.
    /// </summary>
    internal static Annotation2 InternChange(this IDictionary<Annotation2, Annotation2> a, Annotation2 b)
    {
        if (!a.TryGetValue(b, out var value)) a.Add(b, value = b);
        return value;
    }

    /// <summary>
    /// Applies an annotation to the range by walking the keys of its native object. Each key found
    /// in HandlersByKey runs that handler's ApplyRule, and unknown keys are ignored. Handlers run
    /// in the order the keys are enumerated.
    /// </summary>
    public static void DispatchChange(this ColorRange a, Annotation2 b)
    {
        using (var enumerator = b.GetNativeObject().GetKeys().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                BinarySequence key = enumerator.Current;
                if (HandlersByKey.TryGetValue(key, out var value)) value.ApplyRule(a, b);
            }
        }
    }

    /// <summary>
    /// True when a and b share any bit, so a mask with several bits in b matches if any one of them
    /// is present.
    /// </summary>
    public static bool HasFlag(this ColorUsage a, ColorUsage b)
    {
        return (a & b) != 0;
    }

    /// <summary>
    /// Adds the bits of b when c is true and clears them otherwise; for example, Fill|Stroke with
    /// Fill and false gives Stroke.
    /// </summary>
    public static ColorUsage WithFlag(this ColorUsage a, ColorUsage b, bool c)
    {
        if (!c) return a & ~b;
        return a | b;
    }

    /// <summary>
    /// Copy-on-write entry point for every setter. A cached state is cloned with CloneWith(null)
    /// and installed through ReplaceGraphicsState before anything is written, while an uncached
    /// state is returned and changed in place.
    /// </summary>
    private static ColorSpace3 GetWritableState(this ColorRange a)
    {
        ColorSpace3 state = a.GetGraphicsState();
        if (state.IsHashCached()) a.ReplaceGraphicsState(state = state.CloneWith(null));
        return state;
    }

    /// <summary>
    /// The writable part accessors all go through GetWritableState first, so the first write after
    /// interning works on a clone rather than on the cached state.
    /// </summary>
    private static FillState GetWritableFill(this ColorRange a)
    {
        return a.GetWritableState().GetMutableFill();
    }

    private static StrokeState GetWritableStroke(this ColorRange a)
    {
        return a.GetWritableState().GetMutableStroke();
    }

    private static ConfigHost GetWritableText(this ColorRange a)
    {
        return a.GetWritableState().GetMutableText();
    }

    private static DeviceIndependentState GetWritableDeviceIndependent(this ColorRange a)
    {
        return a.GetWritableState().GetMutableDeviceIndependent();
    }

    private static ExtendedGraphicsState GetWritableDeviceDependent(this ColorRange a)
    {
        return a.GetWritableState().GetMutableDeviceDependent();
    }
}
