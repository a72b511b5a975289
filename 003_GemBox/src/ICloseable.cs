/// <summary>
/// Exposes one method, Close, which takes no arguments and returns nothing.
/// </summary>
internal interface ICloseable
{
    void Close();
}
