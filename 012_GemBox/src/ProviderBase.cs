/// <summary>
/// Format descriptor that also creates instances of a covariant reference type T.
/// </summary>
internal interface ProviderBase<out T>
    : FormatKey
    where T : class
{
    T CreateInstance();
}
