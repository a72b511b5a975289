using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lays out and draws the text lines of a HostElement text box, driven by the host settings from
/// aqbq(). LayoutLines arranges the lines with LineArranger and sizes the frame from the text;
/// depending on the settings it can also fit the font to the width or shrink it to the height.
/// DrawLines later draws the stored lines, under a rotation and flip transform when one applies.
/// Bounds and transform are cached until ResetLayoutCache, which SetFrameSize calls, so every frame
/// change recomputes them. The frame stored in waw() includes padding and half of acjy(), and
/// GetBounds strips both.
/// </summary>
internal sealed class TextBoxLayout : LayoutBase<HostElement>
{
    /// <summary>
    /// Result of the last LayoutLines; it is null before any layout, and DrawLines draws nothing
    /// while it is null or empty.
    /// </summary>
    private TextLine[] lines;
    private Rect? boundsCache;
    private TextTransform? transformCache;
    /// <summary>
    /// Only the shrink loop in LayoutLines changes this; it starts at 1 and drops by 0.075 per
    /// pass.
    /// </summary>
    private double fontScale;

    public TextBoxLayout(HostElement a) : base(a) { }

    internal double GetFontScale() { return fontScale; }
    private void SetFontScale(double a) { fontScale = a; }

    internal TextLine[] GetLines() { return lines; }

    protected override void ResetLayoutCache()
    {
        base.ResetLayoutCache();
        // Both caches are cleared together with the base cache, so GetBounds and GetTransform
        // recompute after any reset.
        boundsCache = null;
        transformCache = null;
    }

    private Insets GetPadding()
    {
        return (Insets)akiu().aqbq().awsi();
    }
    private Rect GetOuterBounds()
    {
        // Applies -acjy()/2 to the waw() box, the reverse of the +acjy()/2 that SetFrameSize adds.
        return Rect.zwp(waw().ahlo(), -acjy() / 2d);
    }

    internal Rect GetBounds()
    {
        if (!boundsCache.HasValue)
        {
            var b = Rect.zwp(GetOuterBounds(), -GetPadding());
            // With awsn() set and pvg() vertical, the box keeps its centre and swaps its sizes.
            // Example: zwp()=10, zwq()=20, zwr()=100, zws()=40 gives centre (60, 40), and the new
            // rect is at (40, -10) with sizes 40 and 100.
            if (akiu().aqbq().awsn() && IsVerticalAngle(akiu().aadi().pvg()))
            {
                var w2 = b.zwr() / 2;
                var h = b.zwp() + w2;
                var h2 = b.zws() / 2;
                var v = b.zwq() + h2;

                // Rotate 90.
                b = new Rect(
                    h - h2, v - w2,
                    b.zws(), b.zwr());
            }
            boundsCache = b;
        }
        return (Rect)boundsCache;
    }
    private TextTransform GetTransform()
    {
        if (!transformCache.HasValue)
        {
            double angle;
            bool flipH, flipV;
            // When exactly one flip is set, it is folded into the angle and no flip is passed on.
            // Example with wbg()=30: wbh() gives 330 and wbi() gives 150. With both flips set, or
            // neither, the angle and both flags pass through unchanged.
            if (wbh() != wbi())
            {
                if (wbh())
                    angle = 360 - wbg();
                else if (wbi())
                    angle = 180 - wbg();
                else
                    angle = wbg();
                flipH = false;
                flipV = false;
            }
            else
            {
                angle = wbg();
                flipH = wbh();
                flipV = wbi();
            }
            transformCache = LayoutFactory.wam(
                wbf(), angle, flipH, flipV, this.wam(), this.wan()
                );
        }
        return (TextTransform)transformCache;
    }

    private Size GetFrameSize() { return GetBounds().zwv(); }
    private void SetFrameSize(Size a)
    {
        // Adds padding and half of acjy() back before storing in waw(), reversing GetBounds; the
        // reset afterwards is needed so that GetBounds reflects the new size.
        waw().ahlm(Rect.zwp(Rect.zwp(new Rect(a), GetPadding()), acjy() / 2d).zwv());
        ResetLayoutCache();
    }

