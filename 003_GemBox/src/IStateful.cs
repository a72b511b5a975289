/// <summary>
/// Scope control through paired BeginScope and EndScope calls.
/// </summary>
internal interface IStateful
{
    #region Methods

    void BeginScope();
    void EndScope();

    #endregion
}
