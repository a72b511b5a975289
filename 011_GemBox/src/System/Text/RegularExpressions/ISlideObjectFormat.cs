internal interface ISlideObjectFormat : FillFormatHandle<GemBox.Presentation.TextCharacterFormatData>, IFormatSource<GemBox.Presentation.TextCharacterFormatData>
{
    IFillFormatCollection GetTextFormat();
    ILineFormat GetShapeFormat();
    IPresentationHost GetFillFormat();
    IFillFormatCollection GetLineFormat();
    GemBox.Presentation.SlideObject Slide { get; }
}
