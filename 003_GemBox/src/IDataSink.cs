/// <summary>
/// Sink for cloneable T0 data that attaches to a FormatTarget of the same type.
/// </summary>
internal interface IDataSink<T0> where T0 : ICloneable2
{
    #region Methods

    void Attach(FormatTarget<T0> p0);

    #endregion
}
