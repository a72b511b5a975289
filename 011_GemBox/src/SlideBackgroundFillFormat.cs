/// <summary>
/// Fill format whose type is derived from its parent rather than stored. It reports SlideBackground
/// only when the parent is a Shape that uses the slide background, and None otherwise, including
/// when there is no Shape parent.
/// </summary>
internal sealed class SlideBackgroundFillFormat : global::GemBox.Presentation.FillFormat {
    internal SlideBackgroundFillFormat(IFillFormatCollection collection) : base(collection) {
    }

    public override global::GemBox.Presentation.FillFormatType FillType {
        get {
            if (Parent is not global::GemBox.Presentation.Shape shape || !shape.UsesSlideBackground())
                return global::GemBox.Presentation.FillFormatType.None;
            return global::GemBox.Presentation.FillFormatType.SlideBackground;
        }
    }

    internal override FillFormat2 CreateFillTarget() => CreateDefaultFillTarget();
}
