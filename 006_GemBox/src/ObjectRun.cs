internal sealed partial class ObjectRun : ContentElement {
    /// <summary>
    /// Keeps the image source and hands the optional parent, null by default, to kub.
    /// </summary>
    public ObjectRun(acf imageSource, ElementParent parent = null) {
        this.imageSource = imageSource;
        kub(parent);
    }

    public acf ImageSource() {
        return imageSource;
    }

    public bool IsVisible() {
        return isVisible;
    }

    public void SetVisible(bool value) {
        isVisible = value;
    }

    public override ElementVisitor.cqh __ne2fff2dc900323ead60018fa(ElementVisitor visitor) {
        return visitor.abhe(this);
    }

    public override void __ne2fff2dc900323ead60018fa(ElementVisitor visitor, wc target) {
        visitor.abhc(target, this);
    }

    /// <summary>
    /// Returns 0 for any visitor, unlike TextRun, which asks the visitor.
    /// </summary>
    public override double __n73008980cd3bb20b12890fbd(ElementVisitor visitor) {
        return 0d;
    }

    /// <summary>
    /// No filter matches an ObjectRun; the filter is not consulted.
    /// </summary>
    public override bool __ne2fff2dc900323ead60018fa(ElementFilter filter) {
        return false;
    }
}
