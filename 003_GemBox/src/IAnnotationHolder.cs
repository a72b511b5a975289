
internal interface IAnnotationHolder
{
    bool HasAppearance();

    SpreadsheetColorScheme GetAppearance();
}
