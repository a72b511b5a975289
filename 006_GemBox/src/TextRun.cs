internal sealed partial class TextRun : ContentElement {
    /// <summary>
    /// Stores the text and breakable setting, then hands the optional parent to kub.
    /// </summary>
    public TextRun(string text, bool isBreakable, ElementParent parent = null) {
        this.text = text;
        SetBreakable(isBreakable);
        kub(parent);
    }

    public bool IsBreakable() {
        return isBreakable;
    }

    private void SetBreakable(bool value) {
        isBreakable = value;
    }

    public string Text() {
        return text;
    }

    public void SetText(string value) {
        text = value;
    }

    public override string ToString() {
        return Text();
    }

    /// <summary>
    /// True when the character is in Unicode category OtherLetter and ddy.aebz rejects it; '中'
    /// qualifies before that check, 'A' never does. An index outside the string throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static bool IsOtherLetter(string value, int index) {
        return char.GetUnicodeCategory(value[index]) == System.Globalization.UnicodeCategory.OtherLetter && !ddy.aebz(value, index);
    }

    /// <summary>
    /// PreviousRun and NextRun are set independently, so callers must update both sides to keep the
    /// chain consistent.
    /// </summary>
    public TextRun PreviousRun() {
        return previousRun;
    }

    public void SetPreviousRun(TextRun value) {
        previousRun = value;
    }

    public TextRun NextRun() {
        return nextRun;
    }

    public void SetNextRun(TextRun value) {
        nextRun = value;
    }

    public TextRun ParentRun {
        get {
            return parentRun;
        }

        set {
            parentRun = value;
        }
    }

    public adh Formatting() {
        return formatting;
    }

    public void SetFormatting(adh value) {
        formatting = value;
    }

    /// <summary>
    /// Unlike ObjectRun, a text run defers to the visitor and filter in each of these overrides.
    /// </summary>
    public override ElementVisitor.cqh __ne2fff2dc900323ead60018fa(ElementVisitor visitor) {
        return visitor.abhn(this);
    }

    public override void __ne2fff2dc900323ead60018fa(ElementVisitor visitor, wc target) {
        visitor.abhc(target, this);
    }

    public override double __n73008980cd3bb20b12890fbd(ElementVisitor visitor) {
        return visitor.abhm(this);
    }

    public override bool __ne2fff2dc900323ead60018fa(ElementFilter filter) {
        return filter.amgg(this);
    }

    /// <summary>
    /// Returns null when kua() is not an ElementReference, since the as cast does not throw.
    /// </summary>
    public ElementReference GetReference() {
        return (object)kua() as ElementReference;
    }
}