    /// <summary>
    /// Recomputed from lines on every call, so it changes after each new arrangement.
    /// </summary>
    private Size GetTextSize() { return new Size(TextLine.mfy(lines), TextLine.mgb(lines)); }
    private bool HasNoLines() { return lines == null || lines.Length == 0; }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Rect ContentBounds()
    {
        // Offsets the bounds by wbf()'s position, so the result is relative to that box and keeps
        // the bounds' size.
        var a = wbf();
        var b = GetBounds();
        return new Rect(
            b.zww() - a.zww(),
            b.zwx() - a.zwx(),
            b.zwr(),
            b.zws());
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Insets? PreferredFrame()
    {
        // Null when the host settings give no awsj value.
        var a = akiu().aqbq().awsj();
        if (!a.HasValue)
            return null;
        return (Insets)a.Value;
    }

    private Rect GetContentRect(Rect a)
    {
        // Strips acjy() and padding in the same way as GetBounds, but from the box that waw().ahln
        // builds from a.
        return Rect.zwp(Rect.zwp(waw().ahln(a), -acjy() / 2d), -GetPadding());
    }

    protected override void LayoutLines(
        RenderContext a, PaintState b, TextLine c, Rect d, bool e)
    {
        var arranger = new LineArranger(b, a, null);

        var host = wau() as HostElement;
        // Columns are used only when the host asks for more than one. Example: host width 300, 3
        // columns and spacing 15 give (300 - 2*15)/3 = 90 each; the first column has 0 leading
        // spacing and the others have 15.
        if (host != null && host.aqbq().awst() > 1)
        {
            var columns = new
            {
                Count = host.aqbq().awst(),
                Spacing = host.aqbq().awsu()
            };
            var hostSize = host.aadg();
            var columnWidth = (hostSize.aokl() - (columns.Count - 1) * columns.Spacing) / columns.Count;
            arranger.atfj = Enumerable.Range(0, columns.Count).Select(
                i => new TextRun
                {
                    st = (i > 0) ? columns.Spacing : 0,
                    pc = columnWidth
                }).ToArray();
            var hostSize2 = host.aadg();
            arranger.atfk = hostSize2.aokm();
        }

        var settings = akiu().aqbq();
        // Font fitting runs before measuring, so the arrangement below uses the resized styles and
        // frame.
        if (settings.awsr())
            FitFontToWidth(a);

        var ownSize = akiu().aadg();
        var unbounded = ownSize.aokn();
        // When aokn() is set, the frame counts as 1000 by 1000 instead of the stored size.
        var frame = unbounded ? new Size(1000, 1000) : GetFrameSize();

        double textExtent;
        double width = d.zws();
        // The text is measured and the frame derived from it when aadh() is set, or when awsl() is
        // off and it is not the case that awss() is on while awsm() and awso() are both off;
        // otherwise the current frame supplies the extent.
        if (akiu().aadh() || (!settings.awsl() && !(
            settings.awss() && !settings.awsm() && !settings.awso()
            )))
        {
            var limit = d.zwr();
            // While aadh() is set, d.zwr() is raised to double.MaxValue for measuring and then
            // restored, and the extent is capped at the old value, also when atfm reports
            // overflow.
            if (akiu().aadh())
                d.zwr(double.MaxValue);
            double measured;
            bool overflow;
            arranger.atfm(
                akiu().GetSeriesLayout(),
                e ? double.MaxValue : d.zwr(), d.zws(), null, c,
                out measured, out textExtent, out overflow);
            if (akiu().aadh())
            {
                d.zwr(limit);
                if (textExtent > limit | overflow)
                    textExtent = limit;
            }

            var content = GetContentRect(d);
            // When awsh() is 0, the extent is capped by the content box's zwr() and becomes the
            // frame's first dimension; any other value swaps the two roles.
            if (settings.awsh() == 0)
            {
                textExtent = Math.Min(textExtent, content.zwr());
                width = Math.Min(width, unbounded ? content.zws() : frame.aokm());
                frame = new Size(textExtent, width);
            }
            else
            {
                textExtent = Math.Min(textExtent, content.zws());
                width = Math.Min(width, unbounded ? content.zwr() : frame.aokl());
                frame = new Size(width, textExtent);
            }
            SetFrameSize(frame);
        }
        else
        {
            textExtent = settings.awsh() == 0 ? frame.aokl() : frame.aokm();
        }

        // aqbs() decides whether lines are arranged into a full Size or only against the extent.
        var equalSizes = akiu().aqbs();
        if (equalSizes)
        {
            lines = arranger.atfm(
                akiu().GetSeriesLayout(),
                new Size(textExtent, width), c);
        }
        else
        {
            lines = arranger.atfm(
                akiu().GetSeriesLayout(),
                textExtent, null);
        }

        // The frame is adjusted at most once. awsm() keeps the frame along the extent axis, or
        // takes the larger of frame and text when aqbs() is set, and sets the other axis to the
        // text size. awsp() only grows aokm() to fit. awso() shrinks the font instead.
        if (settings.awsm())
        {
            var size = settings.awsh() == 0
                ? new Size(equalSizes ? Math.Max(frame.aokl(), GetTextSize().aokl()) : frame.aokl(), GetTextSize().aokm())
                : new Size(GetTextSize().aokl(), equalSizes ? Math.Max(frame.aokm(), GetTextSize().aokm()) : frame.aokm());
            SetFrameSize(size);
        }
        else if (settings.awsp() && frame.aokm() < GetTextSize().aokm())
        {
            SetFrameSize(new Size(frame.aokl(), GetTextSize().aokm()));
        }
        else if (settings.awso())
        {
            // After jwy(.2) the scale starts at 1 and drops by 0.075 before each new arrangement,
            // so the passes use 0.925, 0.85 and so on. The loop stops once the text is no more
            // than 2 taller than the frame, or the scale is no longer above 0.25.
            if (GetTextSize().aokm() > frame.aokm())
            {
                akiu().GetSeriesLayout().jwy(.2);
                SetFontScale(1);
                do
                {
                    SetFontScale(GetFontScale() - .075);
                    akiu().GetSeriesLayout().jwz(GetFontScale());
                    lines = arranger.atfm(
                        akiu().GetSeriesLayout(),
                        textExtent, null);
                }
                while (GetTextSize().aokm() - frame.aokm() > 2 && GetFontScale() > .25);
            }
        }

        // The optional aqbr callback receives wbf().zws() once the frame is final.
        var callback = akiu().aqbr();
        if (callback != null)
            callback(wbf().zws());
    }

    private void FitFontToWidth(RenderContext a)
    {
        // Applies only when the first series item is a StyleRoot with at least one run; otherwise
        // nothing changes.
        var root = akiu().GetSeriesLayout().FirstOrDefault() as StyleRoot;
        if (root == null)
            return;

        var first = ew.jny(root).FirstOrDefault();
        if (first == null)
            return;

        var bounds = GetBounds();
        var availableWidth = bounds.zwr();
        double height;
        var fontSize = FindFittingFontSize(a, first.GetTextStyle(), root, first.GetTextStyle().law(), availableWidth, out height);

        // Every run takes the first run's style at the found size; then the frame keeps its width
        // and takes the measured height.
        foreach (var run in ew.jny(root))
            run.SetTextStyle(first.GetTextStyle().lbc(fontSize));

        bounds = GetBounds();
        SetFrameSize(new Size(bounds.zwr(), height));
    }
    private double FindFittingFontSize(RenderContext context, TextStyle style, StyleRoot root, string text, double width, out double height)
    {
        // Binary search over whole sizes from 0 to 200. It tries 100 first, sets max when the text
        // is too wide and min otherwise, stops when max and min differ by 1, and returns min,
        // which is 0 if no size fit.
        int min = 0;
        int max = 200;
        int mid, lineCount;
        Size size = Size.aoki;
        // The widest line is picked once with the style's own metrics and reused for every trial
        // size.
        string widest = GetWidestLine(root, context, style.lan(context.azox()));
        while (max - min > 1)
        {
            mid = (min + max) / 2;
            FontMetrics metrics = style.lan(text, mid).lan(context.azox());
            size = context.azot().kge(widest, metrics);
            if (size.aokl() > width)
                max = mid;
            else
                min = mid;
        }

        // Lines are the bdu children plus one. Example: 3 lines of height 12 with augo() 2 give
        // 12*3 + 3*2 = 42, using the size measured in the last trial.
        lineCount = root.GetChildren().Count(a => a is bdu) + 1;
        height = size.aokm() * lineCount + lineCount * root.tne().augo();

        return min;
    }

    private static string GetWidestLine(StyleRoot root, RenderContext context, FontMetrics metrics)
    {
        // An empty string when there are no lines; on a tie the earlier line is kept, because only
        // a strictly wider line replaces it.
        string s = string.Empty;
        double w = 0;

        foreach (string t in GetLineTexts(root))
        {
            var y = context.azot().kge(t, metrics).aokl();
            if (y > w)
            {
                w = y;
                s = t;
            }
        }

        return s;
    }

    private static IEnumerable<string> GetLineTexts(StyleRoot root)
    {
        // Text of gfm children inside StyledRun nodes builds up until a gpw LineBreak, which
        // yields the line and starts a new builder. A last non-empty line is yielded after the
        // walk, and an empty leftover builder is passed back to esk.aljs.
        var builder = esk.aljs(16);
        var nodes = root.GetChildren().woq();
        try
        {
            while (nodes.MoveNext())
            {
                var node = nodes.Current;
                var run = node as StyledRun;
                if (run != null)
                {
                    var children = run.Children().woq();
                    try
                    {
                        while (children.MoveNext())
                        {
                            var text = children.Current as gfm;
                            if (text != null)
                                builder.Append(text.asso());
                        }
                    }
                    finally
                    {
                        children.Dispose();
                    }
                }
                else
                {
                    var control = node as gpw;
                    if (control != null && control.auea() == hdt.LineBreak)
                    {
                        yield return esk.aljt(builder);
                        builder = esk.aljs(16);
                    }
                }
            }
        }
        finally
        {
            // Disposed in finally, which also runs when the caller stops enumerating early.
            nodes.Dispose();
        }

        if (builder.Length > 0)
            yield return esk.aljt(builder);
        else
            esk.aljs(builder);
    }

    private static bool IsVerticalAngle(double a)
    {
        // Degrees, inclusive at both ends: 45 and 315 count as vertical, while 44 and 180 do not.
        return (a >= 45 && a <= 135) || (a >= 225 && a <= 315);
    }

    protected override void DrawLines(
        akx a, RenderContext b, PaintState c)
    {
        // ackc runs in every case, and lines are drawn over it only when there are any.
        ackc(a, true, true);
        if (!HasNoLines())
        {
            bool restore = false;
            var settings = akiu().aqbq();
            // The transform is used only with awsn() off, which is also the case where GetBounds
            // does not swap the box; when azyb() is true nothing is pushed and the restore call is
            // skipped.
            if (!settings.awsn())
            {
                var transform = GetTransform();
                if (!transform.azyb())
                {
                    restore = true;
                    a.__nb1004863c3255055ba8bef89();
                    a.__n23791ca582ce28c5ad9d77dc(transform);
                }
            }

            LineArranger arranger = new LineArranger(c, b, null);
            arranger.atfm(
                a, lines, GetTextSize(), GetBounds(), (Insets)settings.awsk(),
                settings.awsg(), settings.awsh(), settings.awso(), true, null);

            // Restore.
            if (restore)
                a.__nd020d229815c113230a8e0d4();
        }
    }
}
