/// <summary>
/// A filter that is attached to a format source whose type argument implements IValueHolder.
/// </summary>
internal interface IBindingFilter<T> where T : IValueHolder
{
    void Attach(IFormatSource<T> source);
}
