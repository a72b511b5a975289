/// <summary>
/// Yes-or-no test on a cell given by two integer coordinates.
/// </summary>
internal interface ICellPredicate
{
    #region Methods

    bool IsCellSelected(int p0, int p1);

    #endregion
}
