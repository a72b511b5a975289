/// <summary>
/// A content node and font resolver that also provides the text box format, the paragraph formats,
/// a single paragraph format and its TextBox.
/// </summary>
internal interface FontFile : IFontResolver, ContentNode2
{
    FillFormatHandle<GemBox.Presentation.TextBoxFormatData> GetBoxFormat();

    FillFormatHandle<FreezableList2<GemBox.Presentation.TextParagraphFormatData>> GetParagraphFormats();

    GemBox.Presentation.TextParagraphFormatData GetParagraphFormat();

    GemBox.Presentation.TextBox Text { get; }
}
