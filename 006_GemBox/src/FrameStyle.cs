/*
 * Holds a set of optional frame formatting values, each field null when unset, behind plain get
 * and set pairs, and combines two instances through MergeFrom. MergeFrom fills only the fields
 * this instance still has null, so values already set take precedence. In a chain of merges, the
 * first instance to supply a value wins. Nothing is validated on set: callers assign and read the
 * fields directly through the accessors, and MergeFrom reads them the same way.
 */
using System;
using GemBox.Document;

internal sealed class FrameStyle
{
    /// <summary>
    /// Every field starts as null, which MergeFrom reads as not yet set. An empty string counts as
    /// set and is kept.
    /// </summary>
    String fontName;
    String asciiFontName;
    Color? fontColor;
    String headerName;
    String footerName;
    String styleName;
    String parentStyleName;
    String linkedStyleName;
    Color? borderColor;
    BorderSpec shading;
    Padding? margin;
    Padding? padding;
    String caption;
    /// <summary>
    /// Value types are wrapped in Nullable so that null, rather than a default such as a zero width
    /// or the first enum member, marks a value as missing.
    /// </summary>
    HorizontalPositionType? horizontalAlignment;
    HorizontalPositionAnchor? horizontalAnchor;
    VerticalPositionType? verticalAlignment;
    VerticalPositionAnchor? verticalAnchor;
    Color? backgroundColor;
    Double? width;
    Double? height;
    String description;
    TextWrapSettings? culture;

    /// <summary>
    /// Each Get and Set pair only reads or assigns its field, with no notification. A later
    /// MergeFrom sees exactly what was last set, and setting null reopens the field to be filled
    /// from another style.
    /// </summary>
    public String GetFontName()
    {
        return this.fontName;
    }

    public void SetFontName(String value)
    {
        this.fontName = value;
    }

    public String GetAsciiFontName()
    {
        return this.asciiFontName;
    }

    public void SetAsciiFontName(String value)
    {
        this.asciiFontName = value;
    }

    public Color? GetFontColor()
    {
        return this.fontColor;
    }

    public void SetFontColor(Color? value)
    {
        this.fontColor = value;
    }

    public String GetHeaderName()
    {
        return this.headerName;
    }

    public void SetHeaderName(String value)
    {
        this.headerName = value;
    }

    public String GetFooterName()
    {
        return this.footerName;
    }

    public void SetFooterName(String value)
    {
        this.footerName = value;
    }

    public String GetStyleName()
    {
        return this.styleName;
    }

    public void SetStyleName(String value)
    {
        this.styleName = value;
    }

    public String GetParentStyleName()
    {
        return this.parentStyleName;
    }

    public void SetParentStyleName(String value)
    {
        this.parentStyleName = value;
    }

    public String GetLinkedStyleName()
    {
        return this.linkedStyleName;
    }

    public void SetLinkedStyleName(String value)
    {
        this.linkedStyleName = value;
    }

    public Color? GetBorderColor()
    {
        return this.borderColor;
    }

    public void SetBorderColor(Color? value)
    {
        this.borderColor = value;
    }

    public BorderSpec GetShading()
    {
        return this.shading;
    }

    public void SetShading(BorderSpec value)
    {
        this.shading = value;
    }

    public Padding? GetMargin()
    {
        return this.margin;
    }

    public void SetMargin(Padding? value)
    {
        this.margin = value;
    }

    public Padding? GetPadding()
    {
        return this.padding;
    }

    public void SetPadding(Padding? value)
    {
        this.padding = value;
    }

    public String GetCaption()
    {
        return this.caption;
    }

    public void SetCaption(String value)
    {
        this.caption = value;
    }

    public HorizontalPositionType? GetHorizontalAlignment()
    {
        return this.horizontalAlignment;
    }

    public void SetHorizontalAlignment(HorizontalPositionType? value)
    {
        this.horizontalAlignment = value;
    }

    public HorizontalPositionAnchor? GetHorizontalAnchor()
    {
        return this.horizontalAnchor;
    }

    public void SetHorizontalAnchor(HorizontalPositionAnchor? value)
    {
        this.horizontalAnchor = value;
    }

