internal interface IFillFormatProvider : IItemCollection<FillStyleBase>, IEditable<FillStyleBase>, ISourceResolver
{
IItemCollection<GemBox.DrawingML.SolidFillFormatData> GetSolidFill();
IItemCollection<GemBox.DrawingML.PatternFillFormatData> GetPatternFill();
IItemCollection<GemBox.DrawingML.GradientFillFormatData> GetGradientFill();
IItemCollection<GemBox.DrawingML.PictureFillFormatData> GetPictureFill();
}
