/// <summary>
/// Source of a single result, a SpreadsheetColorScheme.
/// </summary>
internal interface IResultSource
{
    #region Methods

    SpreadsheetColorScheme GetResult();

    #endregion
}
