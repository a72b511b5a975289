
internal interface IRichTextHolder
{
    GemBox.Spreadsheet.ExcelWorksheet Worksheet
    {
        get;
    }

    GemBox.Spreadsheet.ExcelFont Font
    {
        get;
    }

    TextRuns GetRuns();

    void SetRuns(TextRuns runs);

    string GetText();

    void SetText(string text);

    GemBox.Spreadsheet.FormattedCharacterRange GetCharacters(int startIndex, int length);
}
