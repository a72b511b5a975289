/// <summary>
/// Contract that turns a drawing Content object into its text string.
/// </summary>
internal interface ChartOptionsProvider
{
    string ExtractText(GemBox.Spreadsheet.Drawing.Content content);
}
