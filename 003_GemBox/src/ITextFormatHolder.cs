/// <summary>
/// Data series of text format data that also exposes base, paragraph and run formats.
/// </summary>
internal interface ITextFormatHolder : IDataSeries<GemBox.DrawingML.TextFormatData>, FormatTarget<GemBox.DrawingML.TextFormatData>
{
    #region Methods

    IFillFormats GetBaseFormat();
    IFormatOwner GetParagraphFormat();
    IFillFormats GetRunFormat();

    #endregion
}
