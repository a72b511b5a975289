/// <summary>
/// Host that supplies the workbook evaluator as a ContentFactory2.
/// </summary>
internal interface IWorkbookHost
{
    #region Methods

    ContentFactory2 GetWorkbookEvaluator();

    #endregion
}
