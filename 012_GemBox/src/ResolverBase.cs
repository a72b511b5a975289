/// <summary>
/// Declares a generic factory method returning a value of the requested type.
/// </summary>
internal interface ResolverBase
{
    T Create<T>();
}
