/*
 * Builds and refreshes the appearance of a stamp annotation whose page setting holds a scale mode.
 * That mode picks the stamp icon and, for the dynamic modes, the text drawn: a date, a formatted
 * detail line with prefix and date, or confidential text. Setters store changes and call MarkDirty
 * only when the current mode shows the changed value. Paint then either rewrites the text inside
 * the stored appearance form or, when isTextDirty is set, builds a new appearance, wraps it for
 * opacity below 1 and stores it.
 */
using System;
using System.Linq;

internal sealed class StampAnnotation : AnnotationBase2
{
    #region state

    /// <summary>
    /// Holds the mode (read as status), name and bounds; CurrentMode and ApplyMode both go through
    /// it.
    /// </summary>
    private readonly PageSizeSetting pageSetting;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DateTimeOffset? dateTime;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IFormatProvider formatProvider;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string dateTimeFormat;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string prefixText;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string detailFormat;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string confidentialText;
    /// <summary>
    /// Set when the whole appearance must be replaced, not just its text. Paint clears it after
    /// storing the new appearance.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isTextDirty;

    #endregion

    #region construction

    internal StampAnnotation(PageSizeSetting pageSetting) : base(pageSetting.GetHost())
    {
        this.pageSetting = pageSetting;
    }

    #endregion

