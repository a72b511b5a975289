/// <summary>
/// Covariant string list that also yields one class-typed value of T.
/// </summary>
internal interface IKeyedSource<out T> : IStringList where T : class
{
    T GetValue();
}
