/// <summary>
/// Maps a value to another value of the same ICopyable type.
/// </summary>
internal interface IValueTransform<T> where T : ICopyable
{
    T Transform(T value);
}
