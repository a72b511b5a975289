/// <summary>
/// Lends its one preallocated array to a single caller when the requested length fits; other
/// requests get a new array, and returning the shared array frees it again.
/// </summary>
internal sealed class BufferPool<T0>
{
    private readonly T0[] buffer;
    private bool rented;

    public BufferPool(int length) => buffer = new T0[length];

    public T0[] Rent(int length)
    {
        if (length <= buffer.Length && !rented)
        {
            rented = true;
            return buffer;
        }

        return new T0[length];
    }

    public void Return(T0[] array)
    {
        if (array == buffer)
            rented = false;
    }
}