    public VerticalPositionType? GetVerticalAlignment()
    {
        return this.verticalAlignment;
    }

    public void SetVerticalAlignment(VerticalPositionType? value)
    {
        this.verticalAlignment = value;
    }

    public VerticalPositionAnchor? GetVerticalAnchor()
    {
        return this.verticalAnchor;
    }

    public void SetVerticalAnchor(VerticalPositionAnchor? value)
    {
        this.verticalAnchor = value;
    }

    public Color? GetBackgroundColor()
    {
        return this.backgroundColor;
    }

    public void SetBackgroundColor(Color? value)
    {
        this.backgroundColor = value;
    }

    public Double? GetWidth()
    {
        return this.width;
    }

    public void SetWidth(Double? value)
    {
        this.width = value;
    }

    public Double? GetHeight()
    {
        return this.height;
    }

    public void SetHeight(Double? value)
    {
        this.height = value;
    }

    public String GetDescription()
    {
        return this.description;
    }

    public void SetDescription(String value)
    {
        this.description = value;
    }

    public TextWrapSettings? GetCulture()
    {
        return this.culture;
    }

    public void SetCulture(TextWrapSettings? value)
    {
        this.culture = value;
    }

    /// <summary>
    /// Fills each unset field of this instance from style, one field at a time, and leaves set
    /// fields alone. Example: this has fontName "X" and width null, while style has fontName "Y"
    /// and width 12.0. The result keeps "X" and takes 12.0. Fields null in both stay null.
    /// </summary>
    public void MergeFrom(FrameStyle style)
    {
        // A null source is accepted and leaves this instance unchanged, so callers can merge an
        // optional parent style without checking it first.
        if (style == null)
            return;

        // Each test checks only the getter's null result, so a field holding an empty string is
        // treated as set and is never replaced by the source's value.
        if (this.GetFontName() == null)
            this.SetFontName(style.GetFontName());

        if (this.GetAsciiFontName() == null)
            this.SetAsciiFontName(style.GetAsciiFontName());

        if (this.GetFontColor() == null)
            this.SetFontColor(style.GetFontColor());

        if (this.GetHeaderName() == null)
            this.SetHeaderName(style.GetHeaderName());

        if (this.GetFooterName() == null)
            this.SetFooterName(style.GetFooterName());

        if (this.GetStyleName() == null)
            this.SetStyleName(style.GetStyleName());

        if (this.GetParentStyleName() == null)
            this.SetParentStyleName(style.GetParentStyleName());

        if (this.GetLinkedStyleName() == null)
            this.SetLinkedStyleName(style.GetLinkedStyleName());

        if (this.GetBorderColor() == null)
            this.SetBorderColor(style.GetBorderColor());

        if (this.GetShading() == null)
            this.SetShading(style.GetShading());

        if (this.GetMargin() == null)
            this.SetMargin(style.GetMargin());

        if (this.GetPadding() == null)
            this.SetPadding(style.GetPadding());

        if (this.GetCaption() == null)
            this.SetCaption(style.GetCaption());

        if (this.GetHorizontalAlignment() == null)
            this.SetHorizontalAlignment(style.GetHorizontalAlignment());

        if (this.GetHorizontalAnchor() == null)
            this.SetHorizontalAnchor(style.GetHorizontalAnchor());

        if (this.GetVerticalAlignment() == null)
            this.SetVerticalAlignment(style.GetVerticalAlignment());

        if (this.GetVerticalAnchor() == null)
            this.SetVerticalAnchor(style.GetVerticalAnchor());

        if (this.GetBackgroundColor() == null)
            this.SetBackgroundColor(style.GetBackgroundColor());

        // For the nullable numbers, a stored 0 is a value and not a gap: a width of 0 here is kept
        // even if style supplies another width.
        if (this.GetWidth() == null)
            this.SetWidth(style.GetWidth());

        if (this.GetHeight() == null)
            this.SetHeight(style.GetHeight());

        if (this.GetDescription() == null)
            this.SetDescription(style.GetDescription());

        // Fields are taken independently, so after the merge this instance can mix its own values
        // with the source's, such as its own font name with the source's margin and padding.
        if (this.GetCulture() == null)
            this.SetCulture(style.GetCulture());
    }
}
