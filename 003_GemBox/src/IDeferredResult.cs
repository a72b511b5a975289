/// <summary>
/// Yields a value as object through GetValue; callers cast it to the type they need.
/// </summary>
internal interface IDeferredResult
{
    object GetValue();
}
