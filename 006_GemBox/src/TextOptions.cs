/// <summary>
/// Mutable holder for text display settings: two labels, shadow, outline and underline flags, a
/// hyperlink, a hidden flag, a tag, alternate text, padding, and three permission flags. By default
/// the permission flags are true, the other flags are false, the strings are null and the padding
/// is zero. Clone returns a member-by-member copy, and since every setter replaces a whole field,
/// later changes to the copy do not reach the original through these setters.
/// </summary>
internal sealed class TextOptions
{
    private string primaryLabel;
    private string secondaryLabel;
    private bool hasShadow;
    private bool hasOutline;
    private bool hasUnderline;
    private string hyperlink;
    private bool isHidden;
    private string tag;
    private string alternateText;
    /// <summary>
    /// Padding starts at (0, 0) rather than the type's default.
    /// </summary>
    private DrawingOffset padding = new DrawingOffset(0L, 0L);
    /// <summary>
    /// Wrapping, hyphenation and spacing are allowed unless switched off.
    /// </summary>
    private bool allowWrap = true;
    private bool allowHyphen = true;
    private bool allowSpacing = true;

    public TextOptions()
    {
    }

    public string PrimaryLabel
    {
        get { return primaryLabel; }
        set { primaryLabel = value; }
    }

    public string SecondaryLabel
    {
        get { return secondaryLabel; }
        set { secondaryLabel = value; }
    }

    public DrawingOffset GetPadding()
    {
        return padding;
    }

    public void SetPadding(DrawingOffset value)
    {
        padding = value;
    }

    public bool GetAllowWrap()
    {
        return allowWrap;
    }

    public void SetAllowWrap(bool value)
    {
        allowWrap = value;
    }

    public bool GetAllowHyphen()
    {
        return allowHyphen;
    }

    public void SetAllowHyphen(bool value)
    {
        allowHyphen = value;
    }

    public bool GetAllowSpacing()
    {
        return allowSpacing;
    }

    public void SetAllowSpacing(bool value)
    {
        allowSpacing = value;
    }

    public bool GetHasShadow()
    {
        return hasShadow;
    }

    public void SetHasShadow(bool value)
    {
        hasShadow = value;
    }

    public bool GetHasOutline()
    {
        return hasOutline;
    }

    public void SetHasOutline(bool value)
    {
        hasOutline = value;
    }

    public bool GetHasUnderline()
    {
        return hasUnderline;
    }

    public void SetHasUnderline(bool value)
    {
        hasUnderline = value;
    }

    public string GetHyperlink()
    {
        return hyperlink;
    }

    public void SetHyperlink(string value)
    {
        hyperlink = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public string GetTag()
    {
        return tag;
    }

    public void SetTag(string value)
    {
        tag = value;
    }

    public string GetAlternateText()
    {
        return alternateText;
    }

    public void SetAlternateText(string value)
    {
        alternateText = value;
    }

    internal TextOptions Clone()
    {
        // A shallow copy: each field, including padding, is copied as it stands, and the strings
        // are shared between the two instances.
        return (TextOptions)MemberwiseClone();
    }
}
