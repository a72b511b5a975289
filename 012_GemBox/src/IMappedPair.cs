/// <summary>
/// Both type parameters are covariant (out) and constrained to reference types, so an instance
/// built on derived types can be used where base types are expected.
/// </summary>
internal interface IMappedPair<out TValue, out TResult> : IReadOnlyHolder<TValue>, IImageFormatInfo
    where TValue : class
    where TResult : class
{
    TResult Build();
}