    #region properties

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string RevisedText
    {
        get
        {
            // With no stamp date set the current time is used, so the text can change each time it
            // is painted.
            var dateTime = this.dateTime.GetValueOrDefault(DateTimeOffset.Now);
            return dateTime.ToString(this.dateTimeFormat ?? ResourceStrings.GetString(-1864696282), this.formatProvider);
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string ReviewedOrReceivedOrApprovedText
    {
        // Format argument {0} is the prefix (empty when null) and {1} is the date text from
        // RevisedText.
        get { return string.Format(this.formatProvider, this.detailFormat ?? ResourceStrings.GetString(-1864696294), this.prefixText ?? string.Empty, this.RevisedText); }
    }

    #endregion

    #region methods

    public PageScaleMode CurrentMode()
    {
        return this.pageSetting.GetStatus();
    }

    /// <summary>
    /// Changing mode renames the setting and refits its bounds: ComputeFitSize may move x and y
    /// through the ref parameters and returns the size for the new box. isTextDirty is set because
    /// the new mode can use a different icon.
    /// </summary>
    internal void ApplyMode(PageScaleMode mode)
    {
        if (mode != this.CurrentMode())
        {
            this.pageSetting.SetStatus(mode);
            this.pageSetting.Name = PageSizeSetting.FormatName(mode);

            var bounds = this.pageSetting.GetBounds();
            double x = bounds.GetX();
            double y = bounds.GetY();
            double width = bounds.GetWidth();
            double height = bounds.GetHeight();
            var size = PageSizeSetting.ComputeFitSize(ref x, ref y, width, height, mode);

            this.pageSetting.SetBounds(BoundingBox2.Create(x, y, size));
            this.isTextDirty = true;
            this.MarkDirty();
        }
    }

    internal ColorValue4? GetColor4()
    {
        return this.GetColor();
    }

    internal void SetColor4(ColorValue4? color)
    {
        // A colour change sets isTextDirty, so the next Paint builds and stores a new appearance.
        if (color != this.GetColor())
        {
            this.isTextDirty = true;
            this.SetColor(color);
        }
    }

    public double GetOpacity()
    {
        return this.GetFillOpacity();
    }

    /// <summary>
    /// The getter reads fill opacity only, so fill and stroke are both set here to keep them equal.
    /// </summary>
    public void SetOpacity(double opacity)
    {
        if (opacity != this.GetFillOpacity())
        {
            this.isTextDirty = true;
            this.SetFillOpacity(opacity);
            this.SetStrokeOpacity(opacity);
        }
    }

    public DateTimeOffset? GetDateStamp()
    {
        return this.dateTime;
    }

    /// <summary>
    /// MarkDirty is called only in Revised or the three detail modes, because only these draw the
    /// date; in other modes the value is just stored for later.
    /// </summary>
    public void SetDateStamp(DateTimeOffset? value)
    {
        if (this.dateTime != value)
        {
            if (StampAnnotation.UsesDate(this.CurrentMode()))
            {
                this.MarkDirty();
            }

            this.dateTime = value;
        }
    }

    public string GetDateFormat()
    {
        return this.dateTimeFormat;
    }

    public void SetDateFormat(string value)
    {
        if (this.dateTimeFormat != value)
        {
            if (StampAnnotation.UsesDate(this.CurrentMode()))
            {
                this.MarkDirty();
            }

            this.dateTimeFormat = value;
        }
    }

    public System.IFormatProvider GetFormatProvider()
    {
        return this.formatProvider;
    }

    public void SetFormatProvider(System.IFormatProvider value)
    {
        if (this.formatProvider != value)
        {
            if (StampAnnotation.UsesDate(this.CurrentMode()))
            {
                this.MarkDirty();
            }

            this.formatProvider = value;
        }
    }

    public string GetPrefixText()
    {
        return this.prefixText;
    }

    /// <summary>
    /// Prefix and detail format appear only in the Reviewed, Received and Approved modes.
    /// </summary>
    public void SetPrefixText(string value)
    {
        if (this.prefixText != value)
        {
            if (StampAnnotation.UsesDetail(this.CurrentMode()))
            {
                this.MarkDirty();
            }

            this.prefixText = value;
        }
    }

    public string GetDetailFormat()
    {
        return this.detailFormat;
    }

    public void SetDetailFormat(string value)
    {
        if (this.detailFormat != value)
        {
            if (StampAnnotation.UsesDetail(this.CurrentMode()))
            {
                this.MarkDirty();
            }

            this.detailFormat = value;
        }
    }

    public string GetConfidentialText()
    {
        return this.confidentialText;
    }

    /// <summary>
    /// Confidential text is drawn only in DynamicConfidential mode.
    /// </summary>
    public void SetConfidentialText(string value)
    {
        if (this.confidentialText != value)
        {
            if (this.CurrentMode() == PageScaleMode.DynamicConfidential)
            {
                this.MarkDirty();
            }

            this.confidentialText = value;
        }
    }

    /// <summary>
    /// Detail modes also count as using the date, because the detail line includes RevisedText.
    /// </summary>
    private static bool UsesDate(PageScaleMode mode)
    {
        return mode == PageScaleMode.DynamicRevised || StampAnnotation.UsesDetail(mode);
    }

    private static bool UsesDetail(PageScaleMode mode)
    {
        return mode == PageScaleMode.DynamicReviewed || mode == PageScaleMode.DynamicReceived || mode == PageScaleMode.DynamicApproved;
    }

    /// <summary>
    /// Does nothing in mode None or without a page context. Text icons reuse the stored form when
    /// they can and rewrite its inner content. Other icons get a freshly created appearance on
    /// every call, but it is stored only when isTextDirty is set.
    /// </summary>
    private protected override void Paint()
    {
        var mode = this.CurrentMode();
        var document = this.PageContext;

        if (mode != PageScaleMode.None && document != null)
        {
            // A pending replacement clears the old resources first; otherwise a missing appearance
            // also forces one to be built and stored.
            if (this.isTextDirty)
            {
                this.ClearResources();
            }
            else
            {
                this.isTextDirty = this.GetAppearance() == null;
            }

            FormXObject appearance = null;
            var icon = PageSizeCatalog.GetIcon(mode);

            if (PageSizeCatalog.IsTextIcon(icon))
            {
                appearance = this.GetAppearance();

                // Below full opacity the stored appearance is the opacity wrapper, not the stamp
                // form, so the stamp form is created again and wrapped again.
                if (appearance == null || this.GetOpacity() != 1)
                {
                    this.isTextDirty = true;
                    appearance = PageSizeCatalog.CreateAppearance(icon, document, null, AppearanceState.Normal, false);
                }

                // The appearance must hold exactly one resource object, the inner stamp form, or
                // Single throws. That form's content is redrawn on every paint, so text-only
                // changes need no new appearance.
                this.UpdateAppearanceContent((FormXObject)(object)appearance.Resources.GetObjects().Single());
            }
            else
            {
                appearance = PageSizeCatalog.CreateAppearance(icon, document, null, AppearanceState.Normal, true);
            }

            if (this.isTextDirty)
            {
                var opacity = this.GetOpacity();

                if (opacity != 1)
                {
                    // Opacity below 1 wraps the form in another form that carries the opacity, and
                    // this wrapper is what gets stored.
                    appearance = PageSizeCatalog.ApplyOpacity(appearance, opacity, null, null);
                }

                this.SetAppearance(appearance);
                this.isTextDirty = false;
            }
        }
    }

    /// <summary>
    /// Replaces the form's content with one group inside artifact marked content. When the box
    /// exceeds 2 in both directions the group is clipped 1 unit inside it, and the stamp text is
    /// then drawn scaled to fit.
    /// </summary>
    private void UpdateAppearanceContent(FormXObject appearance)
    {
        var content = appearance.Annotations;
        content.BeginEdit();
        content.GetElements().Clear();
        content.GetElements().AddMark(MarkBoundary.Start).Style = new StyleInfo(ContentTag.Artifact);

        var group = content.GetElements().AddGroup();
        content.GetElements().AddMark(MarkBoundary.End);

        var bounds = appearance.GetBoundingBox();
        double x = bounds.GetX();
        double y = bounds.GetY();
        double width = bounds.GetWidth();
        double height = bounds.GetHeight();

        // Smaller boxes skip the inset and the clip, but the text is still scaled to the unreduced
        // size.
        if (width > 2 && height > 2)
        {
            x += 1;
            y += 1;
            width -= 2;
            height -= 2;

            group.GetElements().AddPath((PathFormat)null).AddRectangle(x, y, width, height).SetClip(true);
        }

        using (var textLayout = this.CreateTextLayout())
        {
            if (textLayout != null)
            {
                // One uniform scale keeps the text's proportions and follows the tighter axis: a
                // 98 x 38 box with 196 x 19 text gives min(0.5, 2) = 0.5. A zero text dimension
                // counts as ratio 1, and a non-positive box gives scale 1.
                var scale = width > 0 && height > 0
                    ? Math.Min(textLayout.GetWidth() != 0 ? width / textLayout.GetWidth() : 1,
                        textLayout.GetHeight() != 0 ? height / textLayout.GetHeight() : 1)
                    : 1;

                // The matrix scales both axes by the same factor and moves the text to the inset
                // corner (x, y).
                group.DrawText(textLayout, new Matrix(scale, 0, 0, scale, x, y));
            }
        }

        content.EndEdit(false, false);
    }

    /// <summary>
    /// Picks colour and text by mode: Revised, Reviewed and Received share one colour, while
    /// Approved and Confidential each have their own. It returns null when the text is null or
    /// empty, which covers other modes and an unset confidential text, and the caller then draws
    /// nothing.
    /// </summary>
    private TextLayout CreateTextLayout()
    {
        ColorValue4 color;
        string text;

        switch (this.CurrentMode())
        {
            case PageScaleMode.DynamicRevised:
                color = ColorValue4.Rgb(0.089996, 0.149994, 0.389999);
                text = this.RevisedText;
                break;
            case PageScaleMode.DynamicReviewed:
                color = ColorValue4.Rgb(0.089996, 0.149994, 0.389999);
                text = this.ReviewedOrReceivedOrApprovedText;
                break;
            case PageScaleMode.DynamicReceived:
                color = ColorValue4.Rgb(0.089996, 0.149994, 0.389999);
                text = this.ReviewedOrReceivedOrApprovedText;
                break;
            case PageScaleMode.DynamicApproved:
                color = ColorValue4.Rgb(0.25, 0.410004, 0.110001);
                text = this.ReviewedOrReceivedOrApprovedText;
                break;
            case PageScaleMode.DynamicConfidential:
                color = ColorValue4.Rgb(0.570007, 0.059998, 0.020004);
                text = this.confidentialText ?? string.Empty;
                break;
            default:
                color = default(ColorValue4);
                text = null;
                break;
        }

        if (!string.IsNullOrEmpty(text))
        {
            var textLayout = new TextLayout();
            // Bold oblique face in the font family named by the resource string.
            textLayout.SetFontFamily(new FontDescriptor3(new FontFamilyName(ResourceStrings.GetString(-1865300480)), FontStyle2.Oblique, FontWeight2.Bold, FontStretch2.Normal));
            textLayout.SetBrush(color);
            textLayout.AddText(text);
            return textLayout;
        }

        return null;
    }

    #endregion
}
